/*
 * Pools outgoing TCP or SSL connections for one client sink so that requests reuse open sockets.
 * newInstance takes a pooled client or connects a new one, and release puts the client back and
 * arms a one-shot timer. If that timer fires while the client is still idle in the pool,
 * tcpClientCloser closes it. All pool changes happen under a lock on openClients. A static list of
 * factories lets reset empty every pool at once, and each factory then raises its FactoryReset
 * event. The idle timeout and the no-delay flag are static, so the last factory to read
 * configuration sets them for all factories.
 */
using System.Collections;
using System;

using System.Net;
using System.Net.Sockets;

using System.Threading;

using System.Configuration;

using System.IO;

namespace com.renrador.solmeno
{    
    /// This class keeps track of outgoing TCP connections so that they can be reused
    /// Each client transport sink has its own instance of this class
    public class TcpClientFactory
    {	
        /// <summary>
        /// Registers the factory for reset before reading configuration, so registration happens
        /// even when the section is missing.
        /// </summary>
        public TcpClientFactory(bool useSSL)
        {
            tcpClientFactories.Add(this);
            m_useSSL = useSSL;
            releaser = new TimerCallback(tcpClientCloser);

            IDictionary entries = (IDictionary)ConfigurationManager.GetSection("renrador/tcpNoDelay");

            // if the config section doesn't exist, just default all values and quit
            if (entries == null)
            {
                // Without the section, no-delay is on and the idle timeout keeps its current
                // static value.
                nodelay = true;
                return;
            }

            // does the config section exist but doesn't include nodelay element
            string nodelayValue = (string)entries["noDelay"];
            if (nodelayValue == null)
            {
                // Falls back to an appSettings key when the section lacks a noDelay entry.
                nodelayValue = ConfigurationManager.AppSettings["RenraDor_TCP_NoDelay"];
            }

            // Only the text false, in any case, turns no-delay off; any other value or no value
            // leaves it on.
            if (nodelayValue != null && nodelayValue.ToLower().Equals("false"))
            {
                nodelay = false;
            }
            else
            {
                nodelay = true;
            }

            string timeoutValue = (string) entries["dotNetTimeout"];
            try
            {
                // A missing or non-numeric dotNetTimeout makes Parse throw, and the catch keeps
                // the previous timeout.
                int timeout = int.Parse(timeoutValue);

                // disable
                if (timeout == 0)
                {
                    // A value of 0 becomes -1, Timeout.Infinite, so released clients are never
                    // closed by the idle timer.
                    dotNetTimeout = -1;
                }
                else
                {
                    dotNetTimeout = timeout;
                }            
            }
            catch (System.Exception)
            {
            }
        }

        internal static int DotNetTimeout
        {
            get { return dotNetTimeout; }
            set { dotNetTimeout = value; }
        }

        public static bool NoDelay
        {
            get { return nodelay; }
        }

        // Declare the delegate (if using non-generic pattern).
        public delegate void FactoryResetHandler();
        
        // Declare the event.
        public event FactoryResetHandler FactoryReset;

        /// <summary>
        /// Reaches every factory that the constructor added to the static list.
        /// </summary>
        public static void reset()
        {
            foreach (TcpClientFactory factory in tcpClientFactories)
            {
                factory.resetOneFactory();
            }
        }

        /// Clear out all the clients so the next interaction will reconnect
        private void resetOneFactory()
        {
            lock (openClients)
            {
                // The timers are dropped from the map without being disposed.
                openClients.Clear();
                clientTimerMap.Clear();
            }

            // Subscribers run after the lock is released.
            if (FactoryReset != null)
            {
                FactoryReset();
            }
        }
		
        public static void incrMaxClients()
        {
            maxClients++;
        }

        public static void decrMaxClients()
        {
            maxClients--;
        }

        public TcpClient newInstance(IPEndPoint theEndPoint, string host)
        {
            TcpClient tcpClient = null;
            
            lock (openClients)
            {
                if (openClients.Count > 0)
                {
                    // Takes the oldest released client first.
                    tcpClient = (TcpClient) openClients[0];

                    Timer timer = (Timer) clientTimerMap[tcpClient];

                    try
                    {
                        if (timer != null)
                        {                        
                            // Stops the idle timer so the client is not closed while a request is
                            // using it.
                            timer.Change(Timeout.Infinite, Timeout.Infinite);
                        }
                        else
                        {
                            clientTimerMap[tcpClient] = new Timer(releaser, tcpClient, Timeout.Infinite, Timeout.Infinite);
                        }
                    }
                    catch (System.ObjectDisposedException)
                    {
                        // A disposed timer is replaced with a new, stopped one.
                        clientTimerMap[tcpClient] = new Timer(releaser, tcpClient, Timeout.Infinite, Timeout.Infinite);
                    }

                    openClients.RemoveAt(0);
                }
                else
                {
                    if (m_useSSL)
                    {
                        tcpClient = new SslTcpClient(host, theEndPoint.AddressFamily);
                    }
                    else
                    {
                        tcpClient = new TcpClient(theEndPoint.AddressFamily);
                    }

                    tcpClient.NoDelay = NoDelay;

                    clientTimerMap[tcpClient] = new Timer(releaser, tcpClient, Timeout.Infinite, Timeout.Infinite);

                    // The connect happens while the lock is held, so other callers wait until it
                    // finishes; if it fails, the new client is in the timer map but not in the
                    // pool.
                    tcpClient.Connect(theEndPoint);
                    numClients++;
                }
            }

            return tcpClient;
        }
        
