using System;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.Remoting.Messaging;

namespace com.renrador.obrabex
{
	/// <summary> This is the primary entry point for all DotNet object calls.
	/// This class implements the core of the RenraDorPro dot net runtime library.
	/// </summary>
	public partial class BELTATRADotNetDispatcher : MarshalByRefObject, IJNBDotNetDispatcher
	{
		/// <summary>Do a static method call on a dot net class</summary>
		/// <param name="className">the class name of the object on which to make the call</param>
		/// <param name="methodName">the name of the method to invoke</param>
		/// <param name="signature">the types of the args</param>
		/// <param name="args">the array of method parameters</param>
		/// <returns>BELTATRADotNetObjID denoting the object registration</returns>
		/// <exception cref="BELTATRAException">BELTATRAException is thrown if there is an
		/// exceptional condition in the dotnet runtime determined by the runtime library</exception>
		/// <exception cref="Exception">Exception is thrown if the dotnet object code
		/// being called throws an exception itself</exception>
		public Object objectStaticCall(String className, String methodName, String[] signature, Object args)
		{
			// These defaults mean "run on the calling thread". They change only if a
			// ThreadIDWrapper is found in the call context.
			bool toThread = false;
			byte[] threadID = null;

			try
			{

				// The call context slot "threadID" is read once per call. When a ThreadIDWrapper
				// is present, the invocation is handed to threadTrueInvoker with that id instead
				// of running on the current thread. When it is absent, the call runs inline.
				ThreadIDWrapper tidw = (ThreadIDWrapper)CallContext.GetData("threadID");
				if (tidw != null)
				{
					toThread = true;
					threadID = tidw.ThreadID;
				}
				// A null return means the class name could not be resolved. It is turned into
				// DotNetClassNotFoundException, which the general catch below registers and wraps
				// in a BELTATRAException.
				Type type = ArgConverter.getType(className, false);
				if (type == null)
				{
					throw new DotNetClassNotFoundException(className);
				}
				
				// The types are resolved before the args are converted because convertArgs uses
				// them to decide how each incoming value becomes a .NET value. Both arrays stay
				// index-aligned from here on.
				Type[] types = ArgConverter.getTypes(signature, false);
				Array converted = ArgConverter.convertArgs(args, types);
				Object result = null;

				// For a generic class, the signature and args carry the generic type arguments
				// first, followed by the method's own parameters. For example, a class with 2 type
				// parameters called with a 5-entry signature gives 2 type arguments and 3 method
				// args. The signature must hold at least as many entries as the class has generic
				// parameters.
				if (type.IsGenericType) //the type of the object whose method we are calling is a generic type
				{
					int numGenericArgs = type.GetGenericArguments().Length; //get the number of generic type args
					int numMethodArgs = types.Length - numGenericArgs; //subtract to get the number of args to the method
					Type[] genericTypes = new Type[numGenericArgs]; //the first numGenericArgs are the generic type args
					// The converted values in the leading slots must be Type instances. Array.Copy
					// into a Type[] throws if any of them is not, and that exception is then
					// reported through the general catch.
					Array.Copy(converted, genericTypes, numGenericArgs);
					Type[] classMethodArgTypes = new Type[numMethodArgs]; //the last numMethodArgs are the types of the args to the method
					Array.Copy(types, numGenericArgs, classMethodArgTypes, 0, numMethodArgs);
					Object[] classMethodArgs = new Object[numMethodArgs]; //last numMethodArgs are the actual args to the method
					Array.Copy(converted, numGenericArgs, classMethodArgs, 0, numMethodArgs);

					// Both arrays are narrowed to the method's own parameters. The fallback lookup
					// then sees only what the method receives.
					converted = classMethodArgs;
					types = classMethodArgTypes;
					// The type is closed over the supplied type arguments before lookup. This only
					// works when getType returned a generic definition whose arity matches
					// numGenericArgs.
					type = type.MakeGenericType(genericTypes);

					try
					{
						if (toThread)
						{
							result = threadTrueInvoker.invoke(type, methodName, null, (Object[])converted, threadID);
						}
						else
						{
							// InvokeMember lets the default binder choose an overload from the
							// runtime argument values, including non-public statics. It throws
							// MissingMethodException when nothing fits, and that exception sends
							// control to the per-method search below.
							result = type.InvokeMember(methodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, null, (Object[])converted);
						}
					}
					catch (MissingMethodException) //if we can't find it, loop over the methods to find one that matches
					{
						// The arrays passed here are the narrowed ones, so the search matches
						// against method parameters only, never against the class type arguments.
						result = invokeGenericStaticMethod(type, methodName, types, converted, tidw);
					}
				}
				else
				{
					//first look for the appropriate method and then invoke
					MethodInfo method = type.GetMethod(methodName, types);
					// GetMethod(name, Type[]) considers public methods only and needs an exact
					// parameter type match. A null result therefore covers non-public statics,
					// generic methods and near-miss signatures alike, and all of them are retried
					// by invokeGenericStaticMethod.
					if (method != null)
					{
						if (toThread)
						{
							// The MethodInfo is already resolved here, so the target thread only
							// performs the invoke. The static target is passed as null.
							result = threadTrueInvoker.invoke(method, null, (Object[])converted, threadID);
						}
						else 
						{
							result = method.Invoke(null, (Object[])converted);
						}
					}
					else
					{
						//we may have a match if the method takes generic type parameters
						result = invokeGenericStaticMethod(type, methodName, types, converted, tidw);
					}
				}
				// Every result goes through the registry, including null from a void method. The
				// Java side always receives a registration object, never a raw .NET reference.
				return objectRegistry.register(result);
			}
			catch (TargetInvocationException tie)
			{
				// Reflection wraps exceptions thrown by the called code in
				// TargetInvocationException. The inner exception is registered instead, so the
				// Java side gets a handle, message and stack trace of the real failure rather than
				// the wrapper. This catch must stay ahead of the general one.
				BELTATRADotNetObjID treg = (BELTATRADotNetObjID)objectRegistry.register(tie.InnerException);
				throw new BELTATRAException(tie.InnerException.Message, tie.InnerException.StackTrace, treg.dotNetObjID, treg.actualClassName);
			}
			catch (Exception e)
			{
				// Failures inside the dispatcher are registered the same way, so every error
				// crosses back to Java as a BELTATRAException carrying an object id. That includes
				// unknown classes, failed conversions, a failed MakeGenericType and a missing
				// method.
				BELTATRADotNetObjID reg = (BELTATRADotNetObjID)objectRegistry.register(e);
				throw new BELTATRAException(e.Message, e.StackTrace, reg.dotNetObjID, reg.actualClassName);
			}
		}

