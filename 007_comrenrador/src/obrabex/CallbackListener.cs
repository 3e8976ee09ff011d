#pragma warning disable 1591
#pragma warning disable 1587
using System;
using System.Net;
using System.IO; // for IOException
using System.Threading;
using System.Reflection;
using com.renrador.solmeno;
namespace com.renrador.obrabex
{
	/// <summary>
    /// This class is part of the CallBack system.  It is a simple helper class for handling callbacks.
    /// <para/>
	/// Instances of this class will trigger a CallbackDispatcher and listen for callbacks 
	/// and notification events that are directed to a particular default .NET assembly.
    /// </summary> 
	/// <remarks>
	/// The Java side thread should invoke a method in the .NET object, and expect the
	/// .NET side thread (invoking through this class) to return some value to the Java
	/// side.  The callbackListener object is an object that is constructed with a callback
	/// ID and calls methods on a .NET object at the request of the Java side.  
    /// </remarks>
    public class CallbackListener : ICallbackListener
    {
		/// <summary>
		/// Callback terminate flag
		/// </summary> 
        bool terminate = false; 
        /// <summary>
        /// The callback terminate mutator.  Sets the terminate flag to something,
		/// terminating the callback mechanism.
		/// </summary> 
		public bool Terminate
		{
			// The flag is checked only at the top of each loop pass, so a thread blocked in
			// waitForCallback does not see it until the next callback arrives.
			set{ terminate = value; }
		}


		/// <summary>
		/// Callback Id setup.
		/// </summary> 
		long callbackID;

		/// <summary>
		/// Object that callbacks are queued toward.
		/// </summary> 
		object callbackObject;

		/// <summary>
        /// Constructor.
		/// </summary> 
		/// <param name="callbackID">A callback ID number.</param>
		/// <param name="callbackObject">The callback object that the callbackID will be related to.</param>
		public CallbackListener(long callbackID, object callbackObject)
		{
			this.callbackID = callbackID;
			this.callbackObject = callbackObject;
		}

