/*
 * Adds and removes event handlers on .NET objects and types for remote callers, and invokes
 * generic methods whose type arguments arrive at the front of the argument list. Each event method
 * reads an optional thread ID from the call context and unwraps the incoming arguments. It
 * converts the last argument to the event's delegate type, then either passes it to the shared
 * ThreadTrueInvoker with that thread ID or calls the event's add or remove accessor directly
 * through reflection. For generic calls, getGenericMethods splits a "Name__N" method name into a
 * short name and N leading type arguments and filters candidate methods by name and counts. The
 * invoke methods then try each candidate in turn. Failures in the event methods are registered in
 * objectRegistry and rethrown as BELTATRAException carrying the registered ID and class name.
 */
using System;
using System.Data;
using System.Collections;
using System.Runtime.Remoting.Messaging;
using System.Reflection;
using com.renrador.solmeno;

namespace com.renrador.obrabex
{
	/// <summary>
	/// This is the dispatching class that actually acts on the .NET side on forwarded method calls and field accesses.
	/// This class is run on the server side.
	/// </summary>
	public partial class BELTATRADotNetDispatcher : MarshalByRefObject, IJNBDotNetDispatcher
	{
		/// <summary>
		/// One invoker instance shared by every method here; it is used whenever the call context
		/// carries a thread ID.
		/// </summary>
		private static ThreadTrueInvoker threadTrueInvoker = ThreadTrueInvoker.Instance;

