/*
 * Lets a remote client create .NET objects, call static methods by name and read back results.
 * Each call resolves the class with ArgConverter.getType, turns the signature into types with
 * getTypes and converts the arguments with convertArgs. For an open generic type, the leading
 * converted arguments close the type, and the rest are the real arguments. When the remoting call
 * context carries a "threadID", the work goes to threadTrueInvoker; otherwise reflection runs on
 * the current thread. Created objects and thrown exceptions are stored in the shared object
 * registry and sent back as IDs, and getValue later takes an object out of the registry by its ID.
 */
namespace com.renrador.obrabex
{
	using System;
	using System.Reflection;
	using System.Runtime.Remoting;                  //for RemotingException
	using System.Runtime.Remoting.Channels;         //for IChannelReceiverHook
	using System.Runtime.Remoting.Channels.Tcp;     //for TcpChannel
	using System.Runtime.Remoting.Lifetime;         //for ILease
	using System.Runtime.Remoting.Messaging;

	public partial class BELTATRADotNetDispatcher : MarshalByRefObject, IJNBDotNetDispatcher {
		/// <summary>
		/// Registry that maps numeric IDs to live objects: constructed instances, values fetched
		/// later through getValue, and every exception that is sent back to the caller.
		/// </summary>
		private ObjectRegistry objectRegistry;


		/// <summary>
		/// Ensure that this class lives forever by overriding InitializeLifetimeService<br/>
		/// With infinite lifetime, this class will never expire, so the proxy on java side will not lose reference to this object.
		/// </summary>
		/// <returns>object lifetime lease set to infinite</returns>

		public override object InitializeLifetimeService() {
			// The base lease is only changed while it is still in the Initial state, because lease
			// times may not be set once the lease is active.
			ILease lease = (ILease)base.InitializeLifetimeService();
			if (lease.CurrentState == LeaseState.Initial) {
				lease.InitialLeaseTime = TimeSpan.Zero;   //live forever
			}
			return lease;
		}

		/// <summary>
		/// Takes the registry from ObjectRegistry.instance, so construct, release and getValue work
		/// on that registry, not on a private one.
		/// </summary>
		public BELTATRADotNetDispatcher() {
			objectRegistry = ObjectRegistry.instance;
		}

		public void close(){}

		public void poll(){ }


		public void synchronizedCall(long objID, string methodName, string[] signature, object args)
		{
		}

		/// <summary>
		/// Builds an instance of className and returns its registry ID instead of the object.
		/// Signature entries and args are converted together, so each converted argument lines up
		/// with its type by position.
		/// </summary>
		public BELTATRADotNetObjID construct(string className, string[] signature, object args) {
			try {
				// Set by the caller in the remoting logical call context; when it is absent, the
				// constructor runs on the remoting thread.
				ThreadIDWrapper thrID = (ThreadIDWrapper) CallContext.GetData("threadID");
				// A null result means the class could not be resolved; the exception thrown here
				// is caught by the general handler below and returned as a BELTATRAException like
				// any other failure.
				Type targetType = ArgConverter.getType(className, false);
				if (targetType == null) {
					throw new DotNetClassNotFoundException(className);
				}
				Type[] types = ArgConverter.getTypes(signature, false);
				Array constructorArgs = ArgConverter.convertArgs(args, types);
				object constructedObj = null;
				// For a generic definition with two type parameters and a signature of four
				// entries, numGenArgs is 2 and numArgTypes is 2: converted entries 0 and 1 become
				// the type arguments, and entries 2 and 3 are passed to the constructor. A
				// signature shorter than numGenArgs gives a negative length, and the array
				// allocation below throws.
				if (targetType.IsGenericType) {
					int numGenArgs = targetType.GetGenericArguments().Length;
					int numArgTypes = types.Length - numGenArgs;
					Type[] genericArgs = new Type[numGenArgs];
					// Copying into a Type[] requires the first numGenArgs converted arguments to
					// be Type objects; any other element type makes Array.Copy throw
					// InvalidCastException.
					Array.Copy(constructorArgs, genericArgs, numGenArgs);
					object[] cleanedConstructorArgs = new object[numArgTypes];
					Array.Copy(constructorArgs, numGenArgs, cleanedConstructorArgs, 0, numArgTypes);
					constructorArgs = cleanedConstructorArgs;

					// MakeGenericType only accepts a generic type definition; if className already
					// named a closed generic type, it throws InvalidOperationException, which the
					// outer handler wraps.
					targetType = targetType.MakeGenericType(genericArgs);
					if (thrID != null) {
						// Hands construction to threadTrueInvoker together with the caller's
						// thread ID, using the already-closed type and only the trimmed
						// constructor arguments.
						constructedObj = threadTrueInvoker.newInstance(targetType, (object[]) constructorArgs, thrID.ThreadID);
					} 
					else {
						// A null member name with CreateInstance selects a constructor by the
						// runtime types of the arguments. NonPublic lets non-public constructors
						// match too, and the cast to object[] requires convertArgs to have
						// produced an object array.
						constructedObj = targetType.InvokeMember(null, BindingFlags.DeclaredOnly 
							| BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.CreateInstance,
							null, null, (object[]) constructorArgs);
					}
				}
				else {
					if (thrID != null) {
						constructedObj = threadTrueInvoker.newInstance(targetType, (object[]) constructorArgs, thrID.ThreadID);
					} 
					else {
						constructedObj = targetType.InvokeMember(null, BindingFlags.DeclaredOnly 
						    | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.CreateInstance,
							null, null, (object[]) constructorArgs);
					}
				}
				 
				// register hands back an ID object holding the numeric ID and the class name; it
				// is cast to BELTATRADotNetObjID before being returned.
				return (BELTATRADotNetObjID)objectRegistry.register(constructedObj);
			} 
			catch(System.Reflection.TargetInvocationException te) { 
				// Reflection wraps exceptions thrown inside the constructor, so the inner
				// exception is the one registered and reported; its message and stack trace
				// describe the real failure, not the reflection wrapper.
				BELTATRADotNetObjID objID = (BELTATRADotNetObjID) objectRegistry.register(te.InnerException);
				throw new BELTATRAException(te.InnerException.Message, te.InnerException.StackTrace, 
					objID.dotNetObjID, objID.actualClassName);
			}
			catch(Exception ex) { 
				// Catches everything else, including class-not-found, conversion and
				// generic-closing errors. This handler must follow the TargetInvocationException
				// one, or C# rejects the more specific catch as unreachable.
				BELTATRADotNetObjID objID = (BELTATRADotNetObjID) objectRegistry.register(ex);
				throw new BELTATRAException(ex.Message, ex.StackTrace, 
					objID.dotNetObjID, objID.actualClassName);
			}
		}

