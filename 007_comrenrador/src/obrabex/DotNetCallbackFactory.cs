/*
 * Builds, at run time, a proxy type whose Invoke method matches a delegate's signature and
 * forwards every call to an invocation handler. createProxy first returns any delegate already
 * made for the callback ID. Otherwise it emits the proxy type, or reuses one cached by class name,
 * creates an instance holding a synchronous or asynchronous handler, and binds a delegate to its
 * Invoke. The delegate and the proxy are stored under the callback ID; the dispatcher looks the
 * proxy up there and removeProxy clears both entries.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using System.Reflection.Emit;

namespace com.renrador.obrabex
{
	public class DotNetCallbackFactory
	{
		/// <summary>
		/// Reflection handles used by the emitted IL: Object.GetType, Type.GetMethod(string) and
		/// the handler interface's invoke.
		/// </summary>
		private static MethodInfo getType = typeof(Object).GetMethod("GetType");
		private static MethodInfo getMethod = typeof(Type).GetMethod("GetMethod", new Type[] {typeof(String)});
		private static MethodInfo iInvokeMethod = typeof(IDotNetCallbackInvocationHandler).GetMethod("invoke");


		/// <summary>
		/// The emitted constructor takes exactly one argument, the invocation handler.
		/// </summary>
		private static Type[] constructorParams = new Type[] {typeof(IDotNetCallbackInvocationHandler)};
		private static Type[] delegateConstructorParams = new Type[] {typeof(Object), typeof(IntPtr)};
		/// <summary>
		/// Callback ID to delegate and callback ID to proxy object, both synchronized; the type
		/// cache below is keyed by class name and locked explicitly.
		/// </summary>
		private static Hashtable callbackRegistry = Hashtable.Synchronized(new Hashtable());
		private static Hashtable callbackProxyRegistry = Hashtable.Synchronized(new Hashtable());
		private static Hashtable callbackTypeRegistry = new Hashtable();

		private static MethodInfo assert = typeof(Debug).GetMethod("Assert", new Type[] {typeof(bool)});

		private DotNetCallbackFactory()
		{
			
		}

		private static void injectAssert(ILGenerator gen) 
		{
			gen.Emit(OpCodes.Ldc_I4_0);
			gen.Emit(OpCodes.Call, assert);
		}

		public static Object getRegisteredProxy(long callbackID)
		{
			return callbackProxyRegistry[callbackID];
		}

		public static void removeProxy(long callbackID)
		{
			callbackRegistry.Remove(callbackID);
			callbackProxyRegistry.Remove(callbackID);
		}

		public static Object createProxy(BELTATRADotNetCallback theCallback, Type realEventType)
		{

			long dotNetCallbackID = theCallback.callbackID;
			Delegate delegateRef = (Delegate) callbackRegistry[dotNetCallbackID];
			
			// A second request for the same ID gets the delegate already built.
			if (delegateRef!=null) return delegateRef;
						
			// this is ugly. It creates the right proxy on the first pass and has to find the real one the second time.
			Type originalEventType = ArgConverter.getType(com.renrador.solmeno.NestedClassConverter.dotNetFullName(theCallback.theInterface, false));
			// An open generic delegate type cannot be bound, so the closed type supplied by the
			// caller is used instead.
			if (originalEventType.IsGenericTypeDefinition)
				originalEventType = realEventType;

			// if this class is already in the registry we can skip this expensive procedure
			Type callbackType;
			lock (callbackTypeRegistry.SyncRoot)
			{
				// Emitted types are reused per class name; only the first request for a name
				// builds IL.
				callbackType = (Type) callbackTypeRegistry[theCallback.theClassName];
				if (callbackType == null)
				{
					ModuleBuilder theTransientModuleBuilder = ObjectHelper.TransientModuleBuilder;
					
					// Create our interfaceProxy
					TypeBuilder theTypeBuilder = theTransientModuleBuilder.DefineType(theCallback.theClassName, TypeAttributes.Public);
					theTypeBuilder.SetParent(typeof(Object));
			
					// Create our fields
					FieldBuilder invokeMethodField = theTypeBuilder.DefineField("invokeMethod", typeof(MethodInfo), FieldAttributes.Private);
					// Public so that getInvocationHandler can read it by name through reflection.
					FieldBuilder handlerField = theTypeBuilder.DefineField("handler", typeof(IDotNetCallbackInvocationHandler), FieldAttributes.Public); 
			
					// Create our constructor
					ConstructorBuilder theConstructor = theTypeBuilder.DefineConstructor(MethodAttributes.FamANDAssem 
						| MethodAttributes.Family
						| MethodAttributes.HideBySig 
						| MethodAttributes.SpecialName 
						| MethodAttributes.RTSpecialName,
						CallingConventions.Standard, constructorParams);
			
					for (int paramPos=1, numParams = constructorParams.Length; paramPos<=numParams; paramPos++)
						theConstructor.DefineParameter(paramPos, ParameterAttributes.None, "p"+paramPos);

					ILGenerator constructorIL = theConstructor.GetILGenerator();
			
					// First, we will invoke the super class ctor.
					constructorIL.Emit(OpCodes.Ldarg_0);
					Type baseType = theTypeBuilder.BaseType;
					ConstructorInfo baseTypeConstructor = baseType.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, Type.EmptyTypes, null);
					constructorIL.Emit(OpCodes.Call, baseTypeConstructor);

					// Now we need to do all the set-up necessary to reflect on the method
					constructorIL.Emit(OpCodes.Ldarg_0);
					// Stores this.GetType().GetMethod("Invoke"), the proxy's own Invoke. The
					// handler therefore sees a method named Invoke declared by the proxy rather
					// than by Object, and takes its queueing path.
					constructorIL.Emit(OpCodes.Ldarg_0);
					constructorIL.Emit(OpCodes.Call, getType);
					constructorIL.Emit(OpCodes.Ldstr, "Invoke");
					constructorIL.Emit(OpCodes.Callvirt, getMethod);
					constructorIL.Emit(OpCodes.Stfld, invokeMethodField);

					// Now that we've set up the ivars, let's take care of the InvocationHandler
					constructorIL.Emit(OpCodes.Ldarg_0);
			
					constructorIL.Emit(OpCodes.Ldarg_1);
					constructorIL.Emit(OpCodes.Stfld, handlerField);

					// We're now ready to return from the constructor, so fall through to the return.
					constructorIL.Emit(OpCodes.Ret);

					// Create our invoke method
					MethodInfo invokeMethod = originalEventType.GetMethod("Invoke");
					Type returnType = invokeMethod.ReturnType; 
					ParameterInfo[] paramInfo = invokeMethod.GetParameters();
					Type[] paramTypes = new Type[paramInfo.Length];
			
					for (int curParam = 0; curParam < paramTypes.Length; curParam++)
						paramTypes[curParam] = paramInfo[curParam].ParameterType;
					
					// Same return and parameter types as the delegate's Invoke, so that
					// Delegate.CreateDelegate can bind to it.
					MethodBuilder theMethodBuilder = theTypeBuilder.DefineMethod("Invoke", MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.HideBySig, CallingConventions.Standard, returnType, paramTypes);
			
					// Now we will emit the code for our "Invoke" method.
					ILGenerator ilGen = theMethodBuilder.GetILGenerator();

					// Now we need to convert all of the method parameters into objects 
					LocalBuilder paramArray = ilGen.DeclareLocal(typeof(Object[]));
					// Packs every argument into an object[]; for (int, string), for example, it
					// makes a two-slot array, boxes argument 1 as Int32 and stores argument 2
					// unchanged.
					ilGen.Emit(OpCodes.Ldc_I4, paramTypes.Length);
					ilGen.Emit(OpCodes.Newarr, typeof(Object));
					ilGen.Emit(OpCodes.Stloc, paramArray);
					for (int curParam=0; curParam < paramTypes.Length; curParam++)
					{
						ilGen.Emit(OpCodes.Ldloc, paramArray);
						ilGen.Emit(OpCodes.Ldc_I4, curParam);
						// Argument 0 is this, so delegate parameter i is argument i+1.
						ilGen.Emit(OpCodes.Ldarg, (short)(curParam + 1));
						if (paramTypes[curParam].IsPrimitiveNotPtr() || paramTypes[curParam].IsValueType)
							ilGen.Emit(OpCodes.Box, paramTypes[curParam]);

						ilGen.Emit(OpCodes.Stelem_Ref);

					}
			
					// Now we're ready to invoke the method.
					ilGen.Emit(OpCodes.Ldarg_0);
					// Calls handler.invoke(this, invokeMethod, args); the object it returns is
					// left on the stack.
					ilGen.Emit(OpCodes.Ldfld, handlerField);
					ilGen.Emit(OpCodes.Ldarg_0);
					ilGen.Emit(OpCodes.Ldarg_0);
					ilGen.Emit(OpCodes.Ldfld, invokeMethodField);
					ilGen.Emit(OpCodes.Ldloc, paramArray);
					ilGen.Emit(OpCodes.Callvirt, iInvokeMethod);
			
					if (returnType != typeof(void))
					{
						// A value-type return comes back boxed and must be unwrapped; a
						// reference-type return is passed on as the object reference.
						if (returnType.IsPrimitiveNotPtr() || returnType.IsValueType)
						{
							// Unbox yields an address, so each Ldind reads the primitive back;
							// other value types are copied out with Ldobj. Char is read as U2 and Boolean
							// as I1.
							ilGen.Emit(OpCodes.Unbox, returnType);

							if (returnType == typeof(SByte)) 
							{
								ilGen.Emit(OpCodes.Ldind_I1);
							} 
							else if (returnType == typeof(Int16)) 
							{
								ilGen.Emit(OpCodes.Ldind_I2);
							} 
							else if (returnType == typeof(Int32)) 
							{
								ilGen.Emit(OpCodes.Ldind_I4);
							} 
							else if (returnType == typeof(Int64)) 
							{
								ilGen.Emit(OpCodes.Ldind_I8);
							} 
							else if (returnType == typeof(Byte)) 
							{
								ilGen.Emit(OpCodes.Ldind_U1);
							} 
							else if (returnType == typeof(UInt16)) 
							{
								ilGen.Emit(OpCodes.Ldind_U2);
							} 
							else if (returnType == typeof(UInt32)) 
							{
								ilGen.Emit(OpCodes.Ldind_U4);
							} 
							else if (returnType == typeof(Single)) 
							{
								ilGen.Emit(OpCodes.Ldind_R4);
							} 
							else if (returnType == typeof(Double)) 
							{
								ilGen.Emit(OpCodes.Ldind_R8);
							} 
							else if (returnType == typeof(Char)) 
							{
								ilGen.Emit(OpCodes.Ldind_U2);
							} 
							else if (returnType == typeof(Boolean)) 
							{
								ilGen.Emit(OpCodes.Ldind_I1);
							}
							else
							{
								ilGen.Emit(OpCodes.Ldobj, returnType);
							}
						}
					}
					else
					{
						// A void Invoke discards the handler's return value so that the stack is
						// empty at ret.
						ilGen.Emit(OpCodes.Pop);
					}
			
					ilGen.Emit(OpCodes.Ret);

					callbackType = theTypeBuilder.CreateType();
					callbackTypeRegistry[theCallback.theClassName] = callbackType;
				}
			} 

			IDotNetCallbackInvocationHandler invocationHandler;			
			// Synchronous callbacks get a handler that blocks for the reply; asynchronous ones get
			// a handler that only queues the call and returns null.
			if (theCallback.isSync)
				invocationHandler = new DotNetCallbackInvocationHandler();
			else
				invocationHandler = new DotNetAsyncCallbackInvocationHandler();
			
			
			ConstructorInfo callbackTypeConstructor = callbackType.GetConstructor(constructorParams);
			Object callbackProxy = callbackTypeConstructor.Invoke(new Object[]{invocationHandler});
			// Binds the delegate to the proxy instance's Invoke and registers both under the
			// callback ID, where the dispatcher's constructor looks the proxy up.
			delegateRef = Delegate.CreateDelegate(originalEventType, callbackProxy, "Invoke");
			callbackRegistry[dotNetCallbackID] = delegateRef;
			callbackProxyRegistry[dotNetCallbackID] = callbackProxy;
			return delegateRef;
		}

	}
}
