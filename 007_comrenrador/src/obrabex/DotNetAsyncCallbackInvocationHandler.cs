using System;
using System.Reflection;
using System.Threading;

namespace com.renrador.obrabex
{
	/// <summary>
	/// Handler for asynchronous callbacks: each call is queued for the dispatcher thread and
	/// returns at once with null, so no result slot is kept in the pool.
	/// </summary>
	public class DotNetAsyncCallbackInvocationHandler:IDotNetCallbackInvocationHandler
	{
		private DotNetCallbackDispatcher theDispatcher = null;
		private Object dotNetCallbackDispatcherLock = new Object();

		public DotNetAsyncCallbackInvocationHandler()
		{
		}

		/// <summary>
		/// Reads the public "handler" field that every emitted proxy type defines; the proxy passed
		/// in must come from the callback factory.
		/// </summary>
		internal static IDotNetCallbackInvocationHandler getInvocationHandler(Object theProxy)
		{
			Type theInterface = theProxy.GetType();
			FieldInfo getter = theInterface.GetField("handler");
			return (IDotNetCallbackInvocationHandler) getter.GetValue(theProxy);
		}

		/// <summary>
		/// Called by the emitted proxy's Invoke with the proxy itself, the proxy's Invoke method
		/// and the boxed arguments.
		/// </summary>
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

			// We've been called by the callback Proxy.  This means that we have an argument set and a
			// method that this invocation corresponds to.  We need to package this information up and
			// throw it on a queue for the callback thread to deal with.

			// the work is supposed to be done by the JVM thread when the item is added to the
			// SolmeNo's hashtable, but it takes too long.  Instead, we use a lock to wait until the dispatcher is not
			// null, which is not an expensive procedure because locks are always async (unless there is contention) and
			// the lock is usually discarded almost immediately because the dispatcher is usually established before the
			// callback occurs

			lock (dotNetCallbackDispatcherLock)
			{
				while (theDispatcher == null) Monitor.Wait(dotNetCallbackDispatcherLock, 5); // shouldn't equal a busy wait				
			}
			// Only a context number is reserved, with no pool entry, because nothing will ever
			// wait for this call's result.
			long resultContext = theDispatcher.CallbackResultPool.getNewResultContext();
			DotNetCallbackInfo dotNetCallbackInfo = new DotNetCallbackInfo(theMethod.Name, makeSignature(theMethod.GetParameters()), args, resultContext);
			theDispatcher.addToCallbackQueue(dotNetCallbackInfo);
			// A delegate with a value-type return would unbox this null, so asynchronous callbacks
			// suit only void delegates.
			return null;
		}

		/// <summary>
		/// The field is set before the pulse; waiting invokers also wake every 5 ms on their own,
		/// so a missed pulse only delays them.
		/// </summary>
		public void registerCallbackDispatcher(DotNetCallbackDispatcher theDispatcher)
		{
			this.theDispatcher = theDispatcher;
			// signal that the dispatcher is ready
			lock(dotNetCallbackDispatcherLock)
			{
				Monitor.Pulse(dotNetCallbackDispatcherLock);
			}
		}

		/// <summary>
		/// Builds one type name per parameter so the other side can pick an overload; generic type
		/// definitions use the raw type string, not FullName.
		/// </summary>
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