		/// <summary>
		/// Removes object from registry.
		/// </summary>
		/// <param name="objID">objID of object to remove from the registry.</param>
		public void release(long objID) {
			// Drops the registry entry for objID; afterwards lookups by that ID no longer find
			// this object through the registry.
			try {
				 objectRegistry.remove(objID);
			} catch (Exception ex) { 
				// The failure itself is registered under a new ID, so the caller gets an exception
				// that also points to a registered object.
				BELTATRADotNetObjID objID2 = (BELTATRADotNetObjID) objectRegistry.register(ex);
				throw new BELTATRAException(ex.Message, ex.StackTrace, 
					objID2.dotNetObjID, objID2.actualClassName);
			}
		}
		/// <summary>
		/// Get value of an object on the server that was returned from a method call.<br/>
		/// Also removes object from registry.<br/>
		/// If value is an enum then the actual value is returned<br/>
		/// Otherwise the object is returned packaged as a BELTATRADotNetValueObject.
		/// </summary>
		/// <param name="objID"></param>
		/// <returns></returns>
		public object getValue(long objID, bool isJavaBean) {
			ThreadIDWrapper thrID = (ThreadIDWrapper) CallContext.GetData("threadID");
			// Reads the object before removing it; the removal right after means a second getValue
			// for the same ID will not find it.
			object currObj = objectRegistry.lookup(objID);
			//because result of method is being returned
			//and get data request should follow immediately thereafter
			//the object should be removed from the reg
			objectRegistry.remove(objID);
			// Enums are returned as the raw value, and their type name is recorded with
			// addEnumType; every other type is recorded with addValueType and wrapped.
			Type objType = currObj.GetType();
			if (objType.IsEnum) {
				ObjectRegistry.addEnumType(objType.FullName);
				return currObj;
			}
			// Non-enum values go back inside a BELTATRADotNetValueObject rather than bare. Unlike
			// the other calls, getValue has no handler, so its exceptions reach the caller without
			// BELTATRAException wrapping.
			ObjectRegistry.addValueType(currObj.GetType().FullName);
			// BELTATRADotNetValue object needed to deal with NonSerializableExceptions
			return new BELTATRADotNetValueObject(currObj);
		}

		/// <summary>
		/// Fetches each ID in array order through getValue, so every listed entry is removed from
		/// the registry. If one fetch fails, the entries already fetched stay removed, and nothing
		/// is returned.
		/// </summary>
		public object[] getValueArray(long[] objIDs, bool isJavaBean) {
			object[] values = new object[objIDs.Length];
			for (int i = 0; i < objIDs.Length; i++) {
				values[i] = getValue(objIDs[i], isJavaBean);
			}
			return values;
		} 

