using System;
using System.Collections;
using System.Reflection;
using System.Reflection.Emit;

namespace com.renrador.obrabex
{
	/// <summary>
	/// A .NET class that stands for a Java class overriding a .NET class: it derives from the
	/// proxied .NET base class, keeps its constructors and declares each registered method again.
	/// The code has no path yet that carries such a call to the Java side, so, as with
	/// ReifiedAbstractClass, a registered method throws NotImplementedException.
	/// </summary>
	internal class DotNetOverrideClass
	{
		private static ModuleBuilder overrideModule;

		private TypeBuilder theClass;
		private Type baseClass;

		static DotNetOverrideClass()
		{
			AssemblyName assemblyName = new AssemblyName();
			assemblyName.Name = "DotNetOverrideAssembly";
			AssemblyBuilder assemBuilder = AppDomain.CurrentDomain.DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.Run);
			overrideModule = assemBuilder.DefineDynamicModule("dotNetOverrideModule");
		}

		internal DotNetOverrideClass(String className, String proxyBaseClassName)
		{
			baseClass = ArgConverter.getType(proxyBaseClassName);
			theClass = overrideModule.DefineType(className, TypeAttributes.Public, baseClass);
			foreach (ConstructorInfo c in baseClass.GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
			{
				if (c.IsPrivate) continue;
				Type[] paramTypes = parameterTypes(c.GetParameters());
				ILGenerator il = theClass.DefineConstructor(c.Attributes, c.CallingConvention, paramTypes).GetILGenerator();
				il.Emit(OpCodes.Ldarg_0);
				for (int i = 1; i <= paramTypes.Length; ++i)
				{
					il.Emit(OpCodes.Ldarg, (short)i);
				}
				il.Emit(OpCodes.Call, c);
				il.Emit(OpCodes.Ret);
			}
		}

		internal void addMethod(String methodName, String[] paramTypes, String returnType, bool isPublic)
		{
			Type[] types = new Type[paramTypes.Length];
			for (int i = 0; i < types.Length; i++)
			{
				types[i] = ArgConverter.getType(paramTypes[i]);
			}
			MethodAttributes attrs = MethodAttributes.Virtual | MethodAttributes.HideBySig |
				(isPublic ? MethodAttributes.Public : MethodAttributes.Family);
			MethodBuilder method = theClass.DefineMethod(methodName, attrs, ArgConverter.getType(returnType), types);
			ILGenerator il = method.GetILGenerator();
			il.Emit(OpCodes.Newobj, typeof(NotImplementedException).GetConstructor(Type.EmptyTypes));
			il.Emit(OpCodes.Throw);
		}

		internal Type bakeAndLoad()
		{
			return theClass.CreateType();
		}

		private static Type[] parameterTypes(ParameterInfo[] parameters)
		{
			Type[] types = new Type[parameters.Length];
			for (int i = 0; i < types.Length; i++)
			{
				types[i] = parameters[i].ParameterType;
			}
			return types;
		}
	}
}