		/// <remarks>
		/// This method listens for any callbacks that are setup to go to this 
		/// thread.  When it gets one, it will parse it and call any methods that
		/// are necessary in the remote OS, and return any return types.
		/// </remarks>
	    public void listenerThread()
	    {
	        CallbackDispatcher d = null;
	        
	        try {
		        d = new CallbackDispatcher(callbackID);
	
		        while (true) {
		            // Listen for callbacks from remote module.   Note, need to wait for 
		            // connection, since callback could be sent before the calling session is free
		            // to receive them.
					
					// Check whether the terminate flag has been set to true.  If it has, then terminate the callback thread.
					if (terminate)
					{
						// Removes the dispatcher from the Java waiting list before leaving, so no
						// further callbacks are sent to it.
						d.killCallback();
						break;
					}

		            CallbackInfo cbObj = d.waitForCallback();
		            
		            // condition should only occur if callback system is shut down.
		            if (cbObj != null) {
		                // copy the dispatcher to deal with connection that the callback
		                // came over.
		                cbObj.beltatraDispatcher = d.beltatraDispatcher;
	
		                object returnValue = null;
						Type returnType;
		                ObjectWrapper excep;
						
	                    try
	                    {
		                        returnValue = invoke(cbObj);
	                    }
		                catch (TargetInvocationException e) 
		                {
							try 
							{
								// Only an exception that is itself an ObjectWrapper can be sent
								// back to Java; any other type fails this cast and ends the
								// listener with InvalidCallbackException.
								excep = (ObjectWrapper)(object)e.InnerException;
								d.endCallbackException(cbObj.resultContext, excep);
								// The exception has already been sent back, so this skips the
								// return value handling below.
								continue;
							} 
							catch (InvalidCastException)
							{
								throw new InvalidCallbackException(Messages.getMessage("CALLBACKLISTENER_1") + " " + e.InnerException.GetType().FullName + ". " + Messages.getMessage("CALLBACKLISTENER_2"), e.InnerException);
							}
		                }
		                
		                if (returnValue != null)
		                {
			                returnType = returnValue.GetType();
			                ObjectWrapper retVal = returnValue as ObjectWrapper;
                            // A returned proxy, or an array of proxies, is rebound to this
                            // connection before it is sent back.
                            if (retVal != null)
                                retVal.beltatraDispatcher = d.beltatraDispatcher;
							// support .NET arrays as return values.  May contain proxy objects that need to be adjusted
			                else if (returnType.IsArray)
			                {
				                adjustJavaSideArray((Array)returnValue, cbObj);
			                }
			                
			                // The runtime type picks the endCallback overload, so its Java
			                // descriptor matches the value; byte, ushort and other types not
			                // listed fall through to the Object overload.
			                if (returnType == typeof(int)) {
		                        d.endCallback(cbObj.resultContext, (int)returnValue);
			                }
			                else if (returnType == typeof(short)) {
		                        d.endCallback(cbObj.resultContext, (short)returnValue);
			                }
			                else if (returnType == typeof(long)) {
		                        d.endCallback(cbObj.resultContext, (long)returnValue);
			                }
			                else if (returnType == typeof(float)) {
		                        d.endCallback(cbObj.resultContext, (float)returnValue);
			                }
			                else if (returnType == typeof(double)) {
		                        d.endCallback(cbObj.resultContext, (double)returnValue);
			                }
			                else if (returnType == typeof(char)) {
		                        d.endCallback(cbObj.resultContext, (char)returnValue);
			                }
			                else if (returnType == typeof(sbyte)) {
		                        d.endCallback(cbObj.resultContext, (sbyte)returnValue);
			                }
			                else if (returnType == typeof(bool)) {
		                        d.endCallback(cbObj.resultContext, (bool)returnValue);
			                }
			                else if (returnType == typeof(string)) {
		                        d.endCallback(cbObj.resultContext, (string)returnValue);
			                }
			                else {
								d.endCallback(cbObj.resultContext, returnValue);
			                }
		                }
		                //end callback with null return
		                else {
			                // A null result, including one from a void method, goes through the
			                // Object overload.
			                d.endCallback(cbObj.resultContext, returnValue);
		                }
						
						// clear callback object, so subsequent wait does not cause
						// old cb objects to be overwritten
		                cbObj = null;
                	}
                }
			}
			catch (IOException) {
				// occurs when socket reset externally.  Release the dispatcher if the Java side
				// still answers, and stop.
				try { if (d != null) d.killCallback(); } catch (Exception) {}
	        }
	        catch (WebException) {
				// occurs when socket reset externally.  Release the dispatcher if the Java side
				// still answers, and stop.
				try { if (d != null) d.killCallback(); } catch (Exception) {}
	        }
	        catch (ThreadAbortException) {
				d.killCallback();
				// ResetAbort cancels the abort, so the thread returns normally once the dispatcher
				// is released.
				Thread.ResetAbort();
	        }
	        catch (ThreadInterruptedException) {
				d.killCallback();
	        }
			catch (Exception e)
			{
				if (d != null) d.killCallback();
				if (e is InvalidCallbackException) {
					// InvalidCallbackException is rethrown without the diagnostic output that
					// other exceptions get.
					throw e;
				} else {
					System.Console.Error.WriteLine(Messages.getMessage("CALLBACKLISTENER_3"));
					System.Console.Error.WriteLine(Messages.getMessage("CALLBACKLISTENER_4"));
					System.Console.Error.WriteLine(Messages.getMessage("CALLBACKLISTENER_5") + " " + e.GetType().FullName);
					System.Console.Error.WriteLine(Messages.getMessage("CALLBACKLISTENER_6") + " " + e.Message);
					System.Console.Error.WriteLine(Messages.getMessage("CALLBACKLISTENER_7") + " " + e.StackTrace);
                    // "throw e" resets the stack trace, which is why the trace is printed first.
                    throw e;
                }				
			} 
		}

		/// <param name="signature">Expected method signature.</param> 
		/// <param name="args">Actual method signature.</param> 
		/// <returns>
		/// true if compatible, false otherwise.
		/// </returns>
		/// <remarks>
		/// Converts .NET string to java.lang.String (since that's what the .NET object will
		/// be expecting if the callback is really coming from Java), etc.
		/// Determine if the expected signature and the actual signature of the callback are 
		/// compatible.  If not, attempt to make them compatible.
		/// </remarks>
		private static bool isCompatible(Type[] signature, object[] args)
		{
			// This check is made after the arguments have been unwrapped. Null arguments always
			// pass, since null can be assigned to any reference parameter.
			for (int i = 0; i < signature.Length; i++) {
				Type param = signature[i];
				Type argType = null;

				if (args[i] != null) {
					// Convert java.js.JavaString to .NET string, when appropriate.
					if ((param != ObjectHelper.JavaObjectType) && (args[i] is JavaWrapper)) {
						object obj = ((JavaWrapper)args[i]).WrappedObject;
						argType = obj.GetType();
					} else {
						argType = args[i].GetType();
					}
					
					
					if (!param.IsAssignableFrom(argType)) {
					    return false;
					}
				}
			}
				
			return true;
		}

