namespace com.renrador.obrabex {
	using System.Runtime.Remoting.Activation;
	using System.Runtime.Remoting.Messaging;
	using System.Runtime.Remoting.Proxies;
	using System.Collections;
	using System.Collections.Specialized;
	using com.renrador.solmeno;
	using com.renrador.solmeno.proxym;
	using System.Runtime.CompilerServices;
	using System.Runtime.Remoting.Channels.Http;
	using System.Runtime.Remoting.Channels;
	using System.Configuration;
	using System.Threading;
	using System;

	/// <summary>
	/// Contains failover state.
	/// </summary>
	public class FailoverController {
		
		/// <summary>
		/// Shared by all controllers; ConfiguredForFailover consults it on every read.
		/// </summary>
		private static ProxyManager pm = ProxyMFactory.getInstance("PProxyManager");

		private IMessageSink primaryMessageSink;
		private String primaryUrl;
		private bool failedOver = false;
		private object failoverLock = new Object();
		private IMessageSink failoverMessageSink;
		private String failoverUrl;
		private IMessageSink activeMessageSink;
		private String activeUrl;
		private bool configuredForFailover = false;
		/// <summary>
		/// Defaults to 1, so without a configured try count the first failure triggers failover.
		/// </summary>
		private int numTries = 1;
		private String javaSideName;

		// This static map maps names to controllers
		private static Hashtable nameControllerMap = Hashtable.Synchronized(new Hashtable());

		// This static map maps proxies to controllers
		// No need to do this with javaSideIDs, because every FailoverProxy and
		// every proxy returned from a method will have a different proxy
		private static ConditionalWeakTable<object, FailoverController> failoverProxyRegistry = new ConditionalWeakTable<object, FailoverController>();

		internal String JavaSideName {
			get {
				return this.javaSideName;
			}
		}

		/// <summary>
		/// Gets the Object for the message sink for the active server.
		/// </summary>
		internal IMessageSink ActiveMessageSink {
			get {
				return activeMessageSink;
			}
		}

		/// <summary>
		/// Gets the URL for the primary server.
		/// </summary>
		internal String PrimaryUrl {
			get {
				return primaryUrl;
			}
		}

		/// <summary>
		/// Gets the URL for the failover server.
		/// </summary>
		internal String FailoverUrl {
			get {
				return failoverUrl;
			}
		}

		/// <summary>
		/// Gets the URL for the active server.
		/// </summary>
		internal String ActiveUrl {
			get {
				return activeUrl;
			}
		}

		/// <summary>
		/// Gets the number of tries that will be used before failing over.
		/// </summary>
		internal int NumTries {
			get {
				return numTries;
			}
		}

		/// <summary>
		/// Gets whether failover is configured and permitted by the license.
		/// </summary>
		internal bool ConfiguredForFailover {
			get {
				// Returns false on any license that is neither server nor trial, even when a
				// failover URL is configured.
				if (!pm.isServer() && !pm.isTrial()) {
					return false;
				}
				return configuredForFailover;
			}
		}

		/// <summary>
		/// Gets whether the controller has already failed over.
		/// </summary>
		internal bool FailedOver {
			get {
				bool lockTaken = false;

				bool retVal;
				try {
					// Reads under the same lock that failOver and resetController take, so callers
					// never see a half-finished switch.
					Monitor.Enter(this.failoverLock, 
						ref lockTaken);
					retVal = this.failedOver;
				} finally {
					if (lockTaken) {
						Monitor.Exit(this.failoverLock);
					}
				}

				return retVal;
			}
		}

		internal FailoverController(Object theProxy) {
			register(theProxy, this);
		}

		/// <summary>
		/// Loads configuration information from app.config
		/// </summary>
		/// <param name="name">The name for the java side, as declared in app.config on the java side.
		/// Used to find the relevant data in the failover file.</param>
		private void configureFromFile(String name) {

			String failoverUrl = null;
			String failoverTries = null;

			// Keys are derived from the java side name, so name "js1" reads "js1_FailoverURL" and
			// "js1_FailoverTries".
			String subKey = name + "_FailoverURL";
			String tryKey = name + "_FailoverTries";

			// read in the java side section
			NameValueCollection config = 
				(NameValueCollection)ConfigurationManager.GetSection("renrador/javaSideDeclarations");

			if (config != null) {

				foreach (String key in config.AllKeys) {

					if (key == subKey) {
						failoverUrl = config[subKey];
					} else if (key == tryKey) {
						failoverTries = config[tryKey];
					}
				}
			}

			// look for a failover url
			if (failoverUrl == null) {
				// With no failover URL, configuredForFailover stays false and calls are never
				// switched.
				return;
			}

			try {
				GeneralizedURI failoverURI = new GeneralizedURI(failoverUrl);
				this.failoverUrl = failoverUrl;

				IChannelSender theChannel = null;
				// The failover server accepts only jtcp or http; any other scheme ends in the
				// UriFormatException below, even though the primary also allows https and
				// sharedmem.
				if (failoverURI.Scheme == "jtcp") {
					theChannel = new BELTATRABinaryChannel();
				} else if (failoverURI.Scheme == "http") {
					theChannel = new HttpChannel();
				}
				else {
					throw new UriFormatException();
				}

				String uri;
				this.failoverMessageSink = theChannel.CreateMessageSink(this.failoverUrl, null, out uri);

				this.configuredForFailover = true;

				// find the number of tries
				try {
					if (failoverTries != null) {
						// A value that is not a number keeps the previous numTries; an
						// out-of-range value throws OverflowException, which is not caught here.
						this.numTries = Int32.Parse(failoverTries);
					}
				} catch (FormatException) {
					// no-op - numTries is defaulted
				}
			} catch (UriFormatException) {
				// Also catches the UriFormatException thrown by GeneralizedURI, so every bad
				// failover URL is reported with the URL included.
				throw new UriFormatException(Messages.getMessage("FAILOVERCONTROLLER_3") + " " + failoverUrl);
			}
		}

