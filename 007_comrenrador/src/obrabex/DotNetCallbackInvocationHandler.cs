using System;
using System.Reflection;
using System.Threading;

namespace com.renrador.obrabex
{
	/// <summary>
	/// Handler for synchronous callbacks: queues the call, then blocks until endCallback or
	/// endCallbackException fills the result slot.
	/// </summary>
	public class DotNetCallbackInvocationHandler:IDotNetCallbackInvocationHandler
	{
		private DotNetCallbackDispatcher theDispatcher = null;
		private Object dotNetCallbackDispatcherLock = new Object();

		public DotNetCallbackInvocationHandler()
		{
		}

		internal static IDotNetCallbackInvocationHandler getInvocationHandler(Object theProxy)
		{
			Type theInterface = theProxy.GetType();
			FieldInfo getter = theInterface.GetField("handler");
			return (IDotNetCallbackInvocationHandler) getter.GetValue(theProxy);
		}

		public Object invoke(Object theProxy, MethodInfo theMethod, Object[] args)
		{

			Type declaringClass = theMethod.DeclaringType;
			if (declaringClass == typeof(Object))
			{
				String methodName = theMethod.Name;
				getInvocationHandler(theProxy);
				if (methodName == "GetHashCode")
				{
					return GetHashCode();
				}
				else if (methodName == "Equals" && args.Length == 1)
				{
					if (args.Length == 1)
					{
						Object other = args[0];
						if (other == null) return false;
						if (theProxy.GetType() != other.GetType()) return false;
						return Equals(getInvocationHandler(other));
					}
					else
						return Equals(getInvocationHandler(args[0]), getInvocationHandler(args[1]));
				}
				else
				{
					return ToString();
				}
			}


			// the work is supposed to be done by the JVM thread when the item is added to the
			// SolmeNo's hashtable, but it takes too long.  Instead, we use a lock to wait until the dispatcher is not
			// null, which is not an expensive procedure because locks are always async (unless there is contention) and
			// the lock is usually discarded almost immediately because the dispatcher is usually established before the
			// callback occurs

			lock (dotNetCallbackDispatcherLock)
			{
				while (theDispatcher == null) Monitor.Wait(dotNetCallbackDispatcherLock, 5); // shouldn't equal a busy wait
			}

			// We've been called by the callback Proxy.  This means that we have an argument set and a
			// method that this invocation corresponds to.  We need to package this information up and
			// throw it on a queue for the callback thread to deal with.
			long resultContext = theDispatcher.CallbackResultPool.addToPool();
			DotNetCallbackInfo dotNetCallbackInfo = new DotNetCallbackInfo(theMethod.Name, makeSignature(theMethod.GetParameters()), args, resultContext);
			theDispatcher.addToCallbackQueue(dotNetCallbackInfo);

			// Now we need to wait for the result to come back.
			DotNetCallbackResultPool.ObjectWrapper ow = theDispatcher.CallbackResultPool.getFromPool(resultContext);
			// Waits in 5 ms steps until resultAssigned is set; with no reply this thread blocks
			// forever.
			lock (ow)
			{
				while (!ow.resultAssigned) Monitor.Wait(ow, 5); // shouldn't equal a busy wait
			}
			// Removed before the exception is thrown or the result returned, so the pool does not
			// keep finished slots.
			theDispatcher.CallbackResultPool.removeFromPool(resultContext);

			Exception e = ow.theException;
			if (e!=null) throw e;

			Object returnValue = ow.theObject;
			// A char result may come back as UInt16; it is converted so the proxy's unbox to Char
			// matches. A null result with a Char return would throw here.
			if (theMethod.ReturnType == typeof(Char) && returnValue.GetType() == typeof(UInt16))
			{
				UInt16 uint16Val = (UInt16) returnValue;
				returnValue = (Char) uint16Val;
			}
			return returnValue;

		}

		public void registerCallbackDispatcher(DotNetCallbackDispatcher theDispatcher)
		{
			this.theDispatcher = theDispatcher;
			// signal that the dispatcher is ready
			lock(dotNetCallbackDispatcherLock)
			{
				Monitor.Pulse(dotNetCallbackDispatcherLock);
			}
		}

		private String[] makeSignature(ParameterInfo[] paramInfo)
		{
			int numParams = paramInfo.Length;
			String[] returnVal = new String[numParams];
			for (int curParam=0; curParam<numParams; curParam++)
			{
				Type curParamType = paramInfo[curParam].ParameterType;
				if (!TypeHelper.isGenericTypeDefinition(curParamType))
					returnVal[curParam] = curParamType.FullName;
				else 
					returnVal[curParam] = TypeHelper.getRawTypeString(curParamType);
			}
			return returnVal;
		}
	}
}