		/// <summary>Do a static method call on a dot net class with one or more parameters by reference</summary>
		/// <param name="className">the class name of the object on which to make the call</param>
		/// <param name="methodName">the name of the method to invoke</param>
		/// <param name="signature">the types of the args</param>
		/// <param name="args">the array of method parameters</param>
		/// <returns>BELTATRADotNetMultiResult holding the result and the ref/out values</returns>
		/// <exception cref="BELTATRAException">BELTATRAException is thrown if there is an
		/// exceptional condition in the dotnet runtime determined by the runtime library</exception>
		/// <exception cref="Exception">Exception is thrown if the dotnet object code
		/// being called throws an exception itself</exception>
		public Object refOutStaticCall(String className, String methodName, String[] signature, Object args)
		{
			bool toThread = false;
			byte[] threadID = null;
			try
			{
				// The thread routing rule here is the same as in objectStaticCall.
				ThreadIDWrapper tidw = (ThreadIDWrapper)CallContext.GetData("threadID");
				if (tidw != null)
				{
					toThread = true;
					threadID = tidw.ThreadID;
				}
				Type type = ArgConverter.getType(className, false);
				if (type == null)
				{
					throw new DotNetClassNotFoundException(className);
				}
				Type[] types = ArgConverter.getTypes(signature, false);
				// The converted array is the same array later passed to Invoke. Reflection writes
				// ref and out values back into its slots after the call, and gatherRefOutValues
				// reads them from there. Passing a copy to the invoke would lose those values.
				Array converted = ArgConverter.convertArgs(args, types);
				Object result = null;

				if (type.IsGenericType) //the type of the object whose method we are calling is a generic type
				{
					int numGenericArgs = type.GetGenericArguments().Length; //get the number of generic type args
					int numMethodArgs = types.Length - numGenericArgs; //subtract to get the number of args to the method
					Type[] genericTypes = new Type[numGenericArgs]; //the first numGenericArgs are the generic type args
					Array.Copy(converted, genericTypes, numGenericArgs);
					Type[] classMethodArgTypes = new Type[numMethodArgs]; //the last numMethodArgs are the types of the args to the method
					Array.Copy(types, numGenericArgs, classMethodArgTypes, 0, numMethodArgs);
					Object[] classMethodArgs = new Object[numMethodArgs]; //last numMethodArgs are the actual args to the method
					Array.Copy(converted, numGenericArgs, classMethodArgs, 0, numMethodArgs);

					// After this, converted is the array that is actually invoked. Ref/out values
					// are therefore collected from the method-argument slots only, with indexes
					// starting at 0 after the type arguments are removed.
					converted = classMethodArgs;
					types = classMethodArgTypes;
					type = type.MakeGenericType(genericTypes);

					try
					{
						if (toThread)
						{
							result = threadTrueInvoker.invoke(type, methodName, null, (Object[])converted, threadID);
						}
						else
						{
							result = type.InvokeMember(methodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, null, (Object[])converted);
						}
					}
					catch (MissingMethodException) //if we can't find it, loop over the methods to find one that matches
					{
						result = invokeGenericStaticMethod(type, methodName, types, converted, tidw);
					}
				}
				else
				{
					//first look for the appropriate method and then invoke
					MethodInfo method = type.GetMethod(methodName, types);
					if (method != null)
					{
						if (toThread)
						{
							result = threadTrueInvoker.invoke(method, null, (Object[])converted, threadID);
						}
						else
						{ 
							result = method.Invoke(null, (Object[])converted);
						}
					}
					else
					{
						//we may have a match if the method takes generic type parameters
						result = invokeGenericStaticMethod(type, methodName, types, converted, tidw);
					}
				}
				// The return value is registered first and stored under the "result" key. The
				// ref/out values are added to the same BELTATRADotNetMultiResult afterwards.
				Object resultReg = objectRegistry.register(result);
				BELTATRADotNetMultiResult results = new BELTATRADotNetMultiResult();

				//fill in the result in the results object	  
				results["result"] = resultReg;

				// The types and converted arrays must still be index-aligned here. The types array
				// identifies which positions are by-reference.
				gatherRefOutValues(results, types, converted);

				return results;
			}
			catch (TargetInvocationException tie)
			{
				BELTATRADotNetObjID treg = (BELTATRADotNetObjID)objectRegistry.register(tie.InnerException);
				throw new BELTATRAException(tie.InnerException.Message, tie.InnerException.StackTrace, treg.dotNetObjID, treg.actualClassName);
			}
			catch (Exception e)
			{
				BELTATRADotNetObjID reg = (BELTATRADotNetObjID)objectRegistry.register(e);
				throw new BELTATRAException(e.Message, e.StackTrace, reg.dotNetObjID, reg.actualClassName);
			}
		}