        /// <summary>
        /// The argument array's last element is the callback; every earlier element is converted as
        /// a Type. For three arguments the conversion signature is [Type, Type, handler type].
        /// </summary>
        public void addInstanceEvent(long objID, string eventName, string signature, Object val)
		{
			try 
			{
                // Null when the caller set no "threadID" in the call context; the accessor is then
                // invoked directly on the current thread.
                ThreadIDWrapper tid = (ThreadIDWrapper)CallContext.GetData("threadID");
				Object targetObj = objectRegistry.lookup(objID);
				Type targetObjType = targetObj.GetType();

				// Non-public events are included, so handlers can be attached to events the type
				// does not expose publicly.
				System.Reflection.EventInfo eventInfo = targetObjType.GetEvent(eventName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
                Type theSig = ArgConverter.getType(signature, false);
                // An open generic delegate type cannot be instantiated, so the event's own closed
                // handler type is used for the conversion instead.
                if (theSig.IsGenericTypeDefinition)
                {
                    theSig = eventInfo.EventHandlerType;
                }

                object[] originalArgs;
                // Arguments arrive either wrapped in a BELTATRAArrayWrapper or as a plain
                // object[]; both end up as object[].
                if (val is BELTATRAArrayWrapper)
                {
                    originalArgs = (object[])(((BELTATRAArrayWrapper)val).Array);
                }
                else
                {
                    originalArgs = (object[]) val;
                }
                
                // With an empty argument array, sigTypes.Length - 1 is -1, so the assignment below
                // throws and the catch block reports it.
                Type[] sigTypes = new Type[originalArgs.Length];
                for (int i = 0; i < sigTypes.Length - 1; i++)
                {
                    sigTypes[i] = typeof(Type);
                }
                sigTypes[sigTypes.Length - 1] = theSig;                

                object[] convertedArgs = (object[])ArgConverter.convertArgs(originalArgs, sigTypes);                

                // Only the last converted element is used as the handler.
                Delegate callbackDel = (Delegate) convertedArgs[convertedArgs.Length-1];
                if (tid != null)
                {
                   threadTrueInvoker.addEventHandler(eventInfo, targetObj, callbackDel, tid.ThreadID);
                }
                else
                {
                    // Passing true returns the accessor even when it is non-public.
                    MethodInfo addMethod = eventInfo.GetAddMethod(true);
                    addMethod.Invoke(targetObj, new object[] { callbackDel });
                }
			}
			catch (Exception e)
			{
				// Registering the exception gives it an ID so the caller can refer to the
				// exception object remotely.
				BELTATRADotNetObjID jobjid = (BELTATRADotNetObjID) objectRegistry.register(e);
				throw new BELTATRAException(e.Message, e.StackTrace, jobjid.dotNetObjID, jobjid.actualClassName);
			}

		}

		#region RemoveEvent
        /// <summary>
        /// When the named type is generic, its first N arguments are converted to Types and close
        /// it, where N is its generic parameter count. For example, a two-parameter type with
        /// arguments [int, string, callback] becomes the type closed over int and string. The last
        /// argument is always the callback.
        /// </summary>
        public void removeStaticEvent(string className, string eventName, string signature, Object val)
		{
			try 
			{
                ThreadIDWrapper tid = (ThreadIDWrapper)CallContext.GetData("threadID");
                Type targetType = ArgConverter.getType(className, false);
                Type theSig = ArgConverter.getType(signature, false);
                
                object[] originalArgs;
                if (val is BELTATRAArrayWrapper)
                {
                    originalArgs = (object[])(((BELTATRAArrayWrapper)val).Array);
                }
                else
                {
                    originalArgs = (object[]) val;
                }

                if (targetType.IsGenericType)
                {
                    int sigCount = targetType.GetGenericArguments().Length;
                    Type[] sTypes = new Type[sigCount];
                    for (int i = 0; i < sigCount; i++)
                    {
                        sTypes[i] = (Type)ArgConverter.convertOneArg(originalArgs[i], typeof(Type));
                    }
                    targetType = targetType.MakeGenericType(sTypes);
                }
                // Only static events are searched, both public and non-public.
                System.Reflection.EventInfo eventInfo = targetType.GetEvent(eventName, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
                if (theSig.IsGenericTypeDefinition)
                {
                    theSig = eventInfo.EventHandlerType;
                }

                // Only the last argument is converted here, directly to the handler type.
                Delegate callbackDel = 
                    (Delegate)ArgConverter.convertOneArg(originalArgs[originalArgs.Length - 1], theSig);

                if (tid != null)
                {
                    // A null target marks the event as static.
                    threadTrueInvoker.removeEventHandler(eventInfo, null, callbackDel, tid.ThreadID);
                }
                else
                {
                    System.Reflection.MethodInfo removeMethod = eventInfo.GetRemoveMethod(true);
                    removeMethod.Invoke(null, new object[] { callbackDel });
                }
			}
			catch (Exception e)
			{
				BELTATRADotNetObjID jobjid = (BELTATRADotNetObjID) objectRegistry.register(e);
				throw new BELTATRAException(e.Message, e.StackTrace, jobjid.dotNetObjID, jobjid.actualClassName);
			}

		}

        /// <summary>
        /// Mirrors addInstanceEvent. With default event accessors, removal only takes effect when
        /// the converted delegate equals one previously added.
        /// </summary>
        public void removeInstanceEvent(long objID, string eventName, string signature, Object val)
		{
			try 
			{
                ThreadIDWrapper tid = (ThreadIDWrapper)CallContext.GetData("threadID");
				Object targetObj = objectRegistry.lookup(objID);
				Type targetObjType = targetObj.GetType();
                System.Reflection.EventInfo eventInfo = targetObjType.GetEvent(eventName, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);

                Type theSig = ArgConverter.getType(signature, false);
                if (theSig.IsGenericTypeDefinition)
                {
                    theSig = eventInfo.EventHandlerType;
                }

                object[] originalArgs;
                if (val is BELTATRAArrayWrapper)
                {
                    originalArgs = (object[])(((BELTATRAArrayWrapper)val).Array);
                }
                else
                {
                    originalArgs = (object[]) val;
                }

                Type[] sigTypes = new Type[originalArgs.Length];
                for (int i = 0; i < sigTypes.Length - 1; i++)
                {
                    sigTypes[i] = typeof(Type);
                }
                sigTypes[sigTypes.Length - 1] = theSig;
                object[] convertedArgs = (object[])ArgConverter.convertArgs(originalArgs, sigTypes);

                Delegate callbackDel = (Delegate)convertedArgs[convertedArgs.Length - 1];
                if (tid != null)
                {
                    threadTrueInvoker.removeEventHandler(eventInfo, targetObj, callbackDel, tid.ThreadID);
                }
                else
                {
                    System.Reflection.MethodInfo removeMethod = eventInfo.GetRemoveMethod(true);
                    removeMethod.Invoke(targetObj, new object[] { callbackDel });
                }
			}
            catch (Exception e)
            {
                BELTATRADotNetObjID jobjid = (BELTATRADotNetObjID)objectRegistry.register(e);
                throw new BELTATRAException(e.Message, e.StackTrace, jobjid.dotNetObjID, jobjid.actualClassName);
            }

		}
		#endregion
        #region generic methods

        /// <summary>
        /// Tries each candidate in order and returns the first result that is not an
        /// ArgumentException. An ArgumentException raised while closing the method over typeArgs or
        /// while invoking it moves on to the next candidate. Any other exception propagates at
        /// once.
        /// </summary>
        private static object invokeGenericInstanceMethod(Type theType, 
			Object targetObject, string methodName, Type[] signatureTypes, 
			Array args, ThreadIDWrapper tid)
		{
			Type[] typeArgs;
            object[] remainingArgs;

			MethodInfo[] potentialMethods = 
                getGenericInstanceMethods(theType, methodName, signatureTypes, args, out typeArgs, out remainingArgs);
			if (potentialMethods.Length == 0)
			{
				throw new MissingMethodException(Messages.getMessage("JNBDOTNETDISPATCHER_1") + " " 
					+ theType.FullName + "." + methodName);
			}
			// Holds the most recent ArgumentException so that, when every candidate fails, the
			// caller sees that reason instead of a missing-method error.
			ArgumentException ae = null;
			foreach(MethodInfo currMethod in potentialMethods)
			{
                try
                {
                    // Generic candidates are closed over the type arguments taken from the front
                    // of the argument list before being invoked.
                    if (currMethod.IsGenericMethod
                        || currMethod.IsGenericMethodDefinition)
                    {
                        MethodInfo genericMethInfo = currMethod.MakeGenericMethod(typeArgs);
                        if (tid != null)
                        {
                            return threadTrueInvoker.invoke(genericMethInfo, targetObject, remainingArgs, tid.ThreadID);
                        }
                        return genericMethInfo.Invoke(targetObject, remainingArgs);
                    }
                    if (tid != null)
                    {
                        return threadTrueInvoker.invoke(currMethod, targetObject, remainingArgs, tid.ThreadID);
                    }
                    return currMethod.Invoke(targetObject, remainingArgs);
                }
                catch (ArgumentException e)
                {
                    ae = e;
                }
			}
            // Reached only when every candidate threw an ArgumentException.
            if (ae != null)
            {
                throw ae;
            }
            throw new MissingMethodException(Messages.getMessage("JNBDOTNETDISPATCHER_1") + " " 
                + theType.FullName + "." + methodName);
		}       
        /// <summary>
        /// Same candidate loop as the instance version, but only static methods are searched and
        /// the target passed on is null.
        /// </summary>
        private static object invokeGenericStaticMethod(Type theType, string methodName,
            Type[] signatureTypes, Array args, ThreadIDWrapper tid)
		{
			Type[] typeArgs;
			object[] remainingArgs;

			MethodInfo[] potentialMethods = 
                getGenericStaticMethods(theType, methodName, signatureTypes, args, out typeArgs, out remainingArgs);
			if (potentialMethods.Length == 0)
			{
				throw new MissingMethodException(Messages.getMessage("JNBDOTNETDISPATCHER_1") + " " 
					+ theType.FullName + "." + methodName);
			}
			ArgumentException ae = null;
			foreach(MethodInfo currMethod in potentialMethods)
			{
                try
                {
                    
                    if (currMethod.IsGenericMethodDefinition
                        || currMethod.IsGenericMethod)
                    {
                        MethodInfo genericMethod = currMethod.MakeGenericMethod(typeArgs);
                            
                        if (tid != null)
                        {
                            return threadTrueInvoker.invoke(genericMethod, null, 
                                remainingArgs, tid.ThreadID);
                        }
                        return genericMethod.Invoke(null, remainingArgs);
                    }
                    if (tid != null)
                    {
                        return threadTrueInvoker.invoke(currMethod, null, remainingArgs, tid.ThreadID);
                    }
                    return currMethod.Invoke(null, remainingArgs);
                }
                catch (ArgumentException e)
                {
                    ae = e;
                }
			}
            if (ae != null)
            {
                throw ae;
            }
            throw new MissingMethodException(Messages.getMessage("JNBDOTNETDISPATCHER_1") + " " 
                + theType.FullName + "." + methodName);
		}        
		#endregion

        #region methods for returning generic methods matching signatures

        private static MethodInfo[] getGenericInstanceMethods(Type theType, 
            string methodName, Type[] signatureTypes, Array originalArgs,
            out Type[] typeArgs, out object[] remainingArgs)
		{
			return getGenericMethods(theType, true, methodName, signatureTypes,
				originalArgs, out typeArgs, out remainingArgs);
		}

        private static MethodInfo[] getGenericStaticMethods(Type theType, 
            string methodName, Type[] signatureTypes, Array originalArgs,
            out Type[] typeArgs, out object[] remainingArgs)
		{
			return getGenericMethods(theType, false, methodName, signatureTypes,
				originalArgs, out typeArgs, out remainingArgs);
		}

        /// <summary>
        /// Parses the "Name__N" convention. For "Convert__2" with five arguments, shortName is
        /// "Convert", the first two arguments become typeArgs and the last three become
        /// remainingArgs. Without "__" the name is used as is, with no type arguments.
        /// </summary>
        private static MethodInfo[] getGenericMethods(Type theType, bool isInstance,
			string methodName, Type[] signatureTypes, Array originalArgs,
			out Type[] typeArgs, out object[] remainingArgs)
		{
			// Splitting at the last "__" keeps earlier double underscores as part of the short
			// name.
			int pos = methodName.LastIndexOf("__");
			string shortName;
			string methodEnd;
			int numTypeArgs;
			int numRemainingArgs;
			bool isGenericName;
			if (pos == -1)
			{
				shortName = methodName;
				// The dotted suffix also matches methods whose reflected names are qualified, as
				// explicit interface implementations are, such as "IFoo.Bar".
				methodEnd = "." + shortName;
				numTypeArgs = 0;
				numRemainingArgs = originalArgs.Length;
				typeArgs = System.Type.EmptyTypes;
				// The cast requires the incoming array to be an object[].
				remainingArgs = (object[])originalArgs;
				isGenericName = false;
			}
			else
			{
				shortName = methodName.Substring(0, pos);
				methodEnd = "." + shortName;
				string numGens = methodName.Substring(pos + 2);
				// A suffix that is not a number makes int.Parse throw a FormatException.
				numTypeArgs = int.Parse(numGens);
				numRemainingArgs = originalArgs.Length - numTypeArgs;
				typeArgs = new System.Type[numTypeArgs];
				// Array.Copy into a Type[] throws if any of the leading arguments is not a Type.
				Array.Copy(originalArgs, 0, typeArgs, 0, numTypeArgs);
				remainingArgs = new object[numRemainingArgs];
				Array.Copy(originalArgs, numTypeArgs, remainingArgs, 0, numRemainingArgs);
				Type[] remainingTypes = new Type[numRemainingArgs];
				Array.Copy(signatureTypes, numTypeArgs, remainingTypes, 0, numRemainingArgs);
				isGenericName = true;
			}
			
			// Instance or static methods are searched depending on the caller; non-public methods
			// are always included.
			BindingFlags flags = isInstance? BindingFlags.Instance : BindingFlags.Static ;
			MethodInfo[] allMethods = theType.GetMethods(flags
				| BindingFlags.Public | BindingFlags.NonPublic);
			System.Collections.ArrayList compatibleMethodList = 
				new System.Collections.ArrayList();
			foreach (MethodInfo method in allMethods)
			{
				if (method.Name == shortName 
					|| method.Name.EndsWith(methodEnd))
				{
                    // Without a "__N" suffix every method passes this check, but the count check
                    // below then keeps only methods with no generic arguments. With a suffix, only
                    // generic methods qualify.
                    if (method.IsGenericMethod || method.IsGenericMethodDefinition || !isGenericName)
                    {
                        if (method.GetGenericArguments().Length == numTypeArgs)
                        {
                            // Only parameter counts are compared. Parameter types are checked
                            // later, when invocation throws an ArgumentException for a candidate
                            // that does not fit.
                            if (method.GetParameters().Length == numRemainingArgs)
                            {
                                compatibleMethodList.Add(method);
                            }
                        }
                    }
				}
			}
            return (MethodInfo[])compatibleMethodList.ToArray(typeof(MethodInfo));
		}
		#endregion


	}
}
