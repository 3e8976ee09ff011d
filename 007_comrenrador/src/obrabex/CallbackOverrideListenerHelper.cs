/*
 * Converts call arguments and signatures between the Java-side and .NET forms when a callback or
 * override crosses the bridge. isCompatible and makeCompatible check and reshape incoming
 * arguments against a .NET parameter list. adjustJavaSide stamps the caller's beltatraDispatcher
 * onto every ObjectWrapper it finds. wrapStringsAndArrays and unwrapStringsAndArrays box and unbox
 * values passing through parameters of the base object type, and convertSignature turns Java type
 * descriptors into .NET Types. Several methods rewrite the argument array in place, while
 * unwrapPrimitives builds a new one.
 */
using System;
using System.Reflection;

namespace com.renrador.obrabex
{
	//use this as a helper for callback listener
	//also can use this for the overrides listener
	internal class CallbackOverrideListenerHelper
	{
		//this checks to see if types can be converted
		internal static bool isCompatible(Type[] signature, object[] args)
		{
			// Walks by signature length, so args must hold at least that many entries. A null
			// argument is skipped and counts as matching any parameter type, and the first
			// mismatch returns false.
			for (int i = 0; i < signature.Length; i++)
			{
				Type sigType = signature[i]; //addresses the issue with Java interfaces to interfaces
				Type argType = null;

				if (args[i] != null)
				{
					//addresses the issue with Java interfaces to interfaces 
					if ((sigType != ObjectHelper.JavaObjectType) && (args[i] is JavaWrapper)) 
					{
						// When the parameter is not the Java object type, a JavaWrapper is judged
						// by the type of the object it wraps. That lets a wrapper satisfy a
						// parameter typed to what it holds rather than to the wrapper class.
						argType = ((JavaWrapper)args[i]).WrappedObject.GetType();
					}
					else
					{
						argType = args[i].GetType();
					}
					// IsAssignableFrom accepts the exact type, a base type or an implemented
					// interface, but not a numeric widening such as Int32 to Int64.
					if (!sigType.IsAssignableFrom(argType))
					{
						return false;
					}
				}

			}
			return true;
		}

		//changes object[] with strings or arrays of interfaces to appropriate arrays
		internal static 	object[] makeCompatible(Type[] signature, object[] args)
		{
			// Rewrites args in place and returns the same array. Each parameter is tested against
			// the branches in order, so string[] has to be tried before the general IsArray case,
			// which would otherwise catch it.
			for (int i = 0; i < signature.Length; i++)
			{

				Type sigType = signature[i];
				// For an interface-typed array parameter, a Java object array is copied into a
				// fresh array of that interface, for example three elements into a new IFoo[3].
				// Every element must implement the interface, since the new array is typed to it.
				if (sigType.IsArray && sigType.GetElementType().IsInterface)
				{
					object o = args[i];
					//looks for java.lang.Objects to see if this can be downcasted for you
					if (o != null && "java.lang.Object[]".Equals(o.GetType().FullName))
					{
						int length = ((Array)o).GetLength(0);
						object[] sarr = (object[])Array.CreateInstance(sigType.GetElementType(), length);
						for (int j = 0; j < length; j++)
						{
							sarr[j] = ((Array)o).GetValue(j);
						}
						args[i] = sarr;
					}
				}
				else if (sigType == typeof(string[]))
				{
					//convert strings to java.lang.Strings by accessing JavaStringArrays
					object o = args[i];
					if (o != null && "java.lang.JavaString[]".Equals(o.GetType().FullName))
					{
						int length = ((Array)o).GetLength(0);
						// The new string[] is held as object[] through array covariance, and each
						// element must be a JavaWrapper around a string or the casts throw.
						object[] sarr = (object[])Array.CreateInstance(sigType.GetElementType(), length);
						for (int j = 0; j < length; j++)
						{
							JavaWrapper x = (JavaWrapper)((Array)o).GetValue(j);
							sarr[j] = (string)x.WrappedObject;
						}
						args[i] = sarr;
					}
				}
				else if (sigType == typeof(string))
				{
					//convert strings to java.lang.Strings by accessing JavaStrings
					object o = args[i];
					// Only an argument whose runtime type has this exact full name is unwrapped;
					// any other argument passes through unchanged.
					if (o != null && "java.lang.JavaString".Equals(o.GetType().FullName))
					{
						JavaWrapper x = (JavaWrapper)o;
						args[i] = (string)x.WrappedObject;
					}
				}
				else if (sigType.IsEnum)
				{
					//convert java Enums into .NET enums
					object o = args[i];
					if (o != null && "java.lang.JavaEnum".Equals(o.GetType().FullName))
					{
						JavaWrapper x = (JavaWrapper)o;
						args[i] = (Enum)x.WrappedObject;
					}
				}
				else if (sigType.IsArray)
				{
					//convert java.lang.JavaArray into .NET array

					object o = args[i];
					if (o != null && "java.lang.JavaArray".Equals(o.GetType().FullName))
					{
						JavaWrapper x = (JavaWrapper)o;
						// An array parameter that is neither string[] nor an interface array takes
						// the wrapped array as it is, with no element conversion.
						args[i] = (Array)x.WrappedObject;
					}
				}

			}
			return args;
		}