		/// <summary>Do a virtual call that doesn't return a result</summary>
		/// <param name="objID">the unique id of the object to call</param>
		/// <param name="methodName">the name of the method to invoke</param>
		/// <param name="signature">the types of the args</param>
		/// <param name="args">the array of method parameters</param>
		/// <exception cref="BELTATRAException">BELTATRAException is thrown if there is an
		/// exceptional condition in the dotnet runtime determined by the runtime library</exception>
		/// <exception cref="Exception">Exception is thrown if the dotnet object code
		/// being called throws an exception itself</exception>
		public void voidVirtualCall(Int64 objID, String methodName, String[] signature, Object args)
		{
			try
			{
				ThreadIDWrapper tidw = (ThreadIDWrapper)CallContext.GetData("threadID");
				// Instance calls start from an object that was registered earlier. The call fails
				// through the general catch if objID is not found in the registry or yields null.
				Object instance = objectRegistry.lookup(objID);
				// GetType returns the runtime, already closed type. Instance calls therefore never
				// call MakeGenericType, and the signature is not split into type arguments and
				// method args as it is for static calls.
				Type type = instance.GetType();
				Type[] types = ArgConverter.getTypes(signature, false);
				Array converted = ArgConverter.convertArgs(args, types);

				if (type.IsGenericType) //the type of the object whose method we are calling is a generic type
				{
					try
					{
						if (tidw != null)
						{
							threadTrueInvoker.invoke(type, methodName, instance, (Object[])converted, tidw.ThreadID);
						}
						else
						{
							// InvokeMember runs a void method here and any return value is
							// discarded. Non-public instance methods are included in the search.
							type.InvokeMember(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, instance, (Object[])converted);
						}
					}
					catch (MissingMethodException) //if we can't find it, loop over the methods to find one that matches
					{
						// This path is reached only when the binder found no matching member. The
						// per-method search then gets the full, unsplit types and args.
						invokeGenericInstanceMethod(type, instance, methodName, types, converted, tidw);
					}
				}
				else
				{
					// Unlike the static lookup, this lookup includes non-public instance methods.
					// An exact parameter type match is still required, or the generic-method
					// fallback runs.
					MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, types, null);
					if (method != null)
					{
						if (tidw != null)
						{
							threadTrueInvoker.invoke(method, instance, (Object[])converted, tidw.ThreadID);
						}
						else
						{
							method.Invoke(instance, (Object[])converted);
						}
					}
					else
					{
						//we may have a match if the method takes generic type parameters
						invokeGenericInstanceMethod(type, instance, methodName, types, converted, tidw);
					}
				}
			}
			catch (TargetInvocationException tie)
			{
				BELTATRADotNetObjID treg = (BELTATRADotNetObjID)objectRegistry.register(tie.InnerException);
				throw new BELTATRAException(tie.InnerException.Message, tie.InnerException.StackTrace, treg.dotNetObjID, treg.actualClassName);
			}
			catch (Exception e)
			{
				BELTATRADotNetObjID reg = (BELTATRADotNetObjID)objectRegistry.register(e);
				throw new BELTATRAException(e.Message, e.StackTrace, reg.dotNetObjID, reg.actualClassName);
			}
		}