		/// <summary>
		/// Fail over deterministically.
		/// </summary>
		/// <returns>True if already failed over before this call, false otherwise.</returns>
		internal bool failOver() {

			bool lockTaken = false;

			bool retVal;
			try {
				Monitor.Enter(this.failoverLock, 
					ref lockTaken);

				// The value is captured before the switch so the caller can tell whether this call
				// made the change.
				retVal = this.failedOver;

				// Only the first call switches; later calls leave the failover sink active until
				// resetController runs.
				if (!this.failedOver) {
					this.activeUrl = this.failoverUrl;
					this.activeMessageSink = this.failoverMessageSink;
					this.failedOver = true;
				}
			} finally {
				if (lockTaken) {
					Monitor.Exit(failoverLock);
				}
			}

			return retVal;
		}

		public static void resetFailover(String name) {
			FailoverController toReset = (FailoverController)nameControllerMap[name];

			if (toReset == null) {
				// Only names that went through initializeController are in the map, so resetting
				// an unknown name throws.
				throw new FailoverResetException(Messages.getMessage("FAILOVERCONTROLLER_1") + " " + name);
			}
			toReset.resetController();
		}

		private void resetController() {

			bool lockTaken = false;

			try {
				Monitor.Enter(failoverLock, 
					ref lockTaken);
				failedOver = false;
				// Restores the primary sink and URL together under the lock so Invoke never pairs
				// one server's URL with the other's sink.
				activeMessageSink = this.primaryMessageSink;
				activeUrl = this.primaryUrl;
			} finally {
				if (lockTaken) {
					Monitor.Exit(this.failoverLock);
				}
			}
		}

		/// <summary>
		/// Associates a FailoverProxy with a FailoverController.
		/// </summary>
		/// <param name="theProxy">The TransparentProxy.</param>
		/// <param name="theController">The FailoverController for the TransparentProxy.</param>
		internal static void register(Object theProxy, FailoverController theController) {

			lock (failoverProxyRegistry) {
				failoverProxyRegistry.Remove(theProxy);
				failoverProxyRegistry.Add(theProxy, theController);
			}
		}

		/// <summary>
		/// Initialize a controller.
		/// </summary>
		/// <param name="name">The name of the .NET proxy, as registered by the .NET side.</param>
		internal static void initialize(Object theProxy, String theUrl, String name) {
			FailoverController theController;
			failoverProxyRegistry.TryGetValue(theProxy, out theController);
			// On Mono a proxy may be unregistered and is skipped; elsewhere a missing controller
			// causes a NullReferenceException on the next line.
			if (theController == null && MonoDetector.IsOnMono) {
				return;
			}
			theController.initializeController(theUrl, name);
		}

        /// <summary>
        /// Initialize a controller.
        /// </summary>
        internal static void initialize(Object theProxy) {
            // Requires that a controller was already initialized under "default"; it reuses that
            // controller's active URL as the primary URL.
            FailoverController theController = (FailoverController)nameControllerMap["default"];
            String theUrl = theController.ActiveUrl;

            FailoverController foController;
            failoverProxyRegistry.TryGetValue(theProxy, out foController);
            foController.initializeController(theUrl, "default");
        }

        internal void initializeController(String theUrl, String name) 
        {
            this.javaSideName = name;
            // Registering the same name again replaces the earlier controller, so resetFailover
            // acts only on the latest one.
            nameControllerMap[name] = this;

            // Runs before the primary channel is set up, so an invalid failover URL throws before
            // the primary sink exists.
            configureFromFile(name);

            this.primaryUrl = theUrl;

            GeneralizedURI primaryURI = new GeneralizedURI(this.primaryUrl);

            IChannelSender theChannel = null;
            if (primaryURI.Scheme == "jtcp") {
                // Uses channels already registered by name; if one is missing, GetChannel returns
                // null and CreateMessageSink throws.
                theChannel = (IChannelSender) ChannelServices.GetChannel("jnbbinary");
            } else if (primaryURI.Scheme == "http") {
                theChannel = (IChannelSender) ChannelServices.GetChannel("http");
            } else if (primaryURI.Scheme == "https") {
                theChannel = (IChannelSender) ChannelServices.GetChannel ("http");
            } else if (primaryURI.Scheme == "sharedmem") {
                theChannel = (IChannelSender)ChannelServices.GetChannel("sellebexdmem");
            } else {
                throw new UriFormatException(Messages.getMessage("FAILOVERCONTROLLER_2") + " " + primaryURI.Scheme);
            }

            String uri;
            this.primaryMessageSink = theChannel.CreateMessageSink(this.primaryUrl, null, out uri);

            // Setting the active sink last releases any Invoke calls spinning while
            // ActiveMessageSink is null.
            activeMessageSink = primaryMessageSink;
            activeUrl = primaryUrl;
        }
        		
		/// <summary>
		/// Polls the java side to see if its current partner .NET side is
		/// still available.
		/// </summary>
		public static void checkFailover() {
			foreach (String name in JavaSides.servers()) {
				checkFailover(name);
			}
		}

		public static void checkFailover(String name) {
			IJNBDispatcher dispatcher = JavaSides.getDispatcher(name);
			if (dispatcher == null) {
				// Any server name without a dispatcher stops the loop in the parameterless
				// overload, so the remaining servers are not polled.
				throw new System.Runtime.Remoting.RemotingException(Messages.getMessage("FAILOVERCONTROLLER_4") + " " + name);
			}
			dispatcher.poll();
		}

	}
}