		/// <summary>
		/// Calls a static method and discards its result. The typed *StaticCall methods below
		/// follow the same steps and differ only in how they turn the returned object into a
		/// primitive.
		/// </summary>
		public void voidStaticCall (string className, string methodName, string[] signature, object args) {
			try {
				ThreadIDWrapper thrID = (ThreadIDWrapper) CallContext.GetData("threadID");
				Type targetType = ArgConverter.getType(className, false);
				if (targetType == null) {
					throw new DotNetClassNotFoundException(className);
				}
				Type[] types = ArgConverter.getTypes(signature, false);
				Array methodArgs = ArgConverter.convertArgs(args, types);
				// Example: with one generic parameter and signature [T, string], genericArgs gets
				// converted entry 0, while methodArgs and types are cut down to the single string
				// entry. Trimming types is what lets the fallback match the method's real
				// parameter list.
				if (targetType.IsGenericType) {
					// Need to separate out the generic type arguments (fields 0..#gen args-1)
					//  from the actual method arguments
					int numGenArgs = targetType.GetGenericArguments().Length;
					int numArgTypes = types.Length - numGenArgs;
					Type[] genericArgs = new Type[numGenArgs];
					Type[] argTypes = new Type[numArgTypes];
					Array.Copy(methodArgs, genericArgs, numGenArgs);
					Array.Copy(types, numGenArgs, argTypes, 0, numArgTypes);
					object[] cleanedMethodArgs = new object[numArgTypes];
					Array.Copy(methodArgs, numGenArgs, cleanedMethodArgs , 0, numArgTypes);
					methodArgs = cleanedMethodArgs;
					targetType = targetType.MakeGenericType(genericArgs);
					types = argTypes;
					// Both invocation paths are inside this try, so a MissingMethodException from
					// either one goes to the fallback, not to the outer handlers.
					try {
						if (thrID != null) {
							// Passes the type and method name rather than a MethodInfo, so the
							// method is chosen by name and the trimmed arguments on the other side
							// of threadTrueInvoker.
							threadTrueInvoker.invoke(targetType, methodName, null, (object[]) methodArgs, thrID.ThreadID);
						}
						else {
							// InvokeMember chooses the overload from the runtime argument types
							// and includes non-public static methods; if nothing matches, it
							// throws MissingMethodException.
							targetType.InvokeMember(methodName, BindingFlags.Static | BindingFlags.InvokeMethod |
								BindingFlags.Public | BindingFlags.NonPublic, null, null, (object[]) methodArgs);
						}
					}
					// added inner catch since we may need to fall back on
					//  non-generic methods
					catch(MissingMethodException) {
						// The fallback receives the closed generic type and the already trimmed
						// types and arguments, not the original signature.
						invokeGenericStaticMethod(targetType, methodName, types, methodArgs, thrID); 
					}
				}
				else {
					// GetMethod with a type array only finds public methods whose parameter types
					// match exactly; when none does, the result is null, not an exception.
					MethodInfo methodInfo = targetType.GetMethod(methodName, types);
					if (methodInfo != null) {
						if (thrID != null) {
							// Here threadTrueInvoker gets the resolved MethodInfo, so no second
							// lookup by name is needed.
							threadTrueInvoker.invoke(methodInfo, null, (object[]) methodArgs, thrID.ThreadID);
						}
						else {
							// The null target is needed because only static methods are meant
							// here; the arguments must line up with methodInfo's parameters.
							methodInfo.Invoke(null, (object[]) methodArgs);
						}
					}
					else {
						// Reached when no public exact-signature match exists, for example a
						// generic method or a non-public one.
						invokeGenericStaticMethod(targetType, methodName, types, methodArgs, thrID); 
					}
				}
			}
			catch(System.Reflection.TargetInvocationException te) { 
				// The same unwrapping as in construct: the exception thrown by the called method
				// is registered and reported, not the reflection wrapper.
				BELTATRADotNetObjID objID = (BELTATRADotNetObjID) objectRegistry.register(te.InnerException);
				throw new BELTATRAException(te.InnerException.Message, te.InnerException.StackTrace, 
					objID.dotNetObjID, objID.actualClassName);
			}
			catch(Exception ex) { 
				// Registering the exception lets the caller refer to it by objID.dotNetObjID
				// later, like any other registered object.
				BELTATRADotNetObjID objID = (BELTATRADotNetObjID) objectRegistry.register(ex);
				throw new BELTATRAException(ex.Message, ex.StackTrace, 
					objID.dotNetObjID, objID.actualClassName);
			}
		}

