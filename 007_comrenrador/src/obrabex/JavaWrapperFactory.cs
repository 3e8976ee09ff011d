/*
 * Wraps a .NET string, array or enum in the runtime's Java wrapper classes by invoking
 * constructors that the static constructor finds once by name through ObjectHelper.getType. It
 * picks jnb-prefixed or plain names from ObjectHelper.IsJSharpCompatible as it reads that flag at
 * first use, so later changes to the flag do not reach it. The enum wrapper may be missing, and
 * that only shows when newJavaEnum is called.
 */
using System;
using System.Reflection;

namespace com.renrador.obrabex
{
	public abstract class JavaWrapperFactory
	{
		static JavaWrapperFactory() 
		{
			String javaStringName;
			String javaArrayName;
			String javaEnumName;

			if (ObjectHelper.IsJSharpCompatible)
			{
				javaStringName = "jnbjava.lang.JavaString";
				javaArrayName = "jnbjava.lang.JavaArray";
				javaEnumName = "jnbjava.lang.JavaEnum";
			}
			else
			{
				javaStringName = "java.lang.JavaString";
				javaArrayName = "java.lang.JavaArray";
				javaEnumName = "java.lang.JavaEnum";
			}

			Type javaStringType = ObjectHelper.getType(javaStringName);
			javaStringConstructor = javaStringType.GetConstructor( new Type[] { typeof(String) } );

			Type javaArrayType = ObjectHelper.getType(javaArrayName);
			javaArrayConstructor = javaArrayType.GetConstructor( new Type[] { typeof(Array) } );

			Type javaEnumType = ObjectHelper.getType(javaEnumName);
			// Only the enum wrapper may be absent; its constructor is kept as null so that
			// newJavaEnum can report the absence.
			if (javaEnumType != null)
				javaEnumConstructor = javaEnumType.GetConstructor( new Type[] { typeof(Enum) } );
			else
				javaEnumConstructor = null;

		}

		public static Object newJavaString(String theString)
		{
			return javaStringConstructor.Invoke( new Object[] { theString } );
		}

		public static Object newJavaArray(Array theArray)
		{
			return javaArrayConstructor.Invoke( new Object[] { theArray } );
		}

		public static Object newJavaEnum(Enum theEnum)
		{
			// With no enum wrapper type found at load time, every call fails with this exception.
			if (javaEnumConstructor == null)
			{
				throw new JavaWrapperFactoryException(Messages.getMessage("OBJECT_9"));
			}
			return javaEnumConstructor.Invoke( new Object[] { theEnum } );
		}

		private static ConstructorInfo javaStringConstructor;
		private static ConstructorInfo javaArrayConstructor;
		private static ConstructorInfo javaEnumConstructor;
	}

	public class JavaWrapperFactoryException : Exception
	{
		public JavaWrapperFactoryException(String message) : base(message) {}
	}


}
