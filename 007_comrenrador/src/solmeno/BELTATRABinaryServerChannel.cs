using System;
using System.Collections;
using System.Runtime.Remoting.Channels;
using System.Threading;

namespace com.renrador.solmeno
{
    /// <summary>
    /// Server side of the channel: listens on "port" with the TCP transport sink and its
    /// ListenerWorkers, and hands each request to the server formatter sink. Like the framework's
    /// own server channels, it starts listening as soon as it is built.
    /// </summary>
    public class BELTATRABinaryServerChannel : IChannelReceiver
    {
        #region Member Variables
        private string m_ChannelName = "jnbbinary";
        private int m_ChannelPriority = 1;
        private int m_Port;
        private bool m_useSSL = false;
        private bool m_useIPv6 = false;
        private string m_certificateLocation = null;
        private ChannelDataStore m_ChannelData;
        private BELTATRATcpServerTransportSink m_TransportSink;
        private Thread m_ListenerThread;
        #endregion

        #region Constructors
        public BELTATRABinaryServerChannel(IDictionary properties, IServerChannelSinkProvider sinkProvider)
        {
            foreach (DictionaryEntry entry in properties) {
                switch ((String)entry.Key) {
                    case "name":
                        m_ChannelName = (string)entry.Value;
                        break;
                    case "priority":
                        m_ChannelPriority = Convert.ToInt32(entry.Value);
                        break;
                    case "port":
                        m_Port = Int32.Parse((string)entry.Value);
                        break;
                    case "J2NUseSSL":
                        m_useSSL = Boolean.Parse((string)entry.Value);
                        break;
                    case "J2NUseIPv6":
                        m_useIPv6 = Boolean.Parse((string)entry.Value);
                        break;
                    case "certificateLocation":
                        m_certificateLocation = (string)entry.Value;
                        break;
                }
            }
            if (sinkProvider == null) {
                sinkProvider = new BELTATRABinaryServerFormatterSinkProvider();
            }
            m_ChannelData = new ChannelDataStore(new string[] { "jtcp://localhost:" + m_Port });
            IServerChannelSink formatterSink = ChannelServices.CreateServerChannelSinkChain(sinkProvider, this);
            m_TransportSink = new BELTATRATcpServerTransportSink(formatterSink, m_Port, m_useSSL, m_certificateLocation, m_useIPv6);
            StartListening(null);
        }
        #endregion

        #region Implementation of IChannelReceiver
        public string ChannelName
        {
            get { return m_ChannelName; }
        }

        public int ChannelPriority
        {
            get { return m_ChannelPriority; }
        }

        public string Parse(string url, out string objectURI)
        {
            return BELTATRABinaryChannelHelper.Parse(url, out objectURI);
        }

        public object ChannelData
        {
            get { return m_ChannelData; }
        }

        public string[] GetUrlsForUri(string objectURI)
        {
            if (!objectURI.StartsWith("/")) {
                objectURI = "/" + objectURI;
            }
            return new string[] { m_ChannelData.ChannelUris[0] + objectURI };
        }

        /// <summary>
        /// The accept loop runs on a background thread; the caller returns once the port listens
        /// (a port that can't be had ends the loop with its SocketException).
        /// </summary>
        public void StartListening(object data)
        {
            if (m_ListenerThread != null) {
                return;
            }
            m_ListenerThread = new Thread(new ThreadStart(m_TransportSink.ListenAndProcessMessage));
            m_ListenerThread.IsBackground = true;
            m_ListenerThread.Start();
            while (m_ListenerThread.IsAlive && !m_TransportSink.listening.WaitOne(10)) {
            }
        }

        /// <summary>
        /// Stops the accept loop and frees the port.
        /// </summary>
        public void StopListening(object data)
        {
            if (m_ListenerThread == null) {
                return;
            }
            m_TransportSink.stopListening();
            m_ListenerThread.Join();
            m_ListenerThread = null;
        }
        #endregion
    }
}