		/// <param name="signature">Expected method signature.</param> 
		/// <param name="args">Actual method signature.</param> 
		/// <returns>
		/// arguments, now compatible with the string.
		/// </returns>
		/// <remarks>
		/// Converts .NET string[] to java.lang.JavaString[] (if that's what is sent in), etc.
		/// This method will try to make the arguments match with the expected method signature
		/// for the .NET object at the request of the Java side.
		/// </remarks>
		private static object[] makeCompatible(Type[] signature, object[] args) {
			// Arrays are converted by the runtime type name of the argument, so only these exact
			// wrapper type names are rebuilt; args is changed in place and also returned.
			for (int index = 0; index < signature.Length; index++) {
				Type paramType = signature[index];
				if (paramType.IsArray && paramType.GetElementType().IsInterface) {
					object arg = args[index];
					if (arg != null && "java.lang.Object[]".Equals(arg.GetType().FullName)) {
						int length = ((Array)arg).GetLength(0);
						// Array.CreateInstance gives an array of the interface element type, so
						// the method receives the exact array type that it declares.
						object[] objectArray = (object[])Array.CreateInstance(paramType.GetElementType(), length);
						for (int i = 0; i < length; i++) {
							objectArray[i] = ((Array)arg).GetValue(i);
						}
						args[index] = objectArray;
					}
				} else if (paramType == typeof(string[])) {
					object arg = args[index];
					if (arg != null && "java.lang.JavaString[]".Equals(arg.GetType().FullName)){
						int length = ((Array)arg).GetLength(0);
						object[] objectArray = (object[])Array.CreateInstance(paramType.GetElementType(), length);
						for (int i = 0; i < length; i++) {
							JavaWrapper retVal = (JavaWrapper)((Array)arg).GetValue(i);
							objectArray[i] = (string)retVal.WrappedObject;
						}
						args[index] = objectArray;
					}
				} else if (paramType == typeof(string)) {
					object arg = args[index];
					if (arg != null && "java.lang.JavaString".Equals(arg.GetType().FullName)) {
						JavaWrapper retVal = (JavaWrapper)arg;
						args[index] = (string)retVal.WrappedObject;
					}
				} else if (paramType.IsEnum) {
					object arg = args[index];
					if (arg != null && "java.lang.JavaEnum".Equals(arg.GetType().FullName)) {
						JavaWrapper enumWrapper = (JavaWrapper)arg;
						args[index] = (Enum)enumWrapper.WrappedObject;
					}
				} else if (paramType.IsArray) {
					object arg = args[index];
					if (arg != null && "java.lang.JavaArray".Equals(arg.GetType().FullName)) {
						JavaWrapper arrayWrapper = (JavaWrapper)arg;
						args[index] = (Array)arrayWrapper.WrappedObject;
					}
				}
			}
			return args;
		}

		/// <returns>
		/// return value of call
		/// </returns>
		/// <remarks>
		/// In arguments, converts .NET string to java.lang.String
		/// In return value, converts java.lang.String to .NET string.
		/// Withdraws a remote method call from the CallBackInfo and invokes it
		/// to the target .NET object.
		/// </remarks>
		private object invoke (CallbackInfo callbackInfo)
		{
		    
            // determine method name
            string methodName = callbackInfo.methodName;
            string[] javaSignature = callbackInfo.signature;
            object[] args = callbackInfo.args;
            // The Java signature chooses the overload. Both lookups below need an exact parameter
            // match.
            Type[] signature = convertSignature(javaSignature);
            
			Type callbackType = callbackObject.GetType();

			// Remember that getMethod looks at public methods only
			MethodInfo method = callbackType.GetMethod(methodName, signature);
			
			// so now search for nonpublic methods, ignoring case
			if (method == null)
				method = callbackType.GetMethod(methodName, 
					BindingFlags.Instance | BindingFlags.Public |
					BindingFlags.NonPublic | BindingFlags.IgnoreCase, null, signature, null);
				
            // convert the arguments and return value back to wrapped primitives
            args = unwrapPrimitives(args, signature);
            
            // wrap args that are Strings, arrays or enums when the parameter is the base object type
            wrapStringsAndArrays(args, signature);
            
            // now ensure that the args match these signatures by calling
            // makeCompatible
            if (isCompatible(signature, args) == false) {
                args = makeCompatible(signature, args);
            }
            
			// if the Java side executes a callback on a JFC component, we must adjust the
			// delegates on the .NET side
			adjustJavaSide(args, callbackInfo);
			
