/*
 * Runs a loop that receives callbacks for one callback ID from a CallbackDispatcher and invokes
 * the named method on a local callback object through reflection. listenerThread owns the
 * dispatcher: it waits for each CallbackInfo, copies the dispatcher's beltatraDispatcher onto it
 * and passes it to invoke, then releases the dispatcher through killCallback when Terminate is set
 * or when the loop ends on an I/O, web, abort or interrupt exception. invoke turns the callback's
 * JVM-style type descriptors into .NET types and resolves the method. It then adapts the arguments
 * in a fixed order: unwrap wrappers and boxed primitives, wrap strings, arrays and enums for
 * base-object parameters, convert arrays only when types still mismatch, and finally stamp
 * beltatraDispatcher on every ObjectWrapper before the call.
 */
using System;
using System.Reflection;
using System.Threading;
using System.IO;
using System.Net;
using MethodInfo = System.Reflection.MethodInfo;
using com.renrador.solmeno;

namespace com.renrador.obrabex
{
	/** 
	 * <p>Consumes asynchronous callbacks from the client.</p>
	 **/
	public class AsyncCallbackListener : ICallbackListener
	{
        /// <summary>
        /// Selects which callback channel the CallbackDispatcher created in listenerThread serves.
        /// </summary>
        private long callbackID;
        /// <summary>
        /// Target instance; its runtime type is searched for the method named in each callback, and
        /// every invocation runs on it.
        /// </summary>
        private object callbackObject;
        /// <summary>
        /// Read at the top of each loop pass, so a value set through Terminate takes effect only
        /// after the current waitForCallback returns.
        /// </summary>
        private bool terminate = false;
        /// <summary>
        /// Filled with the return type of the first method that invoke resolves, and not changed by
        /// later calls.
        /// </summary>
        private Type resultType = null;
        
        /// <summary>
        /// Write-only switch; listenerThread sees it at its next loop pass, kills the callback and
        /// returns.
        /// </summary>
        public bool Terminate
        {
            set {
                terminate = value;
            }
        }
        
		/// <summary>
		/// Only stores the ID and target; no dispatcher exists until listenerThread runs.
		/// </summary>
		public AsyncCallbackListener(long callbackID, object callbackObject)
		{
			this.callbackID = callbackID;
			this.callbackObject = callbackObject;
		}
		
		/// <summary>
		/// Thread body that loops until terminated or until one of the caught exceptions ends it;
		/// invocation errors are caught inside the loop so one bad callback does not stop later
		/// ones.
		/// </summary>
		public void listenerThread()
		{
            CallbackDispatcher dispatcher = null;
			try {
                dispatcher = new CallbackDispatcher(callbackID);
                while (true) {
                    if (terminate) {
                        dispatcher.killCallback();
                        return;
                    }
                    // A null result is skipped, and the loop goes back to check terminate and wait
                    // again.
                    CallbackInfo callbackInfo = dispatcher.waitForCallback();
                    if (callbackInfo != null) {
                        // Copying the dispatcher's beltatraDispatcher onto the callback lets
                        // adjustJavaSide later hand it to every ObjectWrapper argument.
                        callbackInfo.beltatraDispatcher = dispatcher.beltatraDispatcher;
                        try {
                            // The value invoke returns is discarded here.
                            invoke(callbackInfo);
                        }
                        catch (Exception) {
                            // this should never happen. we have a try block to make sure
                            // this thread doesn't die on any invocation.
                            // swallow the error for now.
                        }
                    }
                }
			}
            catch (System.IO.IOException) {
                // Release the dispatcher if the Java side still answers.
                try { if (dispatcher != null) dispatcher.killCallback(); } catch (Exception) {}
                return;
            }
            catch (System.Net.WebException) {
                // Release the dispatcher if the Java side still answers.
                try { if (dispatcher != null) dispatcher.killCallback(); } catch (Exception) {}
                return;
            }
            catch (ThreadAbortException) {
                dispatcher.killCallback();
                // ResetAbort cancels the pending abort so the thread leaves this method normally
                // instead of the exception being rethrown at the end of the catch block.
                Thread.ResetAbort();
            }
            catch (ThreadInterruptedException) {
                // An interrupt also releases the dispatcher and ends the thread, without resetting
                // anything.
                dispatcher.killCallback();
            }
        }
        
