/*
 * Records a reflected .NET property as strings and flags: its name, type, declaring class and
 * modifiers, whether a getter or setter can be used, index parameter classes and names, varargs
 * and generic class counts. The modifiers are merged from the getter and then the setter, and an
 * accessor that is merely private is dropped. The object serializes through ISerializable, and
 * when it is read back, missing optional entries get defaults. The query properties read these
 * stored fields.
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
	/// A lightweight struct that stores the information pertaining to a C# property.
	/// </summary>
	[Serializable]
	public class BELTATRAPropertyInfo : ISerializable
	{
		/// <summary>
		/// Filled by addGetBridges with the names of types that differ from propertyType.
		/// </summary>
		public List<string> bridgeTargets = new List<string>();

		public BELTATRAPropertyInfo(PropertyInfo pi)
		{
			Type declType = pi.DeclaringType;
			if (!TypeHelper.isGenericTypeDefinition(declType))
			{
				declaringClassName = declType.FullName;
			}
			else
			{
				declaringClassName = TypeHelper.getRawTypeString(declType);
			}
			propertyName = pi.Name;
			if (TypeHelper.isGenericTypeDefinition(pi.PropertyType))
			{
				propertyType = TypeHelper.getRawTypeString(pi.PropertyType);
			}
			else
			{
				propertyType = pi.PropertyType.FullName;
			}
			ArrayList modifiersInfo = new ArrayList();
			// Passing true also returns non-public accessors, so the private case below can be
			// detected.
			MethodInfo getMethod = pi.GetGetMethod(true);
			if (getMethod != null)
			{
				hasGetMethod = true;
				// The getter adds at most one of "public" and "protected"; IsFamilyOrAssembly also
				// counts as protected.
				if (getMethod.IsPublic)
				{
					modifiersInfo.Add("public");
				}
				else if (getMethod.IsFamily || getMethod.IsFamilyOrAssembly)
				{
					modifiersInfo.Add("protected");
				}
				if (getMethod.IsAbstract)
				{
					modifiersInfo.Add("abstract");
				}
				if (getMethod.IsStatic)
				{
					modifiersInfo.Add("static");
				}
				//special case for explicitly overridden abstract methods
				if(getMethod.IsFinal && getMethod.IsHideBySig && getMethod.IsPrivate && getMethod.IsVirtual)
				{
					modifiersInfo.Add("public");
				}
					//We assume that a private getter cannot be used (no privates in .NET).
				else if (getMethod.IsPrivate)
				{
					// Clearing getMethod also keeps a private getter out of the static test
					// further down. Any "abstract" or "static" it already added stays in
					// modifiers.
					hasGetMethod = false;
					getMethod = null;
				}
			}
			else
			{
				hasGetMethod = false;
			}
			MethodInfo setMethod = pi.GetSetMethod(true);
			if (setMethod != null)
			{
				hasSetMethod = true;
				// The setter adds only modifiers that the getter has not already added, so a
				// property with public get and set lists "public" once.
				if (setMethod.IsPublic && !modifiersInfo.Contains("public"))
				{
					modifiersInfo.Add("public");
				}
				else if (setMethod.IsFamily || setMethod.IsFamilyOrAssembly)
				{
					if (!modifiersInfo.Contains("protected"))
					{
						modifiersInfo.Add("protected");
					}
				}
				if (setMethod.IsAbstract && !modifiersInfo.Contains("abstract"))
				{
					modifiersInfo.Add("abstract");
				}
				if (setMethod.IsStatic && !modifiersInfo.Contains("static"))
				{
					modifiersInfo.Add("static");
				}
				//special case for explicitly overridden abstract methods
				if(setMethod.IsFinal && setMethod.IsHideBySig && setMethod.IsPrivate && setMethod.IsVirtual)
				{
					modifiersInfo.Add("public");
				}
					//We assume that a private setter cannot be used (no privates in .NET).
				else if (setMethod.IsPrivate)
				{
					hasSetMethod = false;
					setMethod = null;
				}
			}
			else
			{
				hasSetMethod = false;
			}
			modifiers = (String[])modifiersInfo.ToArray(typeof(string));

			// Class generic arguments are counted only when the declaring type is generic and a
			// kept accessor is static.
			if (declType.IsGenericType && ((getMethod != null && getMethod.IsStatic) || (setMethod != null && setMethod.IsStatic)))
			{
				numClassGenericParams = declType.GetGenericArguments().Length;
			}
			else
			{
				numClassGenericParams = 0;
			}
			// A plain property has no index parameters, so both arrays end up empty.
			ParameterInfo[] parameters = pi.GetIndexParameters();
			int numIndexers = parameters.Length;
			indexerClasses = new string[numIndexers];
			indexerNames = new string[numIndexers];
			for (int i=0; i < numIndexers; i++)
			{
				if (TypeHelper.isGenericTypeDefinition(parameters[i].ParameterType))
				{
					indexerClasses[i] = TypeHelper.getRawTypeString(parameters[i].ParameterType);
				}
				else
				{
					indexerClasses[i] = parameters[i].ParameterType.FullName;
				}
				indexerNames[i] = parameters[i].Name;
			}

			// Varargs here means that the last index parameter carries ParamArrayAttribute.
			if (numIndexers > 0 && Attribute.IsDefined(parameters[numIndexers-1], typeof(ParamArrayAttribute)))
			{
				isVarArgs = true;
			}
			else
			{
				isVarArgs = false;
			}
		}

		/// <summary>
		/// Each target is named as propertyType is, and one equal to propertyType is skipped.
		/// Repeated names are not filtered out.
		/// </summary>
		internal void addGetBridges(HashSet<Type> bridgeTargetsSet)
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
				if (s != propertyType)
				{
					bridgeTargets.Add(s);
				}
			}
		}

		/// <summary>
		/// The key names must match the ones the serialization constructor reads back.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("propertyName", propertyName, typeof(string));
			info.AddValue("propertyType", propertyType, typeof(string));
			info.AddValue("modifiers", modifiers, typeof(string[]));
			info.AddValue("hasGetMethod", hasGetMethod, typeof(bool));
			info.AddValue("hasSetMethod", hasSetMethod, typeof(bool));
			info.AddValue("indexerClasses", indexerClasses, typeof(string[]));
			info.AddValue("indexerNames", indexerNames, typeof(string[]));
			info.AddValue("declaringClassName", declaringClassName, typeof(string));
			info.AddValue("isVarArgs", isVarArgs, typeof(bool));
			info.AddValue("numClassGenericParams", numClassGenericParams, typeof(int));
			info.AddValue("bridgeTargets", bridgeTargets, typeof(List<string>));
		}

		/// <summary>
		/// The first five entries must be present. Each later one is optional and falls back to a
		/// default if it is missing.
		/// </summary>
		protected BELTATRAPropertyInfo(SerializationInfo info, StreamingContext context)
		{
			propertyName = info.GetString("propertyName");
			propertyType = info.GetString("propertyType");
			modifiers = (String[])info.GetValue("modifiers", typeof(string[]));
			hasGetMethod = info.GetBoolean("hasGetMethod");
			hasSetMethod = info.GetBoolean("hasSetMethod");
            try
            {
                indexerClasses = (String[])info.GetValue("indexerClasses", typeof(string[]));
            }
            catch (SerializationException)
            {
                indexerClasses = new string[0];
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
				numClassGenericParams = info.GetInt32("numClassGenericParams");
			}
            catch (SerializationException)
            {
                numClassGenericParams = 0;
			}

            try
            {
                indexerNames = (String[])info.GetValue("indexerNames", typeof(string[]));
            }
            catch (SerializationException)
            {
                // This relies on indexerClasses being read or defaulted above. With two index
                // classes the fallback names are "arg0" and "arg1".
                indexerNames = new string[indexerClasses.Length];
                for (int i = 0; i < indexerNames.Length; i++)
                {
                    indexerNames[i] = "arg" + i;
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
		/// True exactly when there is at least one index parameter.
		/// </summary>
		public bool hasIndexers
		{
			get 
			{
				if (indexerClasses.Length > 0)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		public bool isPublic
		{
			get 
			{
				foreach (string s in modifiers)
				{
					if (s == "public")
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

		/// <summary>
		/// A property is rejected if its type or any index parameter class is one that ArgConverter
		/// treats as a pointer or nullable.
		/// </summary>
		public bool isGeneratable
		{
			get 
			{
				if (ArgConverter.isPointer(propertyType) || ArgConverter.isNullable(propertyType))
				{
					return false;
				}
				foreach (string s in indexerClasses)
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
		/// Only the index parameter classes are checked; propertyType is not.
		/// </summary>
		public bool refersToExistingClasses(Hashtable proxyClasses)
		{
			return BELTATRAMemberHelper.refersToExistingClasses(proxyClasses, indexerClasses);
		}
 
		/// <summary>
		/// The public fields hold the state that GetObjectData writes and the serialization
		/// constructor restores.
		/// </summary>
		public string     declaringClassName;
		public string     propertyName;
		public string     propertyType;
		public String[]   modifiers;
		public bool       hasGetMethod;
		public bool       hasSetMethod;
		public String[]   indexerClasses;
		public String[]   indexerNames;
		public bool       isVarArgs;
		public int        numClassGenericParams;
	}
}