		/// <summary>
		/// Same resolution, generic splitting and fallback as voidStaticCall, but the result is
		/// kept in retVal for the int conversion.
		/// </summary>
		public int intStaticCall(string className, string methodName, string[] signature, object args) {
			object retVal = null;
			try {
				ThreadIDWrapper thrID = (ThreadIDWrapper) CallContext.GetData("threadID");
				Type targetType = ArgConverter.getType(className, false);
				if (targetType == null) {
					throw new DotNetClassNotFoundException(className);
				}
				Type[] types = ArgConverter.getTypes(signature, false);
				Array methodArgs = ArgConverter.convertArgs(args, types);
				if (targetType.IsGenericType) {
					int numGenArgs = targetType.GetGenericArguments().Length;
					int numArgTypes = types.Length - numGenArgs;
					Type[] genericArgs = new Type[numGenArgs];
					Array.Copy(methodArgs, genericArgs, numGenArgs);
					Type[] argTypes = new Type[numArgTypes];
					Array.Copy(types, numGenArgs, argTypes, 0, numArgTypes);
					object[] cleanedMethodArgs = new object[numArgTypes];
					Array.Copy(methodArgs, numGenArgs, cleanedMethodArgs , 0, numArgTypes);
					methodArgs = cleanedMethodArgs;
					types = argTypes;

					targetType = targetType.MakeGenericType(genericArgs);
					try {
						if (thrID != null) {
							retVal = threadTrueInvoker.invoke(targetType, methodName, null, (object[]) methodArgs, thrID.ThreadID);
						}
						else {
							retVal = targetType.InvokeMember(methodName, BindingFlags.Static | BindingFlags.InvokeMethod |
								BindingFlags.Public | BindingFlags.NonPublic, null, null, (object[]) methodArgs);
						}
					}
					// added inner catch since we may need to fall back on
					//  non-generic methods
					catch(MissingMethodException) {
						// The fallback's return value is used as the method's result, so generic
						// methods found there also produce an int.
						retVal = invokeGenericStaticMethod(targetType, methodName, types, methodArgs, thrID); 
					}
				}
				else {
					MethodInfo methodInfo = targetType.GetMethod(methodName, types);
					if (methodInfo != null) {
						if (thrID != null) {
							retVal = threadTrueInvoker.invoke(methodInfo, null, (object[]) methodArgs, thrID.ThreadID);
						}
						else {
							retVal = methodInfo.Invoke(null, (object[]) methodArgs);
						}
					}
					else {
						retVal = invokeGenericStaticMethod(targetType, methodName, types, methodArgs, thrID); 
					}
				}
				// Conversion goes through ArgConverter.mapToInt rather than an unboxing cast, so
				// what retVal may hold is decided there; any exception it throws is wrapped by the
				// handler below.
				return ArgConverter.mapToInt(retVal);
			}
			catch(System.Reflection.TargetInvocationException te) { 
				BELTATRADotNetObjID objID = (BELTATRADotNetObjID) objectRegistry.register(te.InnerException);
				throw new BELTATRAException(te.InnerException.Message, te.InnerException.StackTrace, 
					objID.dotNetObjID, objID.actualClassName);
			}
			catch(Exception ex) { 
				// The catch-all also covers conversion failures from mapToInt, so a wrong return
				// type reaches the caller as a BELTATRAException.
				BELTATRADotNetObjID objID = (BELTATRADotNetObjID) objectRegistry.register(ex);
				throw new BELTATRAException(ex.Message, ex.StackTrace, 
					objID.dotNetObjID, objID.actualClassName);
			}
		}
		/// <summary>
		/// Short variant of the static call; only the last conversion step differs from
		/// intStaticCall.
		/// </summary>
		public short shortStaticCall(string className, string methodName, string[] signature, object args) {
			object retVal = null;
			try {
				ThreadIDWrapper thrID = (ThreadIDWrapper) CallContext.GetData("threadID");
				Type targetType = ArgConverter.getType(className, false);
				if (targetType == null) {
					throw new DotNetClassNotFoundException(className);
				}
				Type[] types = ArgConverter.getTypes(signature, false);
				Array methodArgs = ArgConverter.convertArgs(args, types);
				if (targetType.IsGenericType) {
					int numGenArgs = targetType.GetGenericArguments().Length;
					int numArgTypes = types.Length - numGenArgs;
					Type[] genericArgs = new Type[numGenArgs];
					Array.Copy(methodArgs, genericArgs, numGenArgs);
					Type[] argTypes = new Type[numArgTypes];
					Array.Copy(types, numGenArgs, argTypes, 0, numArgTypes);
					object[] cleanedMethodArgs = new object[numArgTypes];
					Array.Copy(methodArgs, numGenArgs, cleanedMethodArgs , 0, numArgTypes);
					methodArgs = cleanedMethodArgs;
					types = argTypes;

					targetType = targetType.MakeGenericType(genericArgs);
					try {
						if (thrID != null) {
							retVal = threadTrueInvoker.invoke(targetType, methodName, null, (object[]) methodArgs, thrID.ThreadID);
						}
						else {
							retVal = targetType.InvokeMember(methodName, BindingFlags.Static | BindingFlags.InvokeMethod |
								BindingFlags.Public | BindingFlags.NonPublic, null, null, (object[]) methodArgs);
						}
					}
					// added inner catch since we may need to fall back on
					//  non-generic methods
					catch(MissingMethodException) {
						retVal = invokeGenericStaticMethod(targetType, methodName, types, methodArgs, thrID); 
					}
				}
				else {
					MethodInfo methodInfo = targetType.GetMethod(methodName, types);
					if (methodInfo != null) {
						if (thrID != null) {
							retVal = threadTrueInvoker.invoke(methodInfo, null, (object[]) methodArgs, thrID.ThreadID);
						}
						else {
							retVal = methodInfo.Invoke(null, (object[]) methodArgs);
						}
					}
					else {
						retVal = invokeGenericStaticMethod(targetType, methodName, types, methodArgs, thrID); 
					}
				}
				// mapToShort decides how retVal becomes a short, including which boxed types it
				// accepts.
				return ArgConverter.mapToShort(retVal);
			}
			catch(System.Reflection.TargetInvocationException te) { 
				BELTATRADotNetObjID objID = (BELTATRADotNetObjID) objectRegistry.register(te.InnerException);
				throw new BELTATRAException(te.InnerException.Message, te.InnerException.StackTrace, 
					objID.dotNetObjID, objID.actualClassName);
			}
			catch(Exception ex) { 
				// Wraps lookup, argument and conversion failures in the same way as the int
				// variant.
				BELTATRADotNetObjID objID = (BELTATRADotNetObjID) objectRegistry.register(ex);
				throw new BELTATRAException(ex.Message, ex.StackTrace, 
					objID.dotNetObjID, objID.actualClassName);
			}
		}
		/// <summary>
		/// Long variant; the result is handed to mapToLong after the same dispatch steps.
		/// </summary>
		public long longStaticCall(string className, string methodName, string[] signature, object args) {
			object retVal = null;
			try {
				ThreadIDWrapper thrID = (ThreadIDWrapper) CallContext.GetData("threadID");
				Type targetType = ArgConverter.getType(className, false);
				if (targetType == null) {
					throw new DotNetClassNotFoundException(className);
				}
				Type[] types = ArgConverter.getTypes(signature, false);
				Array methodArgs = ArgConverter.convertArgs(args, types);
				if (targetType.IsGenericType) {
					int numGenArgs = targetType.GetGenericArguments().Length;
					int numArgTypes = types.Length - numGenArgs;
					Type[] genericArgs = new Type[numGenArgs];
					Array.Copy(methodArgs, genericArgs, numGenArgs);
					Type[] argTypes = new Type[numArgTypes];
					Array.Copy(types, numGenArgs, argTypes, 0, numArgTypes);
					object[] cleanedMethodArgs = new object[numArgTypes];
					Array.Copy(methodArgs, numGenArgs, cleanedMethodArgs , 0, numArgTypes);
					methodArgs = cleanedMethodArgs;
					types = argTypes;

					targetType = targetType.MakeGenericType(genericArgs);
					try {
						if (thrID != null) {
							retVal = threadTrueInvoker.invoke(targetType, methodName, null, (object[]) methodArgs, thrID.ThreadID);
						}
						else {
							retVal = targetType.InvokeMember(methodName, BindingFlags.Static | BindingFlags.InvokeMethod |
								BindingFlags.Public | BindingFlags.NonPublic, null, null, (object[]) methodArgs);
						}
					}
					// added inner catch since we may need to fall back on
					//  non-generic methods
					catch(MissingMethodException) {
						retVal = invokeGenericStaticMethod(targetType, methodName, types, methodArgs, thrID); 
					}
				}
				else {
					MethodInfo methodInfo = targetType.GetMethod(methodName, types);
					if (methodInfo != null) {
						if (thrID != null) {
							retVal = threadTrueInvoker.invoke(methodInfo, null, (object[]) methodArgs, thrID.ThreadID);
						}
						else {
							retVal = methodInfo.Invoke(null, (object[]) methodArgs);
						}
					}
					else {
						retVal = invokeGenericStaticMethod(targetType, methodName, types, methodArgs, thrID); 
					}
				}

				// mapToLong turns the raw reflection result into the 64-bit return value.
				return ArgConverter.mapToLong(retVal);
			}
			catch(System.Reflection.TargetInvocationException te) { 
				BELTATRADotNetObjID objID = (BELTATRADotNetObjID) objectRegistry.register(te.InnerException);
				throw new BELTATRAException(te.InnerException.Message, te.InnerException.StackTrace, 
					objID.dotNetObjID, objID.actualClassName);
			}
			catch(Exception ex) { 
				BELTATRADotNetObjID objID = (BELTATRADotNetObjID) objectRegistry.register(ex);
				throw new BELTATRAException(ex.Message, ex.StackTrace, 
					objID.dotNetObjID, objID.actualClassName);
			}
		}
		/// <summary>
		/// Float variant; after dispatch, the result goes through mapToFloat.
		/// </summary>
		public float floatStaticCall(string className, string methodName, string[] signature, object args) {
			object retVal = null;
			try {
				ThreadIDWrapper thrID = (ThreadIDWrapper) CallContext.GetData("threadID");
				Type targetType = ArgConverter.getType(className, false);
				if (targetType == null) {
					throw new DotNetClassNotFoundException(className);
				}
				Type[] types = ArgConverter.getTypes(signature, false);
				Array methodArgs = ArgConverter.convertArgs(args, types);
				if (targetType.IsGenericType) {
					int numGenArgs = targetType.GetGenericArguments().Length;
					int numArgTypes = types.Length - numGenArgs;
					Type[] genericArgs = new Type[numGenArgs];
					Array.Copy(methodArgs, genericArgs, numGenArgs);
					Type[] argTypes = new Type[numArgTypes];
					Array.Copy(types, numGenArgs, argTypes, 0, numArgTypes);
					object[] cleanedMethodArgs = new object[numArgTypes];
					Array.Copy(methodArgs, numGenArgs, cleanedMethodArgs , 0, numArgTypes);
					methodArgs = cleanedMethodArgs;
					types = argTypes;

					targetType = targetType.MakeGenericType(genericArgs);
					try {
						if (thrID != null) {
							retVal = threadTrueInvoker.invoke(targetType, methodName, null, (object[]) methodArgs, thrID.ThreadID);
						}
						else {
							retVal = targetType.InvokeMember(methodName, BindingFlags.Static | BindingFlags.InvokeMethod |
								BindingFlags.Public | BindingFlags.NonPublic, null, null, (object[]) methodArgs);
						}
					}
					// added inner catch since we may need to fall back on
					//  non-generic methods
					catch(MissingMethodException) {
						retVal = invokeGenericStaticMethod(targetType, methodName, types, methodArgs, thrID); 
					}
				}
				else {
					MethodInfo methodInfo = targetType.GetMethod(methodName, types);
					if (methodInfo != null) {
						if (thrID != null) {
							retVal = threadTrueInvoker.invoke(methodInfo, null, (object[]) methodArgs, thrID.ThreadID);
						}
						else {
							retVal = methodInfo.Invoke(null, (object[]) methodArgs);
						}
					}
					else {
						retVal = invokeGenericStaticMethod(targetType, methodName, types, methodArgs, thrID); 
					}
				}
				// mapToFloat turns retVal into a float; its failures are wrapped by the handlers
				// below.
				return ArgConverter.mapToFloat(retVal);
			}

			catch(System.Reflection.TargetInvocationException te) { 
				BELTATRADotNetObjID objID = (BELTATRADotNetObjID) objectRegistry.register(te.InnerException);
				throw new BELTATRAException(te.InnerException.Message, te.InnerException.StackTrace, 
					objID.dotNetObjID, objID.actualClassName);
			}
			catch(Exception ex) { 
				BELTATRADotNetObjID objID = (BELTATRADotNetObjID) objectRegistry.register(ex);
				throw new BELTATRAException(ex.Message, ex.StackTrace, 
					objID.dotNetObjID, objID.actualClassName);
			}
		}
		/// <summary>
		/// Double variant. Unlike int, short, long and float, the result is unboxed directly
		/// instead of going through an ArgConverter mapping.
		/// </summary>
		public double doubleStaticCall(string className, string methodName, string[] signature, object args) {
			object retVal = null;
			try {
				ThreadIDWrapper thrID = (ThreadIDWrapper) CallContext.GetData("threadID");
				Type targetType = ArgConverter.getType(className, false);
				if (targetType == null) {
					throw new DotNetClassNotFoundException(className);
				}
				Type[] types = ArgConverter.getTypes(signature, false);
				Array methodArgs = ArgConverter.convertArgs(args, types);
				if (targetType.IsGenericType) {
					int numGenArgs = targetType.GetGenericArguments().Length;
					int numArgTypes = types.Length - numGenArgs;
					Type[] genericArgs = new Type[numGenArgs];
					Array.Copy(methodArgs, genericArgs, numGenArgs);
					Type[] argTypes = new Type[numArgTypes];
					Array.Copy(types, numGenArgs, argTypes, 0, numArgTypes);
					object[] cleanedMethodArgs = new object[numArgTypes];
					Array.Copy(methodArgs, numGenArgs, cleanedMethodArgs , 0, numArgTypes);
					methodArgs = cleanedMethodArgs;
					types = argTypes;

					targetType = targetType.MakeGenericType(genericArgs);
					try {
						if (thrID != null) {
							retVal = threadTrueInvoker.invoke(targetType, methodName, null, (object[]) methodArgs, thrID.ThreadID);
						}
						else {
							retVal = targetType.InvokeMember(methodName, BindingFlags.Static | BindingFlags.InvokeMethod |
								BindingFlags.Public | BindingFlags.NonPublic, null, null, (object[]) methodArgs);
						}
					}
					// added inner catch since we may need to fall back on
					//  non-generic methods
					catch(MissingMethodException) {
						retVal = invokeGenericStaticMethod(targetType, methodName, types, methodArgs, thrID); 
					}
				}
				else {
					MethodInfo methodInfo = targetType.GetMethod(methodName, types);
					if (methodInfo != null) {
						if (thrID != null) {
							retVal = threadTrueInvoker.invoke(methodInfo, null, (object[]) methodArgs, thrID.ThreadID);
						}
						else {
							retVal = methodInfo.Invoke(null, (object[]) methodArgs);
						}
					}
					else {
						retVal = invokeGenericStaticMethod(targetType, methodName, types, methodArgs, thrID); 
					}
				}
				// Unboxing needs a boxed double exactly: a method that returns int 5 gives a boxed
				// Int32, the cast throws InvalidCastException, and the caller gets a
				// BELTATRAException. A null result, such as from a void method, throws
				// NullReferenceException here.
				return (double) retVal;
			}
			catch(System.Reflection.TargetInvocationException te) { 
				BELTATRADotNetObjID objID = (BELTATRADotNetObjID) objectRegistry.register(te.InnerException);
				throw new BELTATRAException(te.InnerException.Message, te.InnerException.StackTrace, 
					objID.dotNetObjID, objID.actualClassName);
			}
			catch(Exception ex) { 
				BELTATRADotNetObjID objID = (BELTATRADotNetObjID) objectRegistry.register(ex);
				throw new BELTATRAException(ex.Message, ex.StackTrace, 
					objID.dotNetObjID, objID.actualClassName);
			}
		}
		/// <summary>
		/// Char variant, returned as ushort so the value crosses as an unsigned 16-bit number.
		/// </summary>
		public ushort charStaticCall(string className, string methodName, string[] signature, object args) {
			object retVal = null;
			try {
				ThreadIDWrapper thrID = (ThreadIDWrapper) CallContext.GetData("threadID");
				Type targetType = ArgConverter.getType(className, false);
				if (targetType == null) {
					throw new DotNetClassNotFoundException(className);
				}
				Type[] types = ArgConverter.getTypes(signature, false);
				Array methodArgs = ArgConverter.convertArgs(args, types);
				if (targetType.IsGenericType) {
					int numGenArgs = targetType.GetGenericArguments().Length;
					int numArgTypes = types.Length - numGenArgs;
					Type[] genericArgs = new Type[numGenArgs];
					Array.Copy(methodArgs, genericArgs, numGenArgs);
					Type[] argTypes = new Type[numArgTypes];
					Array.Copy(types, numGenArgs, argTypes, 0, numArgTypes);
					object[] cleanedMethodArgs = new object[numArgTypes];
					Array.Copy(methodArgs, numGenArgs, cleanedMethodArgs , 0, numArgTypes);
					methodArgs = cleanedMethodArgs;
					types = argTypes;

					targetType = targetType.MakeGenericType(genericArgs);
					try {
						if (thrID != null) {
							retVal = threadTrueInvoker.invoke(targetType, methodName, null, (object[]) methodArgs, thrID.ThreadID);
						}
						else {
							retVal = targetType.InvokeMember(methodName, BindingFlags.Static | BindingFlags.InvokeMethod |
								BindingFlags.Public | BindingFlags.NonPublic, null, null, (object[]) methodArgs);
						}
					}
					// added inner catch since we may need to fall back on
					//  non-generic methods
					catch(MissingMethodException) {
						retVal = invokeGenericStaticMethod(targetType, methodName, types, methodArgs, thrID); 
					}
				}
				else {
					MethodInfo methodInfo = targetType.GetMethod(methodName, types);
					if (methodInfo != null) {
						if (thrID != null) {
							retVal = threadTrueInvoker.invoke(methodInfo, null, (object[]) methodArgs, thrID.ThreadID);
						}
						else {
							retVal = methodInfo.Invoke(null, (object[]) methodArgs);
						}
					}
					else {
						retVal = invokeGenericStaticMethod(targetType, methodName, types, methodArgs, thrID); 
					}
				}
				// retVal must be a boxed char; it is unboxed, then widened to ushort, so a
				// returned 'A' arrives as 65.
				return (char) retVal;
			}
			catch(System.Reflection.TargetInvocationException te) { 
				BELTATRADotNetObjID objID = (BELTATRADotNetObjID) objectRegistry.register(te.InnerException);
				throw new BELTATRAException(te.InnerException.Message, te.InnerException.StackTrace, 
					objID.dotNetObjID, objID.actualClassName);
			}
			catch(Exception ex) { 
				BELTATRADotNetObjID objID = (BELTATRADotNetObjID) objectRegistry.register(ex);
				throw new BELTATRAException(ex.Message, ex.StackTrace, 
					objID.dotNetObjID, objID.actualClassName);
			}
		}
		/// <summary>
		/// Byte variant returning sbyte, the signed 8-bit range -128 to 127.
		/// </summary>
		public sbyte byteStaticCall(string className, string methodName, string[] signature, object args) {
			object retVal = null;
			try {
				ThreadIDWrapper thrID = (ThreadIDWrapper) CallContext.GetData("threadID");
				Type targetType = ArgConverter.getType(className, false);
				if (targetType == null) {
					throw new DotNetClassNotFoundException(className);
				}
				Type[] types = ArgConverter.getTypes(signature, false);
				Array methodArgs = ArgConverter.convertArgs(args, types);
				if (targetType.IsGenericType) {
					int numGenArgs = targetType.GetGenericArguments().Length;
					int numArgTypes = types.Length - numGenArgs;
					Type[] genericArgs = new Type[numGenArgs];
					Array.Copy(methodArgs, genericArgs, numGenArgs);
					Type[] argTypes = new Type[numArgTypes];
					Array.Copy(types, numGenArgs, argTypes, 0, numArgTypes);
					object[] cleanedMethodArgs = new object[numArgTypes];
					Array.Copy(methodArgs, numGenArgs, cleanedMethodArgs , 0, numArgTypes);
					methodArgs = cleanedMethodArgs;
					types = argTypes;

					targetType = targetType.MakeGenericType(genericArgs);
					try {
						if (thrID != null) {
							retVal = threadTrueInvoker.invoke(targetType, methodName, null, (object[]) methodArgs, thrID.ThreadID);
						}
						else {
							retVal = targetType.InvokeMember(methodName, BindingFlags.Static | BindingFlags.InvokeMethod |
								BindingFlags.Public | BindingFlags.NonPublic, null, null, (object[]) methodArgs);
						}
					}
					// added inner catch since we may need to fall back on
					//  non-generic methods
					catch(MissingMethodException) {
						retVal = invokeGenericStaticMethod(targetType, methodName, types, methodArgs, thrID); 
					}
				}
				else {
					MethodInfo methodInfo = targetType.GetMethod(methodName, types);
					if (methodInfo != null) {
						if (thrID != null) {
							retVal = threadTrueInvoker.invoke(methodInfo, null, (object[]) methodArgs, thrID.ThreadID);
						}
						else {
							retVal = methodInfo.Invoke(null, (object[]) methodArgs);
						}
					}
					else {
						retVal = invokeGenericStaticMethod(targetType, methodName, types, methodArgs, thrID); 
					}
				}
				// Only a boxed sbyte unboxes here; a method that returns a byte throws
				// InvalidCastException, which is wrapped below.
				return (sbyte) retVal;
			}
			catch(System.Reflection.TargetInvocationException te) { 
				BELTATRADotNetObjID objID = (BELTATRADotNetObjID) objectRegistry.register(te.InnerException);
				throw new BELTATRAException(te.InnerException.Message, te.InnerException.StackTrace, 
					objID.dotNetObjID, objID.actualClassName);
			}
			catch(Exception ex) { 
				BELTATRADotNetObjID objID = (BELTATRADotNetObjID) objectRegistry.register(ex);
				throw new BELTATRAException(ex.Message, ex.StackTrace, 
					objID.dotNetObjID, objID.actualClassName);
			}
		}
		/// <summary>
		/// Boolean variant; the result must be a boxed bool.
		/// </summary>
		public bool booleanStaticCall(string className, string methodName, string[] signature, object args) {
			object retVal = null;
			try {
				ThreadIDWrapper thrID = (ThreadIDWrapper) CallContext.GetData("threadID");
				Type targetType = ArgConverter.getType(className, false);
				if (targetType == null) {
					throw new DotNetClassNotFoundException(className);
				}
				Type[] types = ArgConverter.getTypes(signature, false);
				Array methodArgs = ArgConverter.convertArgs(args, types);
				if (targetType.IsGenericType) {
					int numGenArgs = targetType.GetGenericArguments().Length;
					int numArgTypes = types.Length - numGenArgs;
					Type[] genericArgs = new Type[numGenArgs];
					Array.Copy(methodArgs, genericArgs, numGenArgs);
					Type[] argTypes = new Type[numArgTypes];
					Array.Copy(types, numGenArgs, argTypes, 0, numArgTypes);
					object[] cleanedMethodArgs = new object[numArgTypes];
					Array.Copy(methodArgs, numGenArgs, cleanedMethodArgs , 0, numArgTypes);
					methodArgs = cleanedMethodArgs;
					types = argTypes;

					targetType = targetType.MakeGenericType(genericArgs);
					try {
						if (thrID != null) {
							retVal = threadTrueInvoker.invoke(targetType, methodName, null, (object[]) methodArgs, thrID.ThreadID);
						}
						else {
							retVal = targetType.InvokeMember(methodName, BindingFlags.Static | BindingFlags.InvokeMethod |
								BindingFlags.Public | BindingFlags.NonPublic, null, null, (object[]) methodArgs);
						}
					}
					// added inner catch since we may need to fall back on
					//  non-generic methods
					catch(MissingMethodException) {
						retVal = invokeGenericStaticMethod(targetType, methodName, types, methodArgs, thrID); 
					}
				}
				else {
					MethodInfo methodInfo = targetType.GetMethod(methodName, types);
					if (methodInfo != null) {
						if (thrID != null) {
							retVal = threadTrueInvoker.invoke(methodInfo, null, (object[]) methodArgs, thrID.ThreadID);
						}
						else {
							retVal = methodInfo.Invoke(null, (object[]) methodArgs);
						}
					}
					else {
						retVal = invokeGenericStaticMethod(targetType, methodName, types, methodArgs, thrID); 
					}
				}
				// A direct unbox: a boxed bool gives its value, while null or any other boxed type
				// throws, and the exception is registered and rethrown by the handlers below.
				return (bool) retVal;
			}
			catch(System.Reflection.TargetInvocationException te) { 
				BELTATRADotNetObjID objID = (BELTATRADotNetObjID) objectRegistry.register(te.InnerException);
				throw new BELTATRAException(te.InnerException.Message, te.InnerException.StackTrace, 
					objID.dotNetObjID, objID.actualClassName);
			}
			catch(Exception ex) { 
				// As in every entry point here, the exception is stored in the registry, and its
				// ID and class name go back inside the BELTATRAException.
				BELTATRADotNetObjID objID = (BELTATRADotNetObjID) objectRegistry.register(ex);
				throw new BELTATRAException(ex.Message, ex.StackTrace, 
					objID.dotNetObjID, objID.actualClassName);
			}
		}
	}
}
