namespace com.renrador.obrabex {
	using System.Runtime.Remoting.Messaging;
	using System.Runtime.Remoting.Proxies;
	using System.Runtime.Remoting.Activation;
	using System.Runtime.Remoting.Services;
	using com.renrador.obrabex;
	using com.renrador.solmeno;
	using System;
	using System.Threading;
	using System.Net;

	public class FailoverProxy : RealProxy {
		private MarshalByRefObject _target;
		private FailoverController failoverController;
		
		/// <summary>
		/// Creating the controller registers the transparent proxy, which
		/// FailoverController.initialize later looks up.
		/// </summary>
		public FailoverProxy(Type type, MarshalByRefObject target) 
			: base(type) {
				_target = target;
				failoverController = new FailoverController(this.GetTransparentProxy());
		}
		
		public override IMessage Invoke(IMessage msg) {
			
			IConstructionCallMessage ctorCall = msg as IConstructionCallMessage;
			
			// Construction is answered locally with the transparent proxy; no remote call is made.
			if (ctorCall != null) {
				IConstructionReturnMessage constructCallMessage = 
					EnterpriseServicesHelper.CreateConstructionReturnMessage(
					ctorCall, (MarshalByRefObject)this.GetTransparentProxy());
				return constructCallMessage;
			}

			int numTries = 0;

			do {

				numTries++;

				try {

					// Set the uri for this proxy
					msg.Properties["__Uri"] = failoverController.ActiveUrl;

					// Busy-waits until initializeController has set a sink; if it never does, the
					// calling thread spins indefinitely.
					while (failoverController.ActiveMessageSink == null) {
						Thread.Sleep(0);
					}

					// Synchronously send the message
					IMessage returnMsg = failoverController.ActiveMessageSink.SyncProcessMessage(msg);

					Exception e = ((IMethodReturnMessage)returnMsg).Exception;

					// Only a WebException returned inside the reply counts as a transport failure;
					// other remote exceptions go back to the caller unchanged.
					if (e!= null && e is WebException) {
						throw e;
					}

					// Return the response message
					return returnMsg;

				} catch (Exception) {

					// If there's failover configuration, and we're not already failed over
					if (failoverController.ConfiguredForFailover && 
						!failoverController.FailedOver) {

						// Retries until exactly NumTries attempts have failed, then switches; with
						// NumTries 3 the third failure triggers failover.
						if (numTries == failoverController.NumTries) {

							// Calls not made from a user level thread
							// pass the exception on without failing over
							if (isNonUserThread(msg)) {
								// Release calls and callback threads rethrow the original error
								// without switching servers or stopping callback threads.
								throw;
							}
							
							CallbackRegistry.Instance.killThreads(
								failoverController.JavaSideName);

							// If there's failover, fail over to
							// the other server
							failoverController.failOver();
							
							// Even after switching, the current call fails with FailoverException;
							// the caller must retry to reach the failover server.
							throw new FailoverException(
								failoverController.JavaSideName,
								Messages.getMessage("FAILOVERPROXY_1") + " " + 
								failoverController.PrimaryUrl + ". " +
								Messages.getMessage("FAILOVERPROXY_2") + " " + 
								failoverController.FailoverUrl + ".");
						}
						
						// Fewer than numTries attempts so far.  Loop back
						// and make another attempt.
						continue;
					} 
					// No failover configured or already failed over, pass
					// the exception on to the client.
					throw;
				}
			} while (true);
		}

        // Should only be true for release and callbacks
        private static bool isNonUserThread(IMessage msg) {
            String methodName = (String)msg.Properties["__MethodName"];
            // A call to "release" counts as non-user whatever thread it runs on.
            if (methodName == "release") {
                return true;
            }

            if (System.Threading.Thread.CurrentThread.Name == "BELTATRA_CallbackThread") {
                return true;
            }

            return false;
        }
	}
}