			// An exception thrown by the target reaches listenerThread as a
			// TargetInvocationException.
			object returnValue = method.Invoke(callbackObject, args);
			
			// unwrap return value if appropriate
			Type retType = method.ReturnType;
            // A method declared to return the Java base object type gets its wrapper removed
            // before the value goes back.
            returnValue = unwrapStringsAndArrays(returnValue, retType);
			
			return returnValue;
		}
				
		/// <summary>
		/// Rebinds every proxy argument, at any array depth, to the callback's connection so that
		/// calls made on it during the callback use that connection.
		/// </summary>
		private static void adjustJavaSide(object[] args, CallbackInfo c)
		{
			// if the Java side executes a callback on a JFC component, we must adjust the
			// delegates on the .NET side
			foreach(object o in args) 
			{
				ObjectWrapper w = o as ObjectWrapper;
				if (w != null) 
				{
					w.beltatraDispatcher = c.beltatraDispatcher;
				}
				else if (o != null && o is Array)
				{
					adjustJavaSideArray((Array)o, c);
				}
			}
		}
		
		private static void adjustJavaSideArray(Array o, CallbackInfo c)
		{
			// if the Java side executes a callback on a JFC component, we must adjust the
			// delegates on the .NET side
			int length = o.Length;
			for (int i=0; i<length; i++) {
				object obj = o.GetValue(i);
				ObjectWrapper w = obj as ObjectWrapper;
				if (w != null) {
					w.beltatraDispatcher = c.beltatraDispatcher;
				} else if (obj != null && obj is Array) {
					adjustJavaSideArray((Array)obj, c);
				}
			}
		}

        // Need to convert the args to JavaWrappers, if necessary
        private static void wrapStringsAndArrays(object[] args, Type[] dotNetSignature) 
        {
            // Arguments are matched to the signature by position, so there must be at least as
            // many signature entries as arguments.
            for (int i=0; i<args.Length; i++) 
            {
                Type paramType = dotNetSignature[i];
                
                // primitives and the like already unwrapped.
                if (paramType.FullName == ObjectHelper.BaseObjectName) 
                {
                    if ((args[i] != null) && (args[i].GetType() == typeof(string)))
                    {
						args[i] = JavaWrapperFactory.newJavaString((string)args[i]);
                    } 
                    else if ((args[i] != null) && args[i].GetType().IsArray) 
                    {
                        args[i] = JavaWrapperFactory.newJavaArray((Array)args[i]);
                    } 
					else if ((args[i] != null) && args[i].GetType().IsEnum) 
					{
						args[i] = JavaWrapperFactory.newJavaEnum((Enum)args[i]);
					}
                }
            }
        }
        
        // Need to unwrap return types
        private object unwrapStringsAndArrays(object returnValue, Type returnType) 
        {
            if ((returnType.FullName == ObjectHelper.BaseObjectName) && 
                (returnValue is JavaWrapper))
            {
                return ((JavaWrapper)returnValue).WrappedObject;
            }
            return returnValue;
        }
		
		private object[] unwrapPrimitives(object[] arguments, Type[] signature) 
		{
			// A null argument list is treated as a call with no arguments.
			if (arguments == null) 
			{
				return new object[0];
			}
			// The result has one entry per argument, but the loop goes by signature length; a
			// longer signature than argument list throws IndexOutOfRangeException.
			object[] unwrappedArgs = new object[arguments.Length];
			for (int i=0; i<signature.Length; i++) 
			{
                unwrappedArgs[i] = unwrapOneArgument(arguments[i], signature[i]);
			}
			return unwrappedArgs;
		}
		
		private object unwrapOneArgument(object argument, Type argType) 
		{
			object retValue = null;
			