		//makes java elements thrown into .NET adhere to .NET standard
		//specifically we are adjusting the beltatraDispatcher values
		internal static void adjustJavaSide(object[] args, CallbackInfo c)
		{
			// The dispatcher goes to ObjectWrapper arguments at the top level and to those nested
			// in arrays at any depth. Null and other values are left alone.
			foreach (object x in args)
			{
				ObjectWrapper temp = x as ObjectWrapper;
				if (temp != null)
				{
					temp.beltatraDispatcher = c.beltatraDispatcher;
				}
				else if (x != null && x is Array)
                {
					adjustJavaSideArray((Array)x, c);
                }
			}
		}

		/// <summary>
		/// Same walk as the CallbackInfo overload, taking the dispatcher from an override call
		/// instead.
		/// </summary>
		internal static void adjustJavaSide(object[] args, OverrideCallInfo c)
		{
			foreach (object x in args)
			{
				ObjectWrapper temp = x as ObjectWrapper;
				if (temp != null)
				{
					temp.beltatraDispatcher = c.beltatraDispatcher;
				}
				else if (x != null && x is Array)
				{
					adjustJavaSideArray((Array)x, c);
				}
			}
		}

		internal static void adjustJavaSideArray(Array o, CallbackInfo c)
        {
			// Recurses into element arrays, so in a jagged array such as object[][] the wrappers
			// at every level are updated.
			int length = o.Length;
            for (int i = 0; i < length; i++)
            {
				object temp = o.GetValue(i);
				ObjectWrapper obj = temp as ObjectWrapper;
				if (obj != null)
				{
					obj.beltatraDispatcher = c.beltatraDispatcher;
				}
				else if (temp != null && temp is Array)
				{
					adjustJavaSideArray((Array)temp, c);
				}
			}
        }

		/// <summary>
		/// Mirror of the CallbackInfo overload above, for OverrideCallInfo.
		/// </summary>
		internal static void adjustJavaSideArray(Array o, OverrideCallInfo c)
		{
			int length = o.Length;
			for (int i = 0; i < length; i++)
			{
				object temp = o.GetValue(i);
				ObjectWrapper obj = temp as ObjectWrapper;
				if (obj != null)
				{
					obj.beltatraDispatcher = c.beltatraDispatcher;
				}
				else if (temp != null && temp is Array)
				{
					adjustJavaSideArray((Array)temp, c);
				}
			}
		}

		//makes the change on receiving java side to an object to become a proper .NET element
		//wraps strings and arrays to be assured of being wrapped
		internal static void wrapStringsAndArrays(object[] args, Type[] dotNetSignature)
		{
			// Changes only the slots whose .NET parameter type has the base object name, replacing
			// them in place. dotNetSignature must be at least as long as args.
			for (int i = 0; i < args.Length; i++)
			{
				if (dotNetSignature[i].FullName == ObjectHelper.BaseObjectName)
				{
					if (args[i] != null && args[i].GetType() == typeof(string))
					{
						// A string, array or enum headed for a base-object parameter is wrapped by
						// JavaWrapperFactory. Any other value, including null, stays as it is.
						args[i] = JavaWrapperFactory.newJavaString((string)args[i]);
					}
					else if (args[i] != null && args[i].GetType().IsArray)
					{
						args[i] = JavaWrapperFactory.newJavaArray((Array)args[i]);
					}
					else if (args[i] != null && args[i].GetType().IsEnum)
					{
						args[i] = JavaWrapperFactory.newJavaEnum((Enum)args[i]);
					}
				}
			}
		}

		internal static object unwrapStringsAndArrays(object returnValue, Type returnType)
		{
			// The reverse of wrapStringsAndArrays for a return value: only a JavaWrapper returned
			// through a base-object return type is unwrapped.
			if (returnType.FullName == ObjectHelper.BaseObjectName && returnValue is JavaWrapper)
			{
				return ((JavaWrapper)returnValue).WrappedObject;
			}
			return returnValue;
		}

		internal static object[] unwrapPrimitives(object[] arguments, Type[] signature)
		{

			// A null argument list yields an empty array rather than null.
			if (arguments == null)
			{
				return new object[0];
			}

			// The copy is sized from arguments but filled only up to signature.Length, so any slot
			// past the signature stays null.
			object[] newArgs = new object[arguments.Length];

			for (int i = 0; i < signature.Length; i++)
			{
				newArgs[i] = unwrapOneArgument(arguments[i], signature[i]);
			}

