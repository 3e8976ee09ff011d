/*
 * Records a reflected .NET method as plain strings and flags: its name, return class, parameter
 * classes, parameter modifiers and names, method modifiers, generic counts and varargs. An
 * instance comes from one of three places: string arrays, a System.Reflection.MethodInfo, or
 * deserialization, which fills in defaults for optional entries that are missing. Open generic
 * types become raw type strings through TypeHelper. Generic type arguments are placed as leading
 * "System.Type" parameters. The query properties scan modifiers and paramModifiers for keywords.
 * Equals and GetHashCode identify a method by name, return class and parameter classes only.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Security;
using System.Runtime.Serialization;
using com.renrador.obrabex;

namespace com.renrador.solmeno
{
	/// <summary>
	/// A lightweight struct that stores the information pertaining to a C# method.
	/// </summary>
	[Serializable]
	public class BELTATRAMethodInfo : ISerializable
	{
		/// <summary>
		/// Filled by addBridges with the names of types that differ from returnClass; it is
		/// serialized along with the other fields.
		/// </summary>
		public List<string> bridgeTargets = new List<string>();

		/// <summary>
		/// This construct is used on the Java side.
		/// </summary>
        public BELTATRAMethodInfo(string[] basicInfo, string[] paramClassInfo, string[] modifiersInfo, string[] paramNamesInfo)
		{
            // basicInfo[0] is not read; entries 1 to 3 hold the name, the return class and a
            // "true"/"false" varargs flag, and Boolean.Parse throws on any other text.
            // paramModifiers and declaringClassName are not assigned here.
            methodName = basicInfo[1];
			returnClass = basicInfo[2];
            isVarArgs = Boolean.Parse(basicInfo[3]);
            isGeneric = false;
            numGenericParams = 0;
			paramClasses = paramClassInfo;
			modifiers = modifiersInfo;
			paramNames = paramNamesInfo;
		}

		/// <summary>
		/// Each type is turned into a name in the same way as returnClass, so a target matching the
		/// return type is skipped. A name that is already in the list is not checked for and can be
		/// added again.
		/// </summary>
		public void addBridges(HashSet<Type> bridgeTargetsSet)
		{
			foreach (Type t in bridgeTargetsSet)
			{
				string s;
				if (TypeHelper.isGenericTypeDefinition(t))
				{
					s = TypeHelper.getRawTypeString(t);
				}
				else
				{
					s = t.FullName;
				}
				if (s != returnClass)
				{
					bridgeTargets.Add(s);
				}
			}
		}

		/// <summary>
		/// The first four entries must be present. Each later one is optional and falls back to a
		/// default if it is missing.
		/// </summary>
		protected BELTATRAMethodInfo(SerializationInfo info, StreamingContext context)
		{
			modifiers = (String[])info.GetValue("modifiers", typeof(string[]));
			methodName = info.GetString("methodName");
			returnClass = info.GetString("returnClass");
			paramClasses = (String[])info.GetValue("paramClasses", typeof(string[]));
            try
            {
                paramModifiers = (String[][])info.GetValue("paramModifiers", typeof(string[][]));
            }
            catch (SerializationException)
            {
                paramModifiers = new string[0][];
            }
            try
            {
                declaringClassName = info.GetString("declaringClassName");
            }
            catch (SerializationException)
            {
                declaringClassName = "";
            }
            try
            {
                isVarArgs = info.GetBoolean("isVarArgs");
            }
            catch (SerializationException)
            {
                isVarArgs = false;
            }
            try
            {
                // Both values are read inside one try, so if numGenericParams is missing,
                // isGeneric is also reset to false.
                isGeneric = info.GetBoolean("isGeneric");
                numGenericParams = info.GetInt32("numGenericParams");
            }
            catch (SerializationException)
            {
                isGeneric = false;
                numGenericParams = 0;
            }
            try
            {
                numClassGenericParams = info.GetInt32("numClassGenericParams");
            }
            catch (SerializationException)
            {
                numClassGenericParams = 0;
            }
            try
            {
                paramNames = (String[])info.GetValue("paramNames", typeof(string[]));
            }
            catch (SerializationException)
            {
                // The fallback names follow the parameter count, e.g. two parameter classes give
                // "arg0" and "arg1".
                paramNames = new string[paramClasses.Length];
                for (int i=0; i < paramClasses.Length; i++)
                {
                    paramNames[i] = "arg" + i;
                }
            }
            try
            {
                bridgeTargets = (List<string>)info.GetValue("bridgeTargets", typeof(List<string>));
            }
            catch (SerializationException)
            {
                bridgeTargets = new List<string>();
            }
		}
		
		/// <summary>
		/// This construct can be used on either the Java side or the C# side.
		/// </summary>
		internal BELTATRAMethodInfo(MethodInfo method)
		{
			// Builds the description through reflection. For a static method M<U>(int x) on
			// Foo<T>, the result is methodName "M__1", numClassGenericParams 1, numGenericParams
			// 2, paramClasses ["System.Type","System.Type","System.Int32"] and paramNames
			// ["genericArg0","genericArg1","x"].
			Type declType = method.DeclaringType;
			int numGen = 0;
			if (!TypeHelper.isGenericTypeDefinition(declType))
			{
				declaringClassName = declType.FullName;
			}
			else
			{
				declaringClassName = TypeHelper.getRawTypeString(declType);
			}
			bool isGenType = declType.IsGenericType;
			isGeneric = method.IsGenericMethodDefinition || method.IsGenericMethod;
			if (isGeneric)
			{
                // numGen keeps the method's own count of generic arguments for the name suffix,
                // while numGenericParams can grow below.
                numGenericParams = numGen = method.GetGenericArguments().Length;
			}
			// Only static methods of generic types take the type's generic arguments as extra
			// parameters; instance methods get them from the object.
			if (isGenType && method.IsStatic)
			{
				numClassGenericParams = declType.GetGenericArguments().Length;
				numGenericParams += numClassGenericParams;
			}
			if (isGeneric)
			{
				// The suffix counts only the method's own generic arguments, which tells apart
				// overloads that differ in generic arity.
				methodName = method.Name + "__" + numGen;
			}
			else
			{
				methodName = method.Name;
			}
			if (TypeHelper.isGenericTypeDefinition(method.ReturnType))
			{
				returnClass = TypeHelper.getRawTypeString(method.ReturnType);
			}
			else
			{
				returnClass = method.ReturnType.FullName;
			}
			ParameterInfo[] parameters = method.GetParameters();
			int numParams = parameters.Length;
			int numArgsPlusGen;
			if (isGenType && method.IsStatic)
			{
				numArgsPlusGen = declType.GetGenericArguments().Length;
			}
			else
			{
				numArgsPlusGen = 0;
			}
			if (isGeneric)
			{
				numArgsPlusGen += method.GetGenericArguments().Length;
			}
			paramClasses = new string[numArgsPlusGen + numParams];
			paramModifiers = new string[numArgsPlusGen + numParams][];
			// paramNames is sized with numGenericParams, while the other arrays use
			// numArgsPlusGen; both add up the same two counts, so all three arrays have the same
			// length.
			paramNames = new string[numGenericParams + numParams];

			for (int i=0; i<numArgsPlusGen; i++)
			{
				paramClasses[i] = "System.Type";
				paramModifiers[i] = new string[]{};
				paramNames[i] = "genericArg" + i;
			}
			for (int i=0; i<numParams; i++)
			{
				ParameterInfo pi = parameters[i];
				if (TypeHelper.isGenericTypeDefinition(pi.ParameterType))
				{
					paramClasses[i+numArgsPlusGen] = TypeHelper.getRawTypeString(pi.ParameterType);
				}
				else
				{
					paramClasses[i+numArgsPlusGen] = pi.ParameterType.FullName;
				}
				// A by-ref parameter type has a FullName ending in "&". That marker is stripped
				// here, and the check below records the parameter as "out" instead.
				if (paramClasses[i+numArgsPlusGen].EndsWith("&"))
				{
					paramClasses[i+numArgsPlusGen] = paramClasses[i+numArgsPlusGen].Substring(0, paramClasses[i+numArgsPlusGen].Length-1);
				}
				ArrayList modifiersList = new ArrayList();
				if (pi.IsIn)
				{
					modifiersList.Add("in");
				}
				if (pi.IsLcid)
				{
					modifiersList.Add("lcid");
				}
				if (pi.IsOptional)
				{
					modifiersList.Add("optional");
				}
				// Both ref and out parameters end up with the "out" modifier, so the two are not
				// told apart later.
				if (pi.IsOut || (pi.ParameterType.FullName != null && pi.ParameterType.FullName.EndsWith("&")))
				{
					modifiersList.Add("out");
				}
				if (pi.IsRetval)
				{
					modifiersList.Add("retval");
				}
				paramModifiers[i+numArgsPlusGen] = (string[])modifiersList.ToArray(typeof(string));
				paramNames[i+numArgsPlusGen] = pi.Name;
			}
			// Only a ParamArrayAttribute on the last parameter, which is what C# params produces,
			// marks the method as varargs.
			if (numParams > 0 && Attribute.IsDefined(parameters[numParams-1], typeof(ParamArrayAttribute)))
			{
				isVarArgs = true;
			}
			else
			{
				isVarArgs = false;
			}

			ArrayList modifiersInfo = new ArrayList();
			if (method.IsAbstract)
			{
				modifiersInfo.Add("abstract");
			}
			if (method.IsAssembly)
			{
				modifiersInfo.Add("assembly");
			}
			// IsFamily and IsFamilyOrAssembly are separate access levels, so at most one of them
			// adds "protected".
			if(method.IsFamily)
			{
				modifiersInfo.Add("protected");
			}
			if(method.IsFamilyAndAssembly)
			{
				modifiersInfo.Add("familyAndAssembly");
			}
			if(method.IsFamilyOrAssembly)
			{
				modifiersInfo.Add("protected");
			}
			if (method.IsFinal)
			{
				modifiersInfo.Add("final");
			}
			//special case for explicitly overridden abstract methods
			if(method.IsPrivate && method.IsFinal && method.IsHideBySig && method.IsVirtual)
			{
				modifiersInfo.Add("public");
			}
			else if (method.IsPrivate)
			{
				modifiersInfo.Add("private");
			}
			if(method.IsPublic)
			{
				modifiersInfo.Add("public");
			}
			if (method.IsSpecialName)
			{
				modifiersInfo.Add("specialName");
			}
			if (method.IsStatic)
			{
				modifiersInfo.Add("static");
			}
			if (method.IsVirtual)
			{
				modifiersInfo.Add("virtual");
			}
			modifiers = (string[])modifiersInfo.ToArray(typeof(string));
		}

		/// <summary>
		/// This check and the ones like it are linear scans of modifiers for an exact keyword.
		/// </summary>
		public bool isStatic
		{
			get 
			{
				for (int i=0; i<modifiers.Length; i++)
				{
					if (modifiers[i] == "static")
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool isPublic
		{
			get 
			{
				for (int i=0; i<modifiers.Length; i++)
				{
					if (modifiers[i] == "public")
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool isProtected
		{
			get 
			{
				foreach (string s in modifiers)
				{
					if (s == "protected")
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool isAbstract
		{
			get 
			{
				for (int i=0; i<modifiers.Length; i++)
				{
					if (modifiers[i] == "abstract")
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool isFinal
		{
			get 
			{
				for (int i=0; i<modifiers.Length; i++)
				{
					if (modifiers[i] == "final")
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool isSpecialName
		{
			get 
			{
				for (int i=0; i<modifiers.Length; i++)
				{
					if (modifiers[i] == "specialName")
					{
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// A method is rejected if its return class or any parameter class is one that ArgConverter
		/// treats as a pointer or nullable.
		/// </summary>
		public bool isGeneratable
		{
			get 
			{
				if (ArgConverter.isPointer(returnClass) || ArgConverter.isNullable(returnClass))
				{
					return false;
				}
				foreach (string s in paramClasses)
				{
					if (ArgConverter.isPointer(s) || ArgConverter.isNullable(s))
					{
						return false;
					}
				}
				return true;
			}
		}
		
		/// <summary>
		/// Because ref parameters are also marked "out", this is true for either kind.
		/// </summary>
		public bool HasRefOrOutParams
		{
			get
			{
				foreach (String[] modifierList in paramModifiers)
				{
					foreach (string s in modifierList)
					{
						if (s.Equals("out"))
						{
							return true;
						}
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Returns one flag per entry of paramModifiers. The leading generic "System.Type" entries
		/// have empty modifier lists and are always false; for M&lt;U&gt;(ref int x) the result is
		/// [false, true].
		/// </summary>
		public bool[] RefOrOutParams
		{
			get
			{
				bool[] retVal = new bool[paramModifiers.Length];
				for (int i=0; i<paramModifiers.Length; i++)
				{
					bool isOutParam = false;
					foreach (string s in paramModifiers[i])
					{
						if (s.Equals("out"))
						{
							isOutParam = true;
							break;
						}
					}
					retVal[i] = isOutParam;
				}
				return retVal;
			}
		}

		/// <summary>
		/// Checks only the parameter classes against the proxy and standard class tables; the
		/// return class is not checked.
		/// </summary>
		public bool refersToExistingClasses(Hashtable proxyClasses)
		{
			return BELTATRAMemberHelper.refersToExistingClasses(proxyClasses, paramClasses);
		}
		
		/// <summary>
		/// Writes the name, return class, parameter classes and modifiers to StandardIO.Out.
		/// </summary>
		public void printMethodInfo()
		{
			StandardIO.Out.WriteLine("\tMethod: name = " + methodName + ", returnClass = " + returnClass);
			StandardIO.Out.Write("\t\tparamClasses: ");
			for (int i=0; i<paramClasses.Length; i++)
			{
				StandardIO.Out.Write(paramClasses[i] + " ");
			}
			StandardIO.Out.WriteLine();
			StandardIO.Out.Write("\t\tmodifiers: ");
			for (int i=0; i<modifiers.Length; i++)
			{
				StandardIO.Out.Write(modifiers[i] + " ");
			}
			StandardIO.Out.WriteLine();
		}

		/// <summary>
		/// Modifiers, declaring class, parameter names and the varargs flag are ignored. Two
		/// methods from different classes with the same generic-suffixed name and the same
		/// signature therefore compare equal.
		/// </summary>
		public override bool Equals(object o)
		{
			if (o == null || !(o is BELTATRAMethodInfo))
			{
				return false;
			}
			else
			{
				BELTATRAMethodInfo that = (BELTATRAMethodInfo) o;
				if (this.methodName != that.methodName)
				{
					return false;
				}
				if (this.returnClass != that.returnClass)
				{
					return false;
				}
				if (this.paramClasses.Length != that.paramClasses.Length)
				{
					return false;
				}
				for (int i=0; i < this.paramClasses.Length; i++)
				{
					if (this.paramClasses[i] != that.paramClasses[i])
					{
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Only the fields compared by Equals are hashed, with parameter classes hashed by content.
		/// </summary>
		public override int GetHashCode()
		{
			// For a method with no parameters, the hash is the sum of the name hash and the return
			// class hash; each parameter class then folds in as retVal*31 plus its hash.
			int retVal = 0;
			if (methodName != null)
			{
				retVal += methodName.GetHashCode();
			}
			if (returnClass != null)
			{
				retVal += returnClass.GetHashCode();
			}
			if (paramClasses != null)
			{
				foreach (string s in paramClasses)
				{
					retVal = retVal * 31 + (s != null ? s.GetHashCode() : 0);
				}
			}
			return retVal;
		}

		/// <summary>
		/// The key names must match the ones the serialization constructor reads; that constructor
		/// treats every entry after paramClasses as optional.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("modifiers", modifiers, typeof(string[]));
			info.AddValue("methodName", methodName, typeof(string));
			info.AddValue("returnClass", returnClass, typeof(string));
			info.AddValue("paramClasses", paramClasses, typeof(string[]));
			info.AddValue("paramModifiers", paramModifiers, typeof(string[][]));
			info.AddValue("paramNames", paramNames, typeof(string[]));
			info.AddValue("declaringClassName", declaringClassName, typeof(string));
			info.AddValue("isVarArgs", isVarArgs, typeof(bool));
			info.AddValue("isGeneric", isGeneric, typeof(bool));
			info.AddValue("numGenericParams", numGenericParams, typeof(int));
			info.AddValue("numClassGenericParams", numClassGenericParams, typeof(int));
			info.AddValue("bridgeTargets", bridgeTargets, typeof(List<string>));
		}

		/// <summary>
		/// These fields are public and can be changed after construction; their values affect
		/// Equals, GetHashCode and the query properties.
		/// </summary>
		public string declaringClassName;
		public String[] modifiers, paramClasses, paramNames;
		public String[][] paramModifiers;
		public String methodName, returnClass;
		public bool isGeneric;
		public int numGenericParams, numClassGenericParams;
		public bool isVarArgs;
	}
}
