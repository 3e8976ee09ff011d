/*
 * Combines a client channel and an optional server channel behind the remoting sender and receiver
 * interfaces. Every constructor creates the client side, but the server side exists only when the
 * three-argument constructor sees a "port" property. Sender calls go straight to the client
 * channel. Receiver calls go to the server channel when there is one, and otherwise do nothing or
 * return null. Name and priority come from the server channel whenever it exists.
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
    public class BELTATRABinaryChannel :
    IChannelSender, IChannelReceiver
    {
        #region Member Variables
        private BELTATRABinaryClientChannel m_ClientChannel = null;
        /// <summary>
        /// Null unless the three-argument constructor found a "port" key; each receiver member
        /// checks it before use.
        /// </summary>
        private BELTATRABinaryServerChannel m_ServerChannel = null;
        #endregion

        #region Constructors

        /// <summary>
        /// Client-only channel whose client side installs the default formatter plus TCP transport
        /// sink chain.
        /// </summary>
        public BELTATRABinaryChannel()
        {
            m_ClientChannel = new BELTATRABinaryClientChannel();
        }

        public BELTATRABinaryChannel(
            IDictionary properties,
            IClientChannelSinkProvider clientProviderChain)
        {
            m_ClientChannel =
                new BELTATRABinaryClientChannel(properties, clientProviderChain);
        }

        public BELTATRABinaryChannel(
            IDictionary properties,
            IClientChannelSinkProvider clientProviderChain,
            IServerChannelSinkProvider serverProviderChain)
        {
            m_ClientChannel =
                new BELTATRABinaryClientChannel(properties, clientProviderChain);
            // properties must be non-null here, unlike in the client constructor. Without a "port"
            // entry the channel stays client-only: StartListening and StopListening do nothing and
            // GetUrlsForUri returns null.
            if (properties.Contains("port")) {
                m_ServerChannel =
                    new BELTATRABinaryServerChannel(properties, serverProviderChain);
            }
        }
        #endregion

        #region Implementation of IChannelSender
        public IMessageSink CreateMessageSink(
            string url,
            object remoteChannelData,
            out string objectURI)
        {
            return
                m_ClientChannel.CreateMessageSink(
                    url,
                    remoteChannelData,
                    out objectURI);
        }
        #endregion

        #region Implementation of IChannel (IChannelSender base)
        public string ChannelName
        {
            get
            {
                // With a server channel present, its name is reported even if the client side was
                // given a different "name".
                if (m_ServerChannel != null) {
                    return m_ServerChannel.ChannelName;
                }
                else {
                    return m_ClientChannel.ChannelName;
                }
            }
        }

        public int ChannelPriority
        {
            get
            {
                if (m_ServerChannel != null) {
                    return m_ServerChannel.ChannelPriority;
                }
                else {
                    return m_ClientChannel.ChannelPriority;
                }
            }
        }

        public string Parse(string url, out string objectURI)
        {
            // Uses the same jtcp parsing as the client channel, so both sides accept the same URL
            // forms.
            return BELTATRABinaryChannelHelper.Parse(url, out objectURI);
        }
        #endregion

        #region Implementation of IChannelReceiver
        public void StartListening(object data)
        {
            if (m_ServerChannel != null) {
                m_ServerChannel.StartListening(data);
            }
        }

        public object ChannelData
        {
            get
            {
                if (m_ServerChannel != null) {
                    return m_ServerChannel.ChannelName;
                }
                else {
                    return null;
                }
            }
        }

        public void StopListening(object data)
        {
            if (m_ServerChannel != null) {
                m_ServerChannel.StopListening(data);
            }
        }

        public string[] GetUrlsForUri(string objectURI)
        {
            if (m_ServerChannel != null) {
                return m_ServerChannel.GetUrlsForUri(objectURI);
            }
            else {
                return null;
            }
        }
        #endregion
    }
}