        /// <summary>
        /// Returns false at the first non-null argument whose type cannot be assigned to its
        /// parameter type; null arguments always pass. A JavaWrapper is judged by the type of the
        /// object it wraps unless the parameter is ObjectHelper.JavaObjectType. For example, a
        /// string[] parameter given an argument whose type is named java.lang.JavaString[] fails
        /// here, which sends invoke into makeCompatible. args needs at least signature.Length
        /// entries.
        /// </summary>
        private static bool isCompatible(Type [] signature, object [] args)
        {
            //  if any of these are not compatible with the args,
            //  return false
            
            for (int i = 0; i < signature.Length; i++) {
                Type argType = signature[i];
                Type categoryType;
                
                if (args[i] != null) {
                    if (argType != ObjectHelper.JavaObjectType && args[i] is JavaWrapper) {
                        object wrapped = ((JavaWrapper)(args[i])).WrappedObject;
                        categoryType = wrapped.GetType();
                    }
                    else {
                        categoryType = args[i].GetType();
                    }
                    
                    if (!argType.IsAssignableFrom(categoryType)) {
                        return false;
                    }
                }
            }
            
            return true;
        }

        /// <summary>
        /// Rewrites args in place and returns the same array; only two cases change: a
        /// java.lang.Object[] argument for an interface-array parameter, and a
        /// java.lang.JavaString[] argument for a string[] parameter. All other slots are left as
        /// they are.
        /// </summary>
        private static object[] makeCompatible(Type[] signature, object[] args)
        {
            //  arrays of interfaces are not compatible so 
            //  we may have to make them so

            for (int i = 0; i < signature.Length; i++) {
                Type argType = signature[i];

                if (argType.IsArray && argType.GetElementType().IsInterface) {
                    object member = args[i];
                    if (member != null && "java.lang.Object[]".Equals(member.GetType().FullName)) {
                        int size = ((Array)member).GetLength(0);
                        // Array.CreateInstance yields an array of the interface element type; the
                        // cast to object[] works because that element type is a reference type.
                        // Each copied element must implement the interface, or the assignment into
                        // newArray throws.
                        object[] newArray = (object[])Array.CreateInstance(argType.GetElementType(), size);
                        for (int j = 0; j < size; j++) {
                            newArray[j] = ((Array)member).GetValue(j);
                        }
                        args[i] = newArray;
                    }
                }
                else if (argType == typeof(string[])) {
                    object member = args[i];
                    if (member != null && "java.lang.JavaString[]".Equals(member.GetType().FullName)) {
                        int size = ((Array)member).GetLength(0);
                        object[] newArray = (object[])Array.CreateInstance(typeof(string), size);
                        for (int j = 0; j < size; j++) {
                            // Each element must be a JavaWrapper whose WrappedObject is a string;
                            // anything else makes a cast throw and the whole invocation fails.
                            JavaWrapper jstr = (JavaWrapper)((Array)member).GetValue(j);
                            newArray[j] = (string)(jstr.WrappedObject);
                        }
                        args[i] = newArray;
                    }
                }
            }

            return args;
        }

        /// <summary>
        /// Returns the target method's result; argument preparation runs in this order so
        /// isCompatible sees unwrapped values and adjustJavaSide sees the final wrapper objects.
        /// </summary>
        private object invoke(CallbackInfo callbackInfo)
        {
            string methodName = callbackInfo.methodName;
            string [] javaSignature = callbackInfo.signature;
            object [] initialArgs = callbackInfo.args;

            object [] args = initialArgs;
            
            Type [] dotNetSignature = convertSignature(javaSignature);
            
            Type callbackClass = callbackObject.GetType();
            
            MethodInfo method = callbackClass.GetMethod(methodName, dotNetSignature);
            
            // The fallback lookup ignores case and includes non-public instance methods with the
            // same parameter types. If it also finds nothing, method stays null, the next access
            // throws, and listenerThread swallows that exception.
            if (method == null) {
                method = callbackClass.GetMethod(methodName, BindingFlags.IgnoreCase |
                    BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public,
                    null,
                    dotNetSignature,
                    null);
            }
            
            if (resultType == null) {
                resultType = method.ReturnType;
            }
            
            args = unwrapPrimitives(args, dotNetSignature);         //  In case it's foreign boxed primitives
            // Runs after unwrapping, so a string that arrived wrapped is wrapped again only when
            // its parameter is the base object type.
            wrapStringsAndArrays(args, dotNetSignature);

            // The array conversion pass runs only when some argument fails the assignability
            // check.
            if (!isCompatible(dotNetSignature, args)) {
                args = makeCompatible(dotNetSignature, args);
            }
            adjustJavaSide(args, callbackInfo);
            
            // An exception thrown by the target reaches listenerThread wrapped in a
            // TargetInvocationException.
            object result = method.Invoke(callbackObject, args);
            
