/*
 * Routes the calls of one callback ID from the proxy's invocation handler to a consumer thread and
 * carries replies back. The constructor waits until the factory has stored the proxy for its ID,
 * then registers itself with that proxy's handler, which releases handler calls blocked waiting
 * for a dispatcher. The handler queues a DotNetCallbackInfo through addToCallbackQueue, and the
 * consumer polls waitForCallback. Replies go through endCallback or endCallbackException into the
 * result pool's wrapper, waking a synchronous caller. killCallback shuts the dispatcher down and
 * unregisters the ID from the factory.
 */
using System;
using System.Threading;
using System.Collections;


namespace com.renrador.obrabex
{
	public class DotNetCallbackDispatcher
	{
		/// <summary>
		/// Its SyncRoot guards the queue and isAlive, and is also the monitor that waitForCallback
		/// sleeps on and addToCallbackQueue pulses.
		/// </summary>
		private Queue callbackInfoQueue = new Queue();
		private DotNetCallbackResultPool callbackResultPool = new DotNetCallbackResultPool();
		private long theCallbackID;
		/// <summary>
		/// Cleared by killCallback; after that, new callbacks are dropped without notice.
		/// </summary>
		private bool isAlive = true;

		public DotNetCallbackResultPool CallbackResultPool
		{
			get { return callbackResultPool; }
		}

		public void killCallback() 
		{
			lock (callbackInfoQueue.SyncRoot)
			{
				isAlive = false;
				callbackInfoQueue.Clear();
				DotNetCallbackFactory.removeProxy(theCallbackID);
			}
		}

		/// <summary>
		/// Finalizer: unregisters the callback from the factory if killCallback was never called.
		/// </summary>
		~DotNetCallbackDispatcher()
		{
			if (isAlive) killCallback();	// in case the runtime is not reclaiming this correctly
		}

		public void addToCallbackQueue(DotNetCallbackInfo ci)
		{
			lock (callbackInfoQueue.SyncRoot)
			{
				if (isAlive)
				{
					callbackInfoQueue.Enqueue(ci);
					Monitor.Pulse(callbackInfoQueue.SyncRoot);
				}
			}
		}

		public DotNetCallbackDispatcher(long callbackID)
		{
			theCallbackID = callbackID;

			// necessary to make sure that callback proxy is available first
			Object proxy = null;
			// Spins, yielding the thread, until the factory has stored the proxy for this ID.
			// Registering before that point would leave no handler to attach to.
			while (proxy==null)
			{
				Thread.Sleep(0);
				proxy = DotNetCallbackFactory.getRegisteredProxy(callbackID);
			}

			// Reads the proxy's public handler field and hands it this dispatcher, which ends the
			// handler's wait for a non-null dispatcher.
			IDotNetCallbackInvocationHandler invocationHandler = DotNetCallbackInvocationHandler.getInvocationHandler(proxy);
			invocationHandler.registerCallbackDispatcher(this);
		}

		public DotNetCallbackInfo waitForCallback()
		{
			DotNetCallbackInfo returnVal = null;
			lock (callbackInfoQueue.SyncRoot)
			{
				try
				{
					if (callbackInfoQueue.Count!=0)
						returnVal = (DotNetCallbackInfo) callbackInfoQueue.Dequeue();
					else
					{
						// Waits up to one second for a pulse; if the queue is still empty then,
						// returns null so the caller can poll again.
						Monitor.Wait(callbackInfoQueue.SyncRoot,1000);
						if (callbackInfoQueue.Count == 0) // we have timed out
							return null;
						returnVal = (DotNetCallbackInfo) callbackInfoQueue.Dequeue();		
					}
				}
				catch (ThreadInterruptedException)
				{
					// do nothing as this should be rare
				}
			}
			// Also null when the wait is interrupted.
			return returnVal;
		}

		/// <summary>
		/// Every endCallback overload works the same way: look up the wrapper for resultContext,
		/// store the boxed result, mark it assigned and pulse, under the wrapper's lock, waking the
		/// synchronous handler waiting on it.
		/// </summary>
		public void endCallback(long resultContext, int result) 
		{
			DotNetCallbackResultPool.ObjectWrapper ow = callbackResultPool.getFromPool(resultContext);
			lock (ow)
			{
				ow.resultAssigned = true;
				ow.theObject = result;
				Monitor.Pulse(ow);
			}
		}

		public void endCallback(long resultContext, short result) 
		{
			DotNetCallbackResultPool.ObjectWrapper ow = callbackResultPool.getFromPool(resultContext);
			lock (ow)
			{
				ow.resultAssigned = true;
				ow.theObject = result;
				Monitor.Pulse(ow);
			}
		}

		public void endCallback(long resultContext, long result) 
		{
			DotNetCallbackResultPool.ObjectWrapper ow = callbackResultPool.getFromPool(resultContext);
			lock (ow)
			{
				ow.resultAssigned = true;
				ow.theObject = result;
				Monitor.Pulse(ow);
			}
		}

		public void endCallback(long resultContext, float result) 
		{
			DotNetCallbackResultPool.ObjectWrapper ow = callbackResultPool.getFromPool(resultContext);
			lock (ow)
			{
				ow.resultAssigned = true;
				ow.theObject = result;
				Monitor.Pulse(ow);
			}
		}

		public void endCallback(long resultContext, double result) 
		{
			DotNetCallbackResultPool.ObjectWrapper ow = callbackResultPool.getFromPool(resultContext);
			lock (ow)
			{
				ow.resultAssigned = true;
				ow.theObject = result;
				Monitor.Pulse(ow);
			}
		}


		public void endCallback(long resultContext, char result) 
		{
			DotNetCallbackResultPool.ObjectWrapper ow = callbackResultPool.getFromPool(resultContext);
			lock (ow)
			{
				ow.resultAssigned = true;
				ow.theObject = result;
				Monitor.Pulse(ow);
			}
		}


		public void endCallback(long resultContext, byte result) 
		{
			DotNetCallbackResultPool.ObjectWrapper ow = callbackResultPool.getFromPool(resultContext);
			lock (ow)
			{
				ow.resultAssigned = true;
				ow.theObject = result;
				Monitor.Pulse(ow);
			}
		}

		public void endCallback(long resultContext, bool result) 
		{
			DotNetCallbackResultPool.ObjectWrapper ow = callbackResultPool.getFromPool(resultContext);
			lock (ow)
			{
				ow.resultAssigned = true;
				ow.theObject = result;
				Monitor.Pulse(ow);
			}
		}


		public void endCallback(long resultContext, String result) 
		{
			DotNetCallbackResultPool.ObjectWrapper ow = callbackResultPool.getFromPool(resultContext);
			lock (ow)
			{
				ow.resultAssigned = true;
				ow.theObject = result;
				Monitor.Pulse(ow);
			}
		}

		public void endCallback(long resultContext, Object result) 
		{
			DotNetCallbackResultPool.ObjectWrapper ow = callbackResultPool.getFromPool(resultContext);
			lock (ow)
			{
				ow.resultAssigned = true;
				ow.theObject = result;
				Monitor.Pulse(ow);
			}
		}

		/// <summary>
		/// Like endCallback, but stores an exception instead of a value; the cast requires the
		/// argument to be an Exception.
		/// </summary>
		public void endCallbackException(long resultContext, Object exception) 
		{
			DotNetCallbackResultPool.ObjectWrapper ow = callbackResultPool.getFromPool(resultContext);
			lock (ow)
			{
				ow.resultAssigned = true;
				ow.theException = (Exception) exception;
				Monitor.Pulse(ow);
			}
		}
	}
}