        /// Called when we get an InvalidOperationException when trying to get the stream of a client.
        /// The old client is closed and a new one is connected.
        public TcpClient forceNewInstance(IPEndPoint theEndPoint, string host, TcpClient oldClient)
        {
            lock (openClients)
            {
                // The old client is not in the pool, because newInstance removed it, so only its
                // stream and socket need closing.
                if (oldClient != null)
                {
                    try
                    {
                        Stream theStreamForNetworkStream;
                        if (m_useSSL)
                        {
                            // For an SSL client this can start a handshake just to obtain a stream
                            // that is then closed.
                            theStreamForNetworkStream = ((SslTcpClient) oldClient).getSSLStream();
                        }
                        else
                        {
                            theStreamForNetworkStream = oldClient.GetStream();
                        }

                        if (theStreamForNetworkStream != null)
                        {
                            theStreamForNetworkStream.Close();
                        }
                    }
                    catch (InvalidOperationException)
                    {
                        // the old client has no usable stream to close
                    }

                    // The old client is closed even when its stream could not be obtained.
                    oldClient.Close();
                }
                
                TcpClient tcpClient;
                if (m_useSSL)
                {
                    tcpClient = new SslTcpClient(host, theEndPoint.AddressFamily);
                }
                else
                {
                    tcpClient = new TcpClient(theEndPoint.AddressFamily);
                }

                tcpClient.NoDelay = NoDelay;
                
                // The timer is created stopped and is armed only when the new client is released.
                clientTimerMap[tcpClient] = new Timer(releaser, tcpClient, Timeout.Infinite, Timeout.Infinite);
                tcpClient.Connect(theEndPoint);

                return tcpClient;
            }
        }

        // only called when we haven't heard from this client in awhile
        private void tcpClientCloser(object theClientObj)
        {
            // Runs on a timer thread, so it takes the same lock as newInstance and release.
            TcpClient tcpClient = (TcpClient) theClientObj;

            lock (openClients)
            {
                // -1 means a newInstance call took the client after the timer fired, so it is left
                // open.
                int index = openClients.IndexOf(tcpClient);

                // -1 means it's been reused.
                if (index != -1)
                {
                    openClients.RemoveAt(index);
                    // Counts the closed connection out of the clients this factory has opened.
                    numClients--;
                    Timer timer = (Timer) clientTimerMap[tcpClient];
                    clientTimerMap.Remove(tcpClient);

                    Stream theStreamForNetworkStream;
                    if (m_useSSL)
                    {
                        theStreamForNetworkStream = ((SslTcpClient) tcpClient).getSSLStream();
                    }
                    else
                    {
                        theStreamForNetworkStream = tcpClient.GetStream();
                    }

                    if (theStreamForNetworkStream != null)
                    {
                        theStreamForNetworkStream.Close();
                    }

                    tcpClient.Close();
                    timer.Change(Timeout.Infinite, Timeout.Infinite);
                    // The timer is stopped and disposed only after the client is closed, so this
                    // callback does not run again for this client.
                    timer.Dispose();
                    Monitor.Pulse(openClients);
                }
            }
        }

        /// <summary>
        /// The caller must not use the client after this call; it may be handed to another request
        /// or closed when its timer fires.
        /// </summary>
        public void release(TcpClient tcpClient)
        {
            lock (openClients)
            {
                openClients.Add(tcpClient);
                Timer timer = (Timer) clientTimerMap[tcpClient];
                if (timer == null)
                {
                    timer = new Timer(releaser, tcpClient, Timeout.Infinite, Timeout.Infinite);
                    clientTimerMap[tcpClient] = timer;
                }
                // One-shot timer: with the default 5000, a client that stays unused for 5 seconds
                // is closed by tcpClientCloser.
                timer.Change(dotNetTimeout, Timeout.Infinite);
                Monitor.Pulse(openClients);
            }
        }
        
        /// <summary>
        /// Changed only by incrMaxClients and decrMaxClients.
        /// </summary>
        private static int maxClients = MAX_CLIENTS;
        // timeout in milisecs
        private static int dotNetTimeout = DOTNETTIMEOUT_DEFAULT;
        private static bool nodelay = true;

        /// <summary>
        /// Reset goes through this list, which holds every factory the constructor registered.
        /// </summary>
        private static ArrayList tcpClientFactories = new ArrayList();

        private int numClients; // num currently serving.
        
	    private const int MAX_CLIENTS = 100;	
		
        // default five seconds
        private const int DOTNETTIMEOUT_DEFAULT = 5000;

        /// <summary>
        /// The pool of idle clients and also the lock guarding the pool and the timer map.
        /// </summary>
        private ArrayList openClients = new ArrayList();
        /// <summary>
        /// Maps each client to its idle timer.
        /// </summary>
        private Hashtable clientTimerMap = new Hashtable();
        private bool m_useSSL;

        /// <summary>
        /// Built once per factory so that every timer calls back into this factory's pool.
        /// </summary>
        private TimerCallback releaser;
    }
}