            return result;
        }

        /// <summary>
        /// Gives each ObjectWrapper argument the callback's beltatraDispatcher, including wrappers
        /// nested at any depth inside arrays; other values are untouched.
        /// </summary>
        private static void adjustJavaSide(object [] args, CallbackInfo c)
        {
            foreach (object arg in args) {
                ObjectWrapper o = arg as ObjectWrapper;
                if (o != null) {
                    o.beltatraDispatcher = c.beltatraDispatcher;
                }
                else if (arg != null && arg is Array) {
                    adjustJavaSideArray((Array)(arg), c);
                }
            }
        }

        /// <summary>
        /// Recurses into nested arrays, so for an object[] holding an object[] that holds a
        /// wrapper, the second call reaches the wrapper and sets its beltatraDispatcher.
        /// </summary>
        private static void adjustJavaSideArray(Array o, CallbackInfo c)
        {
            for (int i = 0, length = o.Length; i < length; i++) {
                object arg = o.GetValue(i);
                ObjectWrapper wrapper = arg as ObjectWrapper;
                if (wrapper != null) {
                    wrapper.beltatraDispatcher = c.beltatraDispatcher;
                }
                else if (arg != null && arg is Array) {
                    adjustJavaSideArray((Array)(arg), c);
                }
            }
        }

        /// <summary>
        /// Only parameters whose type full name equals ObjectHelper.BaseObjectName are touched, and
        /// args[i] is replaced in place. The checks run in order string, array, enum, so a string[]
        /// argument takes the array branch.
        /// </summary>
        private static void wrapStringsAndArrays(object [] args, Type [] dotNetSignature)
        {
            for (int i = 0; i < args.Length; i++) {
                if (dotNetSignature[i].FullName == ObjectHelper.BaseObjectName) {
                    if (args[i] != null && args[i].GetType() == typeof(string)) {
                        args[i] = JavaWrapperFactory.newJavaString((string)(args[i]));
                    }
                    else if (args[i] != null && args[i].GetType().IsArray) {
                        args[i] = JavaWrapperFactory.newJavaArray((Array)(args[i]));
                    }
                    else if (args[i] != null && args[i].GetType().IsEnum) {
                        args[i] = JavaWrapperFactory.newJavaEnum((Enum)(args[i]));
                    }
                }
            }
        }
        
        /// <summary>
        /// Builds a new array instead of editing arguments; a null arguments array yields an empty
        /// one, and each slot goes through unwrapOneArgument with its parameter type.
        /// </summary>
        private object [] unwrapPrimitives(object [] arguments, Type [] signature)
        {
            if (arguments == null) {
                return new object [0];
            }
            
            object [] unwrapped = new object [arguments.Length];
            
            for (int i = 0; i < signature.Length; i++) {
                unwrapped[i] = unwrapOneArgument(arguments[i], signature[i]);
            }
            return unwrapped;
        }
        
        /// <summary>
        /// A null argument stays null, and a JavaWrapper yields its WrappedObject whatever the
        /// parameter type. For a parameter where IsPrimitiveNotPtr holds, the argument is read
        /// through the matching value accessor, and a primitive name not listed in the switch
        /// leaves the result null. Any other argument is returned unchanged.
        /// </summary>
        private object unwrapOneArgument(object argument, Type argType)
        {
            object unwrapped = null;
            
            if (argument == null) {
                return null;
            }

            if (argument is JavaWrapper) {
                return ((JavaWrapper)argument).WrappedObject;
            }