			// unwrap argument if this is a primitive wrapper
			// Note: there's no need to upwrap enum or array wrappers here
			if (argument == null) {
				return null;
			}
			if (argument is JavaWrapper) {
				return ((JavaWrapper)argument).WrappedObject;
			}
			if (argType.IsPrimitiveNotPtr()) 
			{
				string dotNetPrimName = argType.FullName;
				Type primType = null;
				MethodInfo method = null;

				switch (dotNetPrimName) 
				{
					case "System.Int16":
						// The boxed Java type is chosen by the compatibility mode; each case calls
						// the matching xxxValue method through reflection to get the .NET
						// primitive.
						if (ObjectHelper.IsJSharpCompatible)
							primType = ObjectHelper.getType("jnbjava.lang.Short");
						else
							primType = ObjectHelper.getType("java.lang.Short");
						method = primType.GetMethod("shortValue", Type.EmptyTypes);
                        retValue = method.Invoke(argument, new object[] {});
						break;
					case "System.Int32":
						if (ObjectHelper.IsJSharpCompatible)
							primType = ObjectHelper.getType("jnbjava.lang.Integer");
						else
							primType = ObjectHelper.getType("java.lang.Integer");
						method = primType.GetMethod("intValue", Type.EmptyTypes);
                        retValue = method.Invoke(argument, new object[] {});
						break;
					case "System.Int64":
						if (ObjectHelper.IsJSharpCompatible)
							primType = ObjectHelper.getType("jnbjava.lang.Long");
						else
							primType = ObjectHelper.getType("java.lang.Long");
						method = primType.GetMethod("longValue", Type.EmptyTypes);
                        retValue = method.Invoke(argument, new object[] {});
						break;
					case "System.Single":
						if (ObjectHelper.IsJSharpCompatible)
							primType = ObjectHelper.getType("jnbjava.lang.Float");
						else
							primType = ObjectHelper.getType("java.lang.Float");
						method = primType.GetMethod("floatValue", Type.EmptyTypes);
                        retValue = method.Invoke(argument, new object[] {});
						break;
					case "System.Double":
						if (ObjectHelper.IsJSharpCompatible)
							primType = ObjectHelper.getType("jnbjava.lang.Double");
						else
							primType = ObjectHelper.getType("java.lang.Double");
						method = primType.GetMethod("doubleValue", Type.EmptyTypes);
                        retValue = method.Invoke(argument, new object[] {});
						break;
					case "System.SByte":
						if (ObjectHelper.IsJSharpCompatible)
							primType = ObjectHelper.getType("jnbjava.lang.Byte");
						else
							primType = ObjectHelper.getType("java.lang.Byte");
						method = primType.GetMethod("byteValue", Type.EmptyTypes);
                        retValue = method.Invoke(argument, new object[] {});
						break;
					case "System.Char":
						if (ObjectHelper.IsJSharpCompatible)
							primType = ObjectHelper.getType("jnbjava.lang.Character");
						else
							primType = ObjectHelper.getType("java.lang.Character");
						method = primType.GetMethod("charValue", Type.EmptyTypes);
                        retValue = method.Invoke(argument, new object[] {});
						break;
					case "System.Boolean":
						if (ObjectHelper.IsJSharpCompatible)
							primType = ObjectHelper.getType("jnbjava.lang.Boolean");
						else
							primType = ObjectHelper.getType("java.lang.Boolean");
						method = primType.GetMethod("booleanValue", Type.EmptyTypes);
						retValue = method.Invoke(argument, new object[] {});
						break;
				}
			} 
			else 
			{
				// simply set the return type to the original argument for non-primitives
				retValue = argument;
			}
			
			return retValue;
		}
		
		private Type[] convertSignature(string[] javaSignature) {
			int size = javaSignature.Length;
			Type[] result = new Type[size];
			for (int i=0; i<size; i++) {
				result[i] = ObjectHelper.getType(convertOneSignature(javaSignature[i]));
			}
			return result;
		}
		
		private string convertOneSignature(string javaSignature) {
			switch (javaSignature) {
				case "I":
				case "int":
				return "System.Int32";
				case "J":
				case "long":
				return "System.Int64";
				case "S":
				case "short":
				return "System.Int16";
				case "F":
				case "float":
				return "System.Single";
				case "D":
				case "double":
				return "System.Double";
				case "B":
				case "byte":
				return "System.SByte";
				case "C":
				case "char":
				return "System.Char";
				case "Z":
				case "boolean":
				return "System.Boolean";
				default:
				// A leading '[' adds one array level; for example "[[I" becomes System.Int32[][].
				if (javaSignature[0] == '[') {
					// array or object
					return convertOneSignature(NestedClassConverter.dotNetFullName(javaSignature.Substring(1), false)) + "[]";
				}
				break;
			}
			
			// it's a String or Object...
			if (String.Equals(javaSignature, "Ljava.lang.String;")) {
				return "System.String";
			} else if (String.Equals(javaSignature, "java.lang.String")) {
				return "System.String";
			} else if (javaSignature[0] == 'L' && javaSignature[javaSignature.Length-1] == ';') {
			    return NestedClassConverter.dotNetFullName(javaSignature.Substring(1, javaSignature.Length-2), false);
			}
			
			// ... or an array
			return NestedClassConverter.dotNetFullName(javaSignature, false);
		}		

    }
}
#pragma warning restore 1591
#pragma warning restore 1587