		/// <summary>Do a virtual method call that returns an int</summary>
		/// <param name="objID">the unique id of the object to call</param>
		/// <param name="methodName">the name of the method to invoke</param>
		/// <param name="signature">the types of the args</param>
		/// <param name="args">the array of method parameters</param>
		/// <returns>the int returned by the method</returns>
		/// <exception cref="BELTATRAException">BELTATRAException is thrown if there is an
		/// exceptional condition in the dotnet runtime determined by the runtime library</exception>
		/// <exception cref="Exception">Exception is thrown if the dotnet object code
		/// being called throws an exception itself</exception>
		public int intVirtualCall(Int64 objID, String methodName, String[] signature, Object args)
		{
			try
			{
				// The thread routing rule here is the same as in objectStaticCall. Only the
				// handling of the return value differs between the typed virtual call methods.
				ThreadIDWrapper tidw = (ThreadIDWrapper)CallContext.GetData("threadID");
				Object instance = objectRegistry.lookup(objID);
				Type type = instance.GetType();
				Type[] types = ArgConverter.getTypes(signature, false);
				Array converted = ArgConverter.convertArgs(args, types);
				Object result = null;

				if (type.IsGenericType) //the type of the object whose method we are calling is a generic type
				{
					try
					{
						if (tidw != null)
						{
							result = threadTrueInvoker.invoke(type, methodName, instance, (Object[])converted, tidw.ThreadID);
						}
						else
						{
							result = type.InvokeMember(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, instance, (Object[])converted);
						}
					}
					catch (MissingMethodException) //if we can't find it, loop over the methods to find one that matches
					{
						result = invokeGenericInstanceMethod(type, instance, methodName, types, converted, tidw);
					}
				}
				else
				{
					MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, types, null);
					if (method != null)
					{
						if (tidw != null)
						{
							result = threadTrueInvoker.invoke(method, instance, (Object[])converted, tidw.ThreadID);
						}
						else
						{
							result = method.Invoke(instance, (Object[])converted);
						}
					}
					else
					{
						//we may have a match if the method takes generic type parameters
						result = invokeGenericInstanceMethod(type, instance, methodName, types, converted, tidw);
					}
				}
				// The raw result is handed to mapToInt rather than unboxed directly, so the
				// conversion rules for non-int results belong to ArgConverter.
				return ArgConverter.mapToInt(result);
			}
			catch (TargetInvocationException tie)
			{
				BELTATRADotNetObjID treg = (BELTATRADotNetObjID)objectRegistry.register(tie.InnerException);
				throw new BELTATRAException(tie.InnerException.Message, tie.InnerException.StackTrace, treg.dotNetObjID, treg.actualClassName);
			}
			catch (Exception e)
			{
				BELTATRADotNetObjID reg = (BELTATRADotNetObjID)objectRegistry.register(e);
				throw new BELTATRAException(e.Message, e.StackTrace, reg.dotNetObjID, reg.actualClassName);
			}
			
		}

		/// <summary>Do a virtual method call that returns a short</summary>
		/// <param name="objID">the unique id of the object to call</param>
		/// <param name="methodName">the name of the method to invoke</param>
		/// <param name="signature">the types of the args</param>
		/// <param name="args">the array of method parameters</param>
		/// <returns>the short returned by the method</returns>
		/// <exception cref="BELTATRAException">BELTATRAException is thrown if there is an
		/// exceptional condition in the dotnet runtime determined by the runtime library</exception>
		/// <exception cref="Exception">Exception is thrown if the dotnet object code
		/// being called throws an exception itself</exception>
		public short shortVirtualCall(Int64 objID, String methodName, String[] signature, Object args)
		{
			try
			{
				ThreadIDWrapper tidw = (ThreadIDWrapper)CallContext.GetData("threadID");
				Object instance = objectRegistry.lookup(objID);
				Type type = instance.GetType();
				Type[] types = ArgConverter.getTypes(signature, false);
				Array converted = ArgConverter.convertArgs(args, types);
				Object result = null;

				if (type.IsGenericType) //the type of the object whose method we are calling is a generic type
				{
					try
					{
						if (tidw != null)
						{
							result = threadTrueInvoker.invoke(type, methodName, instance, (Object[])converted, tidw.ThreadID);
						}
						else
						{
							result = type.InvokeMember(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, instance, (Object[])converted);
						}
					}
					catch (MissingMethodException) //if we can't find it, loop over the methods to find one that matches
					{
						result = invokeGenericInstanceMethod(type, instance, methodName, types, converted, tidw);
					}
				}
				else
				{
					MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, types, null);
					if (method != null)
					{
						if (tidw != null)
						{
							result = threadTrueInvoker.invoke(method, instance, (Object[])converted, tidw.ThreadID);
						}
						else
						{
							result = method.Invoke(instance, (Object[])converted);
						}
					}
					else
					{
						//we may have a match if the method takes generic type parameters
						result = invokeGenericInstanceMethod(type, instance, methodName, types, converted, tidw);
					}
				}
				// The result is converted through mapToShort instead of a direct unbox.
				return ArgConverter.mapToShort(result);
			}
			catch (TargetInvocationException tie)
			{
				BELTATRADotNetObjID treg = (BELTATRADotNetObjID)objectRegistry.register(tie.InnerException);
				throw new BELTATRAException(tie.InnerException.Message, tie.InnerException.StackTrace, treg.dotNetObjID, treg.actualClassName);
			}
			catch (Exception e)
			{
				BELTATRADotNetObjID reg = (BELTATRADotNetObjID)objectRegistry.register(e);
				throw new BELTATRAException(e.Message, e.StackTrace, reg.dotNetObjID, reg.actualClassName);
			}
			
		}

		/// <summary>Do a virtual method call that returns a long</summary>
		/// <param name="objID">the unique id of the object to call</param>
		/// <param name="methodName">the name of the method to invoke</param>
		/// <param name="signature">the types of the args</param>
		/// <param name="args">the array of method parameters</param>
		/// <returns>the long returned by the method</returns>
		/// <exception cref="BELTATRAException">BELTATRAException is thrown if there is an
		/// exceptional condition in the dotnet runtime determined by the runtime library</exception>
		/// <exception cref="Exception">Exception is thrown if the dotnet object code
		/// being called throws an exception itself</exception>
		public Int64 longVirtualCall(Int64 objID, String methodName, String[] signature, Object args)
		{
			try
			{
				ThreadIDWrapper tidw = (ThreadIDWrapper)CallContext.GetData("threadID");
				Object instance = objectRegistry.lookup(objID);
				Type type = instance.GetType();
				Type[] types = ArgConverter.getTypes(signature, false);
				Array converted = ArgConverter.convertArgs(args, types);
				Object result = null;

				if (type.IsGenericType) //the type of the object whose method we are calling is a generic type
				{
					try
					{
						if (tidw != null)
						{
							result = threadTrueInvoker.invoke(type, methodName, instance, (Object[])converted, tidw.ThreadID);
						}
						else
						{
							result = type.InvokeMember(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, instance, (Object[])converted);
						}
					}
					catch (MissingMethodException) //if we can't find it, loop over the methods to find one that matches
					{
						result = invokeGenericInstanceMethod(type, instance, methodName, types, converted, tidw);
					}
				}
				else
				{
					MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, types, null);
					if (method != null)
					{
						if (tidw != null)
						{
							result = threadTrueInvoker.invoke(method, instance, (Object[])converted, tidw.ThreadID);
						}
						else
						{
							result = method.Invoke(instance, (Object[])converted);
						}
					}
					else
					{
						//we may have a match if the method takes generic type parameters
						result = invokeGenericInstanceMethod(type, instance, methodName, types, converted, tidw);
					}
				}
				// The result is converted through mapToLong instead of a direct unbox.
				return ArgConverter.mapToLong(result);
			}
			catch (TargetInvocationException tie)
			{
				BELTATRADotNetObjID treg = (BELTATRADotNetObjID)objectRegistry.register(tie.InnerException);
				throw new BELTATRAException(tie.InnerException.Message, tie.InnerException.StackTrace, treg.dotNetObjID, treg.actualClassName);
			}
			catch (Exception e)
			{
				BELTATRADotNetObjID reg = (BELTATRADotNetObjID)objectRegistry.register(e);
				throw new BELTATRAException(e.Message, e.StackTrace, reg.dotNetObjID, reg.actualClassName);
			}
		}

		/// <summary>Do a virtual method call that returns a float</summary>
		/// <param name="objID">the unique id of the object to call</param>
		/// <param name="methodName">the name of the method to invoke</param>
		/// <param name="signature">the types of the args</param>
		/// <param name="args">the array of method parameters</param>
		/// <returns>the float returned by the method</returns>
		/// <exception cref="BELTATRAException">BELTATRAException is thrown if there is an
		/// exceptional condition in the dotnet runtime determined by the runtime library</exception>
		/// <exception cref="Exception">Exception is thrown if the dotnet object code
		/// being called throws an exception itself</exception>
		public float floatVirtualCall(Int64 objID, String methodName, String[] signature, Object args)
		{
			try
			{
				ThreadIDWrapper tidw = (ThreadIDWrapper)CallContext.GetData("threadID");
				Object instance = objectRegistry.lookup(objID);
				Type type = instance.GetType();
				Type[] types = ArgConverter.getTypes(signature, false);
				Array converted = ArgConverter.convertArgs(args, types);
				Object result = null;

				if (type.IsGenericType) //the type of the object whose method we are calling is a generic type
				{
					try
					{
						if (tidw != null)
						{
							result = threadTrueInvoker.invoke(type, methodName, instance, (Object[])converted, tidw.ThreadID);
						}
						else
						{
							result = type.InvokeMember(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, instance, (Object[])converted);
						}
					}
					catch (MissingMethodException) //if we can't find it, loop over the methods to find one that matches
					{
						result = invokeGenericInstanceMethod(type, instance, methodName, types, converted, tidw);
					}
				}
				else
				{
					MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, types, null);
					if (method != null)
					{
						if (tidw != null)
						{
							result = threadTrueInvoker.invoke(method, instance, (Object[])converted, tidw.ThreadID);
						}
						else
						{
							result = method.Invoke(instance, (Object[])converted);
						}
					}
					else
					{
						//we may have a match if the method takes generic type parameters
						result = invokeGenericInstanceMethod(type, instance, methodName, types, converted, tidw);
					}
				}
				// The result is converted through mapToFloat instead of a direct unbox.
				return ArgConverter.mapToFloat(result);
			}
			catch (TargetInvocationException tie)
			{
				BELTATRADotNetObjID treg = (BELTATRADotNetObjID)objectRegistry.register(tie.InnerException);
				throw new BELTATRAException(tie.InnerException.Message, tie.InnerException.StackTrace, treg.dotNetObjID, treg.actualClassName);
			}
			catch (Exception e)
			{
				BELTATRADotNetObjID reg = (BELTATRADotNetObjID)objectRegistry.register(e);
				throw new BELTATRAException(e.Message, e.StackTrace, reg.dotNetObjID, reg.actualClassName);
			}
		}

		/// <summary>Do a virtual method call that returns a double</summary>
		/// <param name="objID">the unique id of the object to call</param>
		/// <param name="methodName">the name of the method to invoke</param>
		/// <param name="signature">the types of the args</param>
		/// <param name="args">the array of method parameters</param>
		/// <returns>the double returned by the method</returns>
		/// <exception cref="BELTATRAException">BELTATRAException is thrown if there is an
		/// exceptional condition in the dotnet runtime determined by the runtime library</exception>
		/// <exception cref="Exception">Exception is thrown if the dotnet object code
		/// being called throws an exception itself</exception>
		public Double doubleVirtualCall(Int64 objID, String methodName, String[] signature, Object args)
		{
			try
			{
				ThreadIDWrapper tidw = (ThreadIDWrapper)CallContext.GetData("threadID");
				Object instance = objectRegistry.lookup(objID);
				Type type = instance.GetType();
				Type[] types = ArgConverter.getTypes(signature, false);
				Array converted = ArgConverter.convertArgs(args, types);
				Object result = null;

				if (type.IsGenericType) //the type of the object whose method we are calling is a generic type
				{
					try
					{
						if (tidw != null)
						{
							result = threadTrueInvoker.invoke(type, methodName, instance, (Object[])converted, tidw.ThreadID);
						}
						else
						{
							result = type.InvokeMember(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, instance, (Object[])converted);
						}
					}
					catch (MissingMethodException) //if we can't find it, loop over the methods to find one that matches
					{
						result = invokeGenericInstanceMethod(type, instance, methodName, types, converted, tidw);
					}
				}
				else
				{
					MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, types, null);
					if (method != null)
					{
						if (tidw != null)
						{
							result = threadTrueInvoker.invoke(method, instance, (Object[])converted, tidw.ThreadID);
						}
						else
						{
							result = method.Invoke(instance, (Object[])converted);
						}
					}
					else
					{
						//we may have a match if the method takes generic type parameters
						result = invokeGenericInstanceMethod(type, instance, methodName, types, converted, tidw);
					}
				}
				// This is an unboxing cast, so the boxed value must be exactly a Double. A boxed
				// float or int throws InvalidCastException, and a null result throws
				// NullReferenceException. Either way the error is reported as a BELTATRAException.
				return (Double)result;
			}
			catch (TargetInvocationException tie)
			{
				BELTATRADotNetObjID treg = (BELTATRADotNetObjID)objectRegistry.register(tie.InnerException);
				throw new BELTATRAException(tie.InnerException.Message, tie.InnerException.StackTrace, treg.dotNetObjID, treg.actualClassName);
			}
			catch (Exception e)
			{
				BELTATRADotNetObjID reg = (BELTATRADotNetObjID)objectRegistry.register(e);
				throw new BELTATRAException(e.Message, e.StackTrace, reg.dotNetObjID, reg.actualClassName);
			}
		}

		/// <summary>Do a virtual method call that returns a char, passed back as a ushort</summary>
		/// <param name="objID">the unique id of the object to call</param>
		/// <param name="methodName">the name of the method to invoke</param>
		/// <param name="signature">the types of the args</param>
		/// <param name="args">the array of method parameters</param>
		/// <returns>the character returned by the method</returns>
		/// <exception cref="BELTATRAException">BELTATRAException is thrown if there is an
		/// exceptional condition in the dotnet runtime determined by the runtime library</exception>
		/// <exception cref="Exception">Exception is thrown if the dotnet object code
		/// being called throws an exception itself</exception>
		public ushort charVirtualCall(Int64 objID, String methodName, String[] signature, Object args)
		{
			try
			{
				ThreadIDWrapper tidw = (ThreadIDWrapper)CallContext.GetData("threadID");
				Object instance = objectRegistry.lookup(objID);
				Type type = instance.GetType();
				Type[] types = ArgConverter.getTypes(signature, false);
				Array converted = ArgConverter.convertArgs(args, types);
				Object result = null;

				if (type.IsGenericType) //the type of the object whose method we are calling is a generic type
				{
					try
					{
						if (tidw != null)
						{
							result = threadTrueInvoker.invoke(type, methodName, instance, (Object[])converted, tidw.ThreadID);
						}
						else
						{
							result = type.InvokeMember(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, instance, (Object[])converted);
						}
					}
					catch (MissingMethodException) //if we can't find it, loop over the methods to find one that matches
					{
						result = invokeGenericInstanceMethod(type, instance, methodName, types, converted, tidw);
					}
				}
				else
				{
					MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, types, null);
					if (method != null)
					{
						if (tidw != null)
						{
							result = threadTrueInvoker.invoke(method, instance, (Object[])converted, tidw.ThreadID);
						}
						else
						{
							result = method.Invoke(instance, (Object[])converted);
						}
					}
					else
					{
						//we may have a match if the method takes generic type parameters
						result = invokeGenericInstanceMethod(type, instance, methodName, types, converted, tidw);
					}
				}
				// The result is unboxed as char first and then widened to ushort, which keeps the
				// UTF-16 code unit. For example, 'A' becomes 65. The boxed value must be a char.
				return (ushort)(char)result;
			}
			catch (TargetInvocationException tie)
			{
				BELTATRADotNetObjID treg = (BELTATRADotNetObjID)objectRegistry.register(tie.InnerException);
				throw new BELTATRAException(tie.InnerException.Message, tie.InnerException.StackTrace, treg.dotNetObjID, treg.actualClassName);
			}
			catch (Exception e)
			{
				BELTATRADotNetObjID reg = (BELTATRADotNetObjID)objectRegistry.register(e);
				throw new BELTATRAException(e.Message, e.StackTrace, reg.dotNetObjID, reg.actualClassName);
			}
		}

		/// <summary>Do a virtual method call that returns a byte</summary>
		/// <param name="objID">the unique id of the object to call</param>
		/// <param name="methodName">the name of the method to invoke</param>
		/// <param name="signature">the types of the args</param>
		/// <param name="args">the array of method parameters</param>
		/// <returns>the byte returned by the method</returns>
		/// <exception cref="BELTATRAException">BELTATRAException is thrown if there is an
		/// exceptional condition in the dotnet runtime determined by the runtime library</exception>
		/// <exception cref="Exception">Exception is thrown if the dotnet object code
		/// being called throws an exception itself</exception>
		public SByte byteVirtualCall(Int64 objID, String methodName, String[] signature, Object args)
		{
			try
			{
				ThreadIDWrapper tidw = (ThreadIDWrapper)CallContext.GetData("threadID");
				Object instance = objectRegistry.lookup(objID);
				Type type = instance.GetType();
				Type[] types = ArgConverter.getTypes(signature, false);
				Array converted = ArgConverter.convertArgs(args, types);
				Object result = null;

				if (type.IsGenericType) //the type of the object whose method we are calling is a generic type
				{
					try
					{
						if (tidw != null)
						{
							result = threadTrueInvoker.invoke(type, methodName, instance, (Object[])converted, tidw.ThreadID);
						}
						else
						{
							result = type.InvokeMember(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, instance, (Object[])converted);
						}
					}
					catch (MissingMethodException) //if we can't find it, loop over the methods to find one that matches
					{
						result = invokeGenericInstanceMethod(type, instance, methodName, types, converted, tidw);
					}
				}
				else
				{
					MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, types, null);
					if (method != null)
					{
						if (tidw != null)
						{
							result = threadTrueInvoker.invoke(method, instance, (Object[])converted, tidw.ThreadID);
						}
						else
						{
							result = method.Invoke(instance, (Object[])converted);
						}
					}
					else
					{
						//we may have a match if the method takes generic type parameters
						result = invokeGenericInstanceMethod(type, instance, methodName, types, converted, tidw);
					}
				}
				// Unboxing requires a boxed sbyte. A boxed byte or any other type throws and is
				// reported as a BELTATRAException.
				return (sbyte)result;
			}
			catch (TargetInvocationException tie)
			{
				BELTATRADotNetObjID treg = (BELTATRADotNetObjID)objectRegistry.register(tie.InnerException);
				throw new BELTATRAException(tie.InnerException.Message, tie.InnerException.StackTrace, treg.dotNetObjID, treg.actualClassName);
			}
			catch (Exception e)
			{
				BELTATRADotNetObjID reg = (BELTATRADotNetObjID)objectRegistry.register(e);
				throw new BELTATRAException(e.Message, e.StackTrace, reg.dotNetObjID, reg.actualClassName);
			}
		}

		/// <summary>Do a virtual method call that returns a boolean</summary>
		/// <param name="objID">the unique id of the object to call</param>
		/// <param name="methodName">the name of the method to invoke</param>
		/// <param name="signature">the types of the args</param>
		/// <param name="args">the array of method parameters</param>
		/// <returns>the boolean returned by the method</returns>
		/// <exception cref="BELTATRAException">BELTATRAException is thrown if there is an
		/// exceptional condition in the dotnet runtime determined by the runtime library</exception>
		/// <exception cref="Exception">Exception is thrown if the dotnet object code
		/// being called throws an exception itself</exception>
		public bool booleanVirtualCall(Int64 objID, String methodName, String[] signature, Object args)
		{
			try
			{
				ThreadIDWrapper tidw = (ThreadIDWrapper)CallContext.GetData("threadID");
				Object instance = objectRegistry.lookup(objID);
				Type type = instance.GetType();
				Type[] types = ArgConverter.getTypes(signature, false);
				Array converted = ArgConverter.convertArgs(args, types);
				Object result = null;

				if (type.IsGenericType) //the type of the object whose method we are calling is a generic type
				{
					try
					{
						if (tidw != null)
						{
							result = threadTrueInvoker.invoke(type, methodName, instance, (Object[])converted, tidw.ThreadID);
						}
						else
						{
							result = type.InvokeMember(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, instance, (Object[])converted);
						}
					}
					catch (MissingMethodException) //if we can't find it, loop over the methods to find one that matches
					{
						result = invokeGenericInstanceMethod(type, instance, methodName, types, converted, tidw);
					}
				}
				else
				{
					MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, types, null);
					if (method != null)
					{
						if (tidw != null)
						{
							result = threadTrueInvoker.invoke(method, instance, (Object[])converted, tidw.ThreadID);
						}
						else
						{
							result = method.Invoke(instance, (Object[])converted);
						}
					}
					else
					{
						//we may have a match if the method takes generic type parameters
						result = invokeGenericInstanceMethod(type, instance, methodName, types, converted, tidw);
					}
				}
				// Unboxing requires a boxed bool. A null result, for example from a void method,
				// throws and is reported as a BELTATRAException.
				return (bool)result;
			}
			catch (TargetInvocationException tie)
			{
				BELTATRADotNetObjID treg = (BELTATRADotNetObjID)objectRegistry.register(tie.InnerException);
				throw new BELTATRAException(tie.InnerException.Message, tie.InnerException.StackTrace, treg.dotNetObjID, treg.actualClassName);
			}
			catch (Exception e)
			{
				BELTATRADotNetObjID reg = (BELTATRADotNetObjID)objectRegistry.register(e);
				throw new BELTATRAException(e.Message, e.StackTrace, reg.dotNetObjID, reg.actualClassName);
			}
		}

		/// <summary>Do a virtual method call that returns an object</summary>
		/// <param name="objID">the unique id of the object to call</param>
		/// <param name="methodName">the name of the method to invoke</param>
		/// <param name="signature">the types of the args</param>
		/// <param name="args">the array of method parameters</param>
		/// <returns>the BELTATRADotNetObjID of the object returned by the method</returns>
		/// <exception cref="BELTATRAException">BELTATRAException is thrown if there is an
		/// exceptional condition in the dotnet runtime determined by the runtime library</exception>
		/// <exception cref="Exception">Exception is thrown if the dotnet object code
		/// being called throws an exception itself</exception>
		public Object objectVirtualCall(Int64 objID, String methodName, String[] signature, Object args)
		{
			try
			{
				ThreadIDWrapper tidw = (ThreadIDWrapper)CallContext.GetData("threadID");
				Object instance = objectRegistry.lookup(objID);
				Type type = instance.GetType();
				Type[] types = ArgConverter.getTypes(signature, false);
				Array converted = ArgConverter.convertArgs(args, types);
				Object result = null;

				if (type.IsGenericType) //the type of the object whose method we are calling is a generic type
				{
					try
					{
						if (tidw != null)
						{
							result = threadTrueInvoker.invoke(type, methodName, instance, (Object[])converted, tidw.ThreadID);
						}
						else
						{
							result = type.InvokeMember(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, instance, (Object[])converted);
						}
					}
					catch (MissingMethodException) //if we can't find it, loop over the methods to find one that matches
					{
						result = invokeGenericInstanceMethod(type, instance, methodName, types, converted, tidw);
					}
				}
				else
				{
					MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, types, null);
					if (method != null)
					{
						if (tidw != null)
						{
							result = threadTrueInvoker.invoke(method, instance, (Object[])converted, tidw.ThreadID);
						}
						else
						{
							result = method.Invoke(instance, (Object[])converted);
						}
					}
					else
					{
						//we may have a match if the method takes generic type parameters
						result = invokeGenericInstanceMethod(type, instance, methodName, types, converted, tidw);
					}
				}

				// As with the static object call, every result is registered, null included. The
				// caller receives the registration object rather than the .NET instance itself.
				Object reg = objectRegistry.register(result);
				return reg;
			}
			catch (TargetInvocationException tie)
			{
				// The inner exception of the TargetInvocationException is registered so the Java
				// side sees the callee's own exception.
				BELTATRADotNetObjID treg = (BELTATRADotNetObjID)objectRegistry.register(tie.InnerException);
				throw new BELTATRAException(tie.InnerException.Message, tie.InnerException.StackTrace, treg.dotNetObjID, treg.actualClassName);
			}
			catch (Exception e)
			{
				// Lookup, conversion and unboxing failures all arrive here and leave as a
				// BELTATRAException with a registered id.
				BELTATRADotNetObjID reg = (BELTATRADotNetObjID)objectRegistry.register(e);
				throw new BELTATRAException(e.Message, e.StackTrace, reg.dotNetObjID, reg.actualClassName);
			}
		}
	}
}
