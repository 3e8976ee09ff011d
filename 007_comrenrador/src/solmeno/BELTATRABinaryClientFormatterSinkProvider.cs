/*
 * Client sink provider that places the formatter sink at the head of the chain. CreateSink first
 * has the next provider build its sink and then wraps it, so sinks are created from the bottom up.
 * Both constructors ignore their arguments.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting;
using System.Collections;
using System.Runtime.Serialization.Formatters;

namespace com.renrador.solmeno
{
    class BELTATRABinaryClientFormatterSinkProvider : IClientChannelSinkProvider
    {
        #region Constructors
        public BELTATRABinaryClientFormatterSinkProvider() { }
        public BELTATRABinaryClientFormatterSinkProvider(IDictionary properties, ICollection providerData) { }
        #endregion //Constructors

        #region Implementation of IClientChannelSinkProvider
        public IClientChannelSink CreateSink(
            IChannelSender channel,
            String url,
            Object remoteChannelData)
        {
            // Next must be set before this call or it throws NullReferenceException;
            // SetupClientChannel sets it to the TCP transport provider.
            IClientChannelSink next = m_Next.CreateSink(channel, url, remoteChannelData);
            IClientChannelSink sink = new BELTATRABinaryClientFormatterSink(next);

            return sink;
        }

        private IClientChannelSinkProvider m_Next;
        public IClientChannelSinkProvider Next
        {
            get { return m_Next; }
            set { m_Next = value; }
        }
        #endregion //Implementation of IClientChannelSinkProvider
    }
}
