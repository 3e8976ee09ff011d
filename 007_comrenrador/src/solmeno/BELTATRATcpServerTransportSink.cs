using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Runtime.Remoting.Channels;

using System.Collections;

using System.Security.Cryptography.X509Certificates;

using com.renrador.obrabex;
using com.renrador.solmeno;
using com.renrador.solmeno.proxym;

namespace com.renrador.solmeno
{
    ///<summary>
    ///This class implements the server-side (channel) transport sink.  <code>BELTATRATcpServerTransport</code>
    ///contains a reference to it.  It creates a pool of NUM_WORKERS threads and listens for
    ///requests.  When a request comes in, it gets one of the waiting threads and listens.  
    ///</summary>
    class BELTATRATcpServerTransportSink : IServerChannelSink
    {
        // number of threads to listen with
        private const int NUM_WORKERS = 5;
        private ArrayList threads = new ArrayList();
        
        private IServerChannelSink    m_NextSink;
        private int                   m_Port; 
        private bool m_useSSL;
        private bool m_useIPv6;
        private string m_certificateLocation;
        private X509Certificate m_certificate;

        private TcpListener theListener;
		
        private bool stopped;
         		
        // to keep track of how many connections to this server were from multiple 
        // clients.  The user only owes us one license for multiple clients (if any
        // number >= 1 clients are connected from the same client)
        private class MultiClientTracker
        {
            private ProxyManager pm;
            private string theIPAddress;
            private bool isServer;
            private bool isEval;
            public bool isMultiClient;

            public bool IsServer
            {
                get
                {
                    return isServer;
                }
            }

            public bool IsEval
            {
                get
                {
                    return isEval;
                }
            }

            public bool IsMultiClient
            {
                get
                {
                    return isMultiClient;
                }
            }
            public MultiClientTracker()
            {
                // Server and trial status are read once, when the tracker is built, and do not
                // change for the listener's life.
                pm = (ProxyManager)ProxyMFactory.getInstance("PProxyManager");
                isServer = pm.isServer();
                isEval = pm.isTrial();
            }   

            public void registerIPAddress(string newIPAddress)
            {                
                // Once multi-client, later addresses are not compared.
                if (isMultiClient)
                {
                    return;
                }

                if (theIPAddress == null)
                {
                    theIPAddress = newIPAddress;
                    return;
                }

                if (!theIPAddress.Equals(newIPAddress))
                {
                    isMultiClient = true;
                }
            }
        }
        

        private static BELTATRATcpServerTransportSink instance;

        /// <summary>
        /// Set once the listener has started, so a caller can wait until the port listens.
        /// </summary>
        internal readonly ManualResetEvent listening = new ManualResetEvent(false);

        public static BELTATRATcpServerTransportSink Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Setting stopped before Stop lets the accept loop exit quietly, because the blocked
        /// AcceptTcpClient then fails and the flag is checked.
        /// </summary>
        public void stopListening()
        {
            stopped = true;
            theListener.Stop();
        }

        ///Constructs the <code>BELTATRATcpServerTransportSink</code> with an 
        ///<code>IserverChannelSink</code>, a port number, and the address used
        ///for the connection.  This constructor is only called by <code>BELTATRATcpServerTransport</code>
        public BELTATRATcpServerTransportSink(IServerChannelSink sink, int port, bool useSSL, string certificateLocation, bool useIPv6)
        {
            m_NextSink = sink;
            m_Port = port;
            m_useSSL = useSSL;
            m_certificateLocation = certificateLocation;
            m_useIPv6 = useIPv6;
            if (m_useSSL)
            {
                try
                {
                    m_certificate = X509Certificate.CreateFromCertFile(m_certificateLocation);
                }
                catch (System.Security.Cryptography.CryptographicException)
                {
                    throw new System.Runtime.Remoting.RemotingException(Messages.getMessage("JNBTCPSERVERTRANSPORTSINK_1"));
                }
            }
            else
            {
                m_certificate = null;
                
            }
            // The latest constructed sink replaces any earlier one as the static instance.
            instance = this;
        }

