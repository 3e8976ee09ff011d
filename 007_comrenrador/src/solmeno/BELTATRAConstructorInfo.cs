/*
 * Holds a constructor's declaring class, parameter types, parameter names, per-parameter
 * modifiers, visibility words and vararg flag as plain strings. It is filled either from string
 * arrays built on the Java side or by reflection on a ConstructorInfo. The serialization
 * constructor and GetObjectData carry the same six fields under matching keys. isDefault and
 * isPublic are worked out from the stored arrays on each read.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.Serialization;
using com.renrador.obrabex;

namespace com.renrador.solmeno
{
	/// <summary>
	/// A lightweight struct that stores the information pertaining to a constructor, in the
	/// shape of BELTATRAMethodInfo.
	/// </summary>
	[Serializable]
	public class BELTATRAConstructorInfo : ISerializable
	{
		/// <summary>
		/// This construct is used on the Java side: basicInfo holds the declaring class at index 1
		/// and the vararg flag at index 2.
		/// </summary>
		public BELTATRAConstructorInfo(string[] basicInfo, string[] paramClassInfo, string[] modifiersInfo, string[] paramNamesInfo)
		{
			declaringClassName = basicInfo[1];
			isVarArgs = Boolean.Parse(basicInfo[2]);
			paramClasses = paramClassInfo;
			modifiers = modifiersInfo;
			paramNames = paramNamesInfo;
			// The Java-side arrays carry no per-parameter modifiers, so each parameter gets an
			// empty list. This keeps paramModifiers the same length as paramClasses.
			paramModifiers = new string[paramClasses.Length][];
			for (int i = 0; i < paramClasses.Length; i++)
				paramModifiers[i] = new string[0];
		}

		/// <summary>
		/// This construct is used on the C# side.
		/// </summary>
		internal BELTATRAConstructorInfo(ConstructorInfo ctor)
		{
			// A generic type definition is named without its type arguments; parameter types below
			// are named the same way.
			declaringClassName = TypeHelper.isGenericTypeDefinition(ctor.DeclaringType) ?
				TypeHelper.getRawTypeString(ctor.DeclaringType) : ctor.DeclaringType.FullName;
			ParameterInfo[] parameters = ctor.GetParameters();
			paramClasses = new string[parameters.Length];
			paramModifiers = new string[parameters.Length][];
			paramNames = new string[parameters.Length];
			for (int i = 0; i < parameters.Length; i++)
			{
				Type pt = parameters[i].ParameterType;
				// FullName is null for a generic parameter such as T, which is why the name is
				// checked for null before EndsWith.
				paramClasses[i] = TypeHelper.isGenericTypeDefinition(pt) ? TypeHelper.getRawTypeString(pt) : pt.FullName;
				// By-ref parameters are marked "out", as in BELTATRAMethodInfo.
				if (paramClasses[i] != null && paramClasses[i].EndsWith("&"))
				{
					// A by-ref type's name ends in '&'. For example, "System.Int32&" is stored as
					// "System.Int32" with an "out" modifier, so ref and out parameters are
					// described alike.
					paramClasses[i] = paramClasses[i].Substring(0, paramClasses[i].Length - 1);
					paramModifiers[i] = new string[] { "out" };
				}
				else
					paramModifiers[i] = parameters[i].IsOut ? new string[] { "out" } : new string[0];
				paramNames[i] = parameters[i].Name;
			}
			// C#'s params keyword marks the last parameter with ParamArrayAttribute. A constructor
			// with no parameters is never vararg.
			isVarArgs = parameters.Length > 0 && Attribute.IsDefined(parameters[parameters.Length - 1], typeof(ParamArrayAttribute));
			ArrayList modifiersInfo = new ArrayList();
			if (ctor.IsPublic)
				modifiersInfo.Add("public");
			// Both protected and protected internal count as "protected". An internal-only
			// constructor gets no visibility word, so modifiers can be empty.
			if (ctor.IsFamily || ctor.IsFamilyOrAssembly)
				modifiersInfo.Add("protected");
			if (ctor.IsPrivate)
				modifiersInfo.Add("private");
			modifiers = (string[]) modifiersInfo.ToArray(typeof(string));
		}

		protected BELTATRAConstructorInfo(SerializationInfo info, StreamingContext context)
		{
			// The keys here must match those written in GetObjectData.
			declaringClassName = info.GetString("declaringClassName");
			modifiers = (String[]) info.GetValue("modifiers", typeof(string[]));
			paramClasses = (String[]) info.GetValue("paramClasses", typeof(string[]));
			paramModifiers = (String[][]) info.GetValue("paramModifiers", typeof(string[][]));
			paramNames = (String[]) info.GetValue("paramNames", typeof(string[]));
			isVarArgs = info.GetBoolean("isVarArgs");
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("declaringClassName", declaringClassName, typeof(string));
			info.AddValue("modifiers", modifiers, typeof(string[]));
			info.AddValue("paramClasses", paramClasses, typeof(string[]));
			info.AddValue("paramModifiers", paramModifiers, typeof(string[][]));
			info.AddValue("paramNames", paramNames, typeof(string[]));
			info.AddValue("isVarArgs", isVarArgs, typeof(bool));
		}

		/// <summary>
		/// The constructor without parameters.
		/// </summary>
		public bool isDefault
		{
			// Only the parameter count is checked, so a constructor whose only parameter is a
			// params array is not default.
			get { return paramClasses.Length == 0; }
		}

		public bool isPublic
		{
			// Looks for the word "public" in the stored modifiers, so it works the same for
			// descriptions built on either side.
			get { return Array.IndexOf(modifiers, "public") >= 0; }
		}

		public void printConstructorInfo()
		{
			StandardIO.Out.WriteLine("\tConstructor: class = " + declaringClassName);
			StandardIO.Out.WriteLine("\t\tparamClasses: " + String.Join(" ", paramClasses));
			StandardIO.Out.WriteLine("\t\tmodifiers: " + String.Join(" ", modifiers));
		}

		public string declaringClassName;
		public String[] modifiers, paramClasses, paramNames;
		public String[][] paramModifiers;
		public bool isVarArgs;
	}
}