            if (argType.IsPrimitiveNotPtr()) {
                string name = argType.FullName;
                Type jClass = null;
                MethodInfo mInfo = null;
                
                //  If boxed primitives, we have to unwrap them
                switch (name) {
                    // For each case the boxed type is looked up under one of two names chosen by
                    // ObjectHelper.IsJSharpCompatible. The argument must be an instance of that
                    // type for Invoke to succeed, so an Int16 parameter calls shortValue on it.
                    case "System.Int16" :
                        jClass =  ObjectHelper.IsJSharpCompatible ? ObjectHelper.getType("jnbjava.lang.Short") : ObjectHelper.getType("java.lang.Short");
                        mInfo = jClass.GetMethod("shortValue", Type.EmptyTypes);
                        unwrapped = mInfo.Invoke(argument, new object [] { } );
                        break;
                    case "System.Int32":
                        jClass =  ObjectHelper.IsJSharpCompatible ? ObjectHelper.getType("jnbjava.lang.Integer") : ObjectHelper.getType("java.lang.Integer"); 
                        mInfo = jClass.GetMethod("intValue", Type.EmptyTypes);
                        unwrapped = mInfo.Invoke(argument, new object [] { } );
                        break;
                    case "System.Int64":
                        jClass =  ObjectHelper.IsJSharpCompatible ? ObjectHelper.getType("jnbjava.lang.Long") : ObjectHelper.getType("java.lang.Long"); 
                        mInfo = jClass.GetMethod("longValue", Type.EmptyTypes);
                        unwrapped = mInfo.Invoke(argument, new object [] { } );
                        break;
                    case "System.Single":
                        jClass =  ObjectHelper.IsJSharpCompatible ? ObjectHelper.getType("jnbjava.lang.Float") : ObjectHelper.getType("java.lang.Float"); 
                        mInfo = jClass.GetMethod("floatValue", Type.EmptyTypes);
                        unwrapped = mInfo.Invoke(argument, new object [] { } );
                        break;
                    case "System.Double":
                        jClass =  ObjectHelper.IsJSharpCompatible ? ObjectHelper.getType("jnbjava.lang.Double") : ObjectHelper.getType("java.lang.Double"); 
                        mInfo = jClass.GetMethod("doubleValue", Type.EmptyTypes);
                        unwrapped = mInfo.Invoke(argument, new object [] { } );
                        break;
                    // System.SByte is paired with byteValue, matching convertOneSignature, which
                    // maps B and byte to System.SByte since both are signed 8-bit types.
                    case "System.SByte":
                        jClass =  ObjectHelper.IsJSharpCompatible ? ObjectHelper.getType("jnbjava.lang.Byte") : ObjectHelper.getType("java.lang.Byte"); 
                        mInfo = jClass.GetMethod("byteValue", Type.EmptyTypes);
                        unwrapped = mInfo.Invoke(argument, new object [] { } );
                        break;
                    case "System.Char":
                        jClass =  ObjectHelper.IsJSharpCompatible ? ObjectHelper.getType("jnbjava.lang.Character") : ObjectHelper.getType("java.lang.Character"); 
                        mInfo = jClass.GetMethod("charValue", Type.EmptyTypes);
                        unwrapped = mInfo.Invoke(argument, new object [] { } );
                        break;
                    case "System.Boolean":
                        jClass =  ObjectHelper.IsJSharpCompatible ? ObjectHelper.getType("jnbjava.lang.Boolean") : ObjectHelper.getType("java.lang.Boolean"); 
                        mInfo = jClass.GetMethod("booleanValue", Type.EmptyTypes);
                        unwrapped = mInfo.Invoke(argument, new object [] { } );
                        break;
                }
            }
            else {
                unwrapped = argument;
            }
            
            return unwrapped;
        }

        /// <summary>
        /// Output has one Type per descriptor, each found by ObjectHelper.getType on the name that
        /// convertOneSignature produces.
        /// </summary>
        private Type [] convertSignature(string [] javaSignature)
        {
            int length = javaSignature.Length;
            Type [] dotNetSignature = new Type[length];
            for (int i = 0; i < length; i++) {
                dotNetSignature[i] = ObjectHelper.getType(convertOneSignature(javaSignature[i]));
            }
            return dotNetSignature;
        }

        private string convertOneSignature(string javaSignature)
        {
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
					// An array descriptor drops one leading '[', passes the rest through
					// NestedClassConverter.dotNetFullName, converts that recursively and appends
					// "[]" for this level.
					if (javaSignature[0] == '[') {
						return convertOneSignature(NestedClassConverter.dotNetFullName(javaSignature.Substring(1), false)) + "[]";
					}	
					break;
            }
            // String is matched in both descriptor and plain dotted form before the generic class
            // handling below.
            if (javaSignature == "Ljava.lang.String;") {
                return "System.String";
            }
            if (javaSignature == "java.lang.String") {
                return "System.String";
            }
            // Strips the L and ; of a class descriptor, so "Lfoo.Bar;" becomes "foo.Bar" before
            // dotNetFullName.
            if (javaSignature[0] == 'L' && javaSignature[javaSignature.Length - 1] == ';') {
                return NestedClassConverter.dotNetFullName(javaSignature.Substring(1, javaSignature.Length - 2), false);    
            }
            // Anything else, such as an already dotted class name, goes to dotNetFullName as it
            // is.
            return NestedClassConverter.dotNetFullName(javaSignature, false);
        }
        
	
	} // end of class
} // end of package

// vim: ts=4:sw=4:expandtab