        ///<summary>
        ///Creates NUM_WORKERS instances of <code>ListenerWorker</code> and waits
        ///until a request comes in.  If one has it gives the TcpClient from the request
        ///to a <code>ListenerWorker</code> and waits for the next request.
        ///If the main loop gets a request and all of the <code>ListenerWorker</code> threads
        ///are busy, a new thread is created to handle the request.
        ///</summary>
        internal void ListenAndProcessMessage()
        {
            // One tracker per listen loop, so the address check covers all connections on this
            // port.
            MultiClientTracker multiClientTracker = new MultiClientTracker();
            try
            {                
                // This loop accepts (and processes) any connectiones from the client.
                theListener = null;

                try
                {
                    lock (threads)
                    {
                        // Workers are started and put in the idle list before the listener opens,
                        // so the first connection finds one waiting.
                        for (int i = 0; i < NUM_WORKERS; i++)
                        {
                            ListenerWorker theWorker = new ListenerWorker(this, threads, NUM_WORKERS, m_useSSL, m_certificate);
                            Thread theThread = new Thread(new ThreadStart(theWorker.listenerLoop));
                            theThread.IsBackground = true;
                            theThread.Start();
                            threads.Add(theWorker);
                        }
                    }

                    if (m_useIPv6)
                    {
                        theListener = new TcpListener(IPAddress.IPv6Any, m_Port);
                    }
                    else
                    {
                        theListener = new TcpListener(IPAddress.Any, m_Port);
                    }

                    theListener.Start();
                    listening.Set();

                    while (true)
                    {
                        if (stopped)
                        {
                            return;
                        }

                        TcpClient tmpClient = theListener.AcceptTcpClient();

                        // Checked again after accept, since stopListening may run while the call
                        // is blocked.
                        if (stopped)
                        {
                            return;
                        }

                        EndPoint endPoint = tmpClient.Client.RemoteEndPoint; ;
                        string theIPAddressStr = "";
                        DnsEndPoint depr = endPoint as DnsEndPoint;
                        if (depr != null)
                        {
                            theIPAddressStr = depr.Host;
                        }
                        else
                        {
                            IPEndPoint iperp = endPoint as IPEndPoint;
                            if (iperp != null)
                            {
                                theIPAddressStr = iperp.Address.ToString();
                            }
                        }
                         
                        multiClientTracker.registerIPAddress(theIPAddressStr);
                        // A second client address ends the loop unless this is a server or trial
                        // install; the abort is caught below and rethrown as the license
                        // exception.
                        if (!multiClientTracker.IsServer && !multiClientTracker.IsEval && multiClientTracker.IsMultiClient) 
                        {
                            Thread.CurrentThread.Abort(new InvalidLicenseException(Messages.getMessage("JNBTCPSERVERTRANSPORTSINK_2")));
                        }
                        
                        // threads full so launch new thread instead of handing off to existing thread
                        ListenerWorker theWorker;
                        // With no idle worker, a new thread takes the connection; this is read
                        // outside the lock, so it can change before the lock below is taken.
                        if (threads.Count == 0)
                        {
                            theWorker = new ListenerWorker(this, threads, NUM_WORKERS, m_useSSL, m_certificate);
                            Thread theThread = new Thread(new ThreadStart(theWorker.listenerLoop));

                            theThread.IsBackground = true;
                            theThread.Start();
                        }
                        else
                        {
                            lock (threads)
                            {
                                theWorker = (ListenerWorker)threads[0];
                                threads.RemoveAt(0);
                            }
                        }

                        theWorker.setTcpClient(tmpClient);
                    }
                }
                catch (ThreadAbortException tae)
                {
                    // On abort the listener is closed so the port is freed before the license
                    // exception goes up to the caller.
                    if (theListener != null)
                    {
                        theListener.Stop();
                    }

                    InvalidLicenseException ile = tae.ExceptionState as InvalidLicenseException;
                    if (ile != null)
                    {
                        throw ile;
                    }
                }
                catch (System.Threading.ThreadStateException tse)
                {
                    if (theListener != null)
                    {
                        theListener.Stop();                        
                    }

                    InvalidLicenseException ile = tse.InnerException as InvalidLicenseException;
                    if (ile != null)
                    {
                        throw ile;
                    }                        
                }                
            }
                // if this is thrown after stopListening, just shut down connection
            catch (SocketException)
            {
                if (!stopped)
                {
                    throw;
                }
            }
        }
        
        #region implementation of IServerChannelSink

        ///<summary> Not supported </summary>
        public System.IO.Stream GetResponseStream(IServerResponseChannelSinkStack sinkStack,
                                                  object state,
                                                  System.Runtime.Remoting.Messaging.IMessage msg,
                                                  ITransportHeaders headers)
        {
            throw new System.NotSupportedException();
        }

        ///<summary>Not supported</summary>
        public ServerProcessing ProcessMessage(IServerChannelSinkStack sinkStack,
                                               System.Runtime.Remoting.Messaging.IMessage requestMsg,
                                               ITransportHeaders requestHeaders,
                                               System.IO.Stream requestStream,
                                               out System.Runtime.Remoting.Messaging.IMessage responseMsg,
                                               out ITransportHeaders responseHeaders,
                                               out System.IO.Stream responseStream)
        {
            throw new NotSupportedException();
        }

        ///<summary>Not supported</summary>
        public void AsyncProcessResponse(IServerResponseChannelSinkStack sinkStack,
                                         object state,
                                         System.Runtime.Remoting.Messaging.IMessage msg,
                                         ITransportHeaders headers,
                                         System.IO.Stream stream)
        {
            throw new NotSupportedException();
        }

        ///<summary>Returns the next sink in the chain</summary>
        public IServerChannelSink NextChannelSink
        {
            get
            {
                return m_NextSink;
            }
        }

        ///<summary>Returns null</summary>
        public System.Collections.IDictionary Properties
        {
            get
            {
                return null;
            }
        }
        #endregion
    }
}
