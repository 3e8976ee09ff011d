/*
 * Client-side sender that builds the sink chain for outgoing calls and hands out a sink for each
 * recognized URL. The constructor reads name, priority and SSL from the properties before
 * SetupClientChannel runs, because the SSL flag is fixed into the transport provider at setup.
 * With no supplied chain it installs formatter then TCP transport; otherwise it appends the TCP
 * transport to the supplied chain. CreateMessageSink asks the head provider for a sink only when
 * the shared jtcp parser recognizes the target.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting;
using System.Collections;
using System.Runtime.Serialization.Formatters;

namespace com.renrador.solmeno
{
    public class BELTATRABinaryClientChannel : IChannelSender
    {
        #region Member Variables
        /// <summary>
        /// Read only by SetupClientChannel; changing it after construction has no effect on the
        /// transport.
        /// </summary>
        private bool m_useSSL = false;

        private string m_ChannelName = "jnbbinary";
        private int m_ChannelPriority = 1;

        private IClientChannelSinkProvider m_ClientProvider = null;
        #endregion

        #region Constructors

        public BELTATRABinaryClientChannel()
        {
            SetupClientChannel();
        }

        public BELTATRABinaryClientChannel(IDictionary properties, IClientChannelSinkProvider sinkProvider)
        {
            // parse properties
            if (properties != null) {
                foreach (DictionaryEntry entry in properties) {
                    // Keys must be strings or this cast throws; keys other than the three handled
                    // ones are ignored.
                    String strKey = (String)entry.Key;
                    switch (strKey) {
                        case "name":
                            m_ChannelName = (string)entry.Value;
                            break;
                        case "priority":
                            // The value may be an int or a string from a config file; both are
                            // converted.
                            m_ChannelPriority = Convert.ToInt32(entry.Value);
                            break;
                        case "N2JUseSSL":
                            // The value must be a string such as "true" or "False"; a non-string
                            // fails the cast and other text makes Boolean.Parse throw.
                            m_useSSL = Boolean.Parse((string)entry.Value);
                            break;
                        default:
                            break;
                    }
                }
            }
            // Stored before setup so that SetupClientChannel appends the transport to this chain
            // instead of building the default one.
            m_ClientProvider = sinkProvider;

            SetupClientChannel();
        }

        #endregion

        #region Implementation of IChannelSender
        public IMessageSink CreateMessageSink(
            String url,
            object remoteChannelData,
            out String objectURI)
        {
            objectURI = null;
            String strUri = null;

            // if url is not null, try to parse
            if (url != null) strUri = Parse(url, out objectURI);
            // if url is null and data not null
            else if (remoteChannelData != null &&
                     remoteChannelData is IChannelDataStore) {
                IChannelDataStore channelData = (IChannelDataStore)remoteChannelData;
                // Only the first advertised URI is tried; on success url is replaced by it so the
                // sink targets that address.
                strUri = Parse(channelData.ChannelUris[0], out objectURI);
                if (strUri != null) url = channelData.ChannelUris[0];
            }

            // if got uri from the url, use it
            if (strUri != null) {
                // The head provider builds the whole sink stack; in the default chain the
                // formatter provider first creates the transport sink, then wraps it. The head
                // sink must also be an IMessageSink for this cast.
                return (IMessageSink)m_ClientProvider.CreateSink(this, url, remoteChannelData);
            }

            // fail to create sink
            objectURI = "";
            return null;
        }

        public String Parse(String url, out String objectURI)
        {
            return BELTATRABinaryChannelHelper.Parse(url, out objectURI);
        }
        #endregion

        #region Implementation of IChannelSender (IChannel base)
        public String ChannelName
        {
            get
            {
                return m_ChannelName;
            }
        }

        public int ChannelPriority
        {
            get
            {
                return m_ChannelPriority;
            }
        }
        #endregion

        #region Helper setup methods
        private void SetupClientChannel()
        {
            if (m_ClientProvider == null)  // add default client providers
            {
                m_ClientProvider = new BELTATRABinaryClientFormatterSinkProvider();
                m_ClientProvider.Next = new BELTATRATcpClientTransportSinkProvider(m_useSSL);
            }
            else  // add default client providers to end of list
            {
                // A supplied chain keeps its providers, and the TCP transport is added at its
                // tail.
                AddClientProviderToChain(m_ClientProvider, new BELTATRATcpClientTransportSinkProvider(m_useSSL));
            }
        }

        private static void AddClientProviderToChain(
            IClientChannelSinkProvider clientChain,
            IClientChannelSinkProvider clientProvider)
        {
            // Walks to the last provider so the new one is linked after it.
            while (clientChain.Next != null)
                clientChain = clientChain.Next;

            clientChain.Next = clientProvider;
        }
        #endregion
    }
}
