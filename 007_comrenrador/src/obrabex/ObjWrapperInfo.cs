/*
 * Resolves type names to Type objects and caches every hit in a synchronized table. A lookup tries
 * the cache first, then Type.GetType, then each assembly in assemblyList (ObjectHelper fills it
 * with proxy assemblies), and last the substitute table. Misses are not cached, except for
 * assembly-qualified names, whose result is stored even when it is null.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;
using System.Runtime.Remoting;

using com.renrador.solmeno;


namespace com.renrador.obrabex
{
	internal class ObjWrapperInfo
	{ 
		/// <summary>
		/// Keyed by .NET full class name; filled here with built-in error types and later with
		/// generated types by ObjectHelper.getSubstituteProxy.
		/// </summary>
		internal static Hashtable substituteProxyTable = Hashtable.Synchronized(new Hashtable());
		internal static ArrayList assemblyList = ArrayList.Synchronized(new ArrayList());
		internal static Hashtable typeLookupTable = Hashtable.Synchronized(new Hashtable());

		/// <summary>
		/// The runtime's own wrappers of the Java errors it catches stand in for those classes
		/// where no proxy assembly holds them.
		/// </summary>
		static ObjWrapperInfo()
		{
			substituteProxyTable["java.lang.ClassNotFoundException"] = typeof(ClassNotFoundException);
			substituteProxyTable["java.lang.NoClassDefFoundError"] = typeof(NoClassDefFoundError);
			substituteProxyTable["java.lang.UnsupportedClassVersionError"] = typeof(UnsupportedClassVersionError);
			substituteProxyTable["java.lang.VerifyError"] = typeof(VerifyError);
			substituteProxyTable["java.lang.IncompatibleClassChangeError"] = typeof(IncompatibleClassChangeError);
		}

		internal static Type getType(String typeString)
		{

			Type resultType = (Type) typeLookupTable[typeString];
			if (resultType != null)
				return resultType;

			// A comma marks an assembly-qualified name, which only Type.GetType is asked to
			// resolve.
			if (typeString.IndexOf(',') != -1)
			{
				resultType = Type.GetType(typeString);
				typeLookupTable[typeString] = resultType;
				return resultType;
			}

			resultType = Type.GetType(typeString);
			if (resultType != null)
			{
				typeLookupTable[typeString] = resultType;
				return resultType;
			}

			foreach (Assembly theAsm in assemblyList)
			{
				Type type = theAsm.GetType(typeString);
				if (type != null)
				{
					typeLookupTable[typeString] = type;
					return type;
				}
			}

			String actualName = NestedClassConverter.dotNetFullName(typeString, false);

			resultType = (Type) substituteProxyTable[actualName];

			if (resultType != null)
				typeLookupTable[typeString] = resultType;
			return resultType;
		}
	}
}