			return newArgs;
		}

		private static object unwrapOneArgument(object argument, Type argType)
		{
			object result = null;
			if (argument == null)
			{
				return null;
			}

			// A JavaWrapper is unwrapped before the type test, whatever the declared parameter
			// type.
			if (argument is JavaWrapper)
			{
				return ((JavaWrapper)argument).WrappedObject;
			}
			// For a primitive parameter, the accessor of the Java box type named in each case is
			// called by reflection. For example, System.Int32 calls intValue as declared on
			// java.lang.Integer. A primitive type name not in the switch, such as System.Byte,
			// leaves result null.
			if (argType.IsPrimitiveNotPtr())
			{
				switch (argType.FullName)
				{
					case "System.Int16":
						result = ObjectHelper.getType("java.lang.Short").GetMethod("shortValue", Type.EmptyTypes).Invoke(argument, new Object[0]);
						break;
					case "System.Int32":
						result = ObjectHelper.getType("java.lang.Integer").GetMethod("intValue", Type.EmptyTypes).Invoke(argument, new Object[0]);
						break;
					case "System.Int64":
						result = ObjectHelper.getType("java.lang.Long").GetMethod("longValue", Type.EmptyTypes).Invoke(argument, new Object[0]);
						break;
					case "System.Single":
						result = ObjectHelper.getType("java.lang.Float").GetMethod("floatValue", Type.EmptyTypes).Invoke(argument, new Object[0]);
						break;
					case "System.Double":
						result = ObjectHelper.getType("java.lang.Double").GetMethod("doubleValue", Type.EmptyTypes).Invoke(argument, new Object[0]);
						break;
					case "System.SByte":
						result = ObjectHelper.getType("java.lang.Byte").GetMethod("byteValue", Type.EmptyTypes).Invoke(argument, new Object[0]);
						break;
					case "System.Char":
						result = ObjectHelper.getType("java.lang.Character").GetMethod("charValue", Type.EmptyTypes).Invoke(argument, new Object[0]);
						break;
					case "System.Boolean":
						result = ObjectHelper.getType("java.lang.Boolean").GetMethod("booleanValue", Type.EmptyTypes).Invoke(argument, new Object[0]);
						break;
				}
			}
			else
			{
				// Non-primitive arguments that are not wrappers pass through unchanged.
				result = argument;
			}

			return result;
		}

		/// <summary>
		/// Maps each Java type name or descriptor to a .NET Type through ObjectHelper.getType,
		/// keeping the order of the input.
		/// </summary>
		internal static Type[] convertSignature(string[] javaSignature)
		{
			int length = javaSignature.Length;
			Type[] result = new Type[length];
			for (int i = 0; i < length; i++)
			{
				result[i] = ObjectHelper.getType(convertOneSignature(javaSignature[i]));
			}
			return result;
		}

		private static string convertOneSignature(string javaSignature)
		{
			// Slashes become dots first, so an internal name such as "Ljava/lang/String;" reaches
			// the same cases as its dotted form.
			javaSignature = javaSignature.Replace('/', '.');
			switch (javaSignature)
			{
				// Both Java keywords and single-letter descriptors map to System types. Java byte
				// goes to SByte because Java's byte is signed.
				case "int":
				case "I":
					return "System.Int32";
				case "long":
				case "J":
					return "System.Int64";
				case "short":
				case "S":
					return "System.Int16";
				case "float":
				case "F":
					return "System.Single";
				case "double":
				case "D":
					return "System.Double";
				case "byte":
				case "B":
					return "System.SByte";
				case "char":
				case "C":
					return "System.Char";
				case "boolean":
				case "Z":
					return "System.Boolean";
				default:
					// An array descriptor loses one leading '[', and the remainder is run through
					// NestedClassConverter and converted again before "[]" is appended. This check
					// comes before the String cases, so "[Ljava.lang.String;" takes this path.
					if (javaSignature[0] == '[')
					{
						return convertOneSignature(solmeno.NestedClassConverter.dotNetFullName(javaSignature.Substring(1), false)) + "[]";
					}
                    else if (javaSignature == "Ljava.lang.String;")
                    {
						//convert string to string
						return "System.String";
                    }
					else if (javaSignature == "java.lang.String")
					{
						//convert string to string
						return "System.String";
					}
					else if (javaSignature[0] == 'L' && javaSignature[javaSignature.Length - 1] == ';')
					{
						// An object descriptor of the form "L...;" loses its first and last
						// characters before conversion.
						return solmeno.NestedClassConverter.dotNetFullName(javaSignature.Substring(1, javaSignature.Length - 2), false);
					}
					else
					{
						// Anything else is treated as a plain class name.
						return solmeno.NestedClassConverter.dotNetFullName(javaSignature, false);
					}
			}
		}


	}

}
