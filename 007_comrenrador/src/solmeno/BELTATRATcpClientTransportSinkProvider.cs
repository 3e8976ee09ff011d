/*
 * Gives the remoting channel one client transport sink per CreateSink call, each with the SSL
 * setting given to the provider. The provider cannot be chained: Next is always null and setting
 * it throws.
 */
using System;
using System.Runtime.Remoting.Channels;

using com.renrador.obrabex;


namespace com.renrador.solmeno
{
    /// This class implementes the client-side transport sink provider.
    class BELTATRATcpClientTransportSinkProvider : IClientChannelSinkProvider
    {
        private bool m_useSSL;

        public BELTATRATcpClientTransportSinkProvider(bool useSSL)
        {
            m_useSSL = useSSL;
        }
        
        // Create a channel sink            
        public IClientChannelSink CreateSink(IChannelSender channel, string url, object remoteChannelData)
        {
            // A new sink, and with it a new connection pool, is made for each call; the channel
            // and remote data are ignored.
            return new BELTATRATcpClientTransportSink(url, m_useSSL);
        }

        public IClientChannelSinkProvider Next
        {
            get
            {
                return null;
            }

            set
            {
                // Chaining another provider after this one is refused.
                throw new NotSupportedException();
            }
        }
    }
}
