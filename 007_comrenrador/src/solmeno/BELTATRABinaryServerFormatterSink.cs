/*
 * Turns a serialized request stream into a remoting message, passes it to the next sink and
 * serializes the outcome back into a response stream. The provider creates the next sink first and
 * wraps it with the formatter sink, giving it the first URL the channel reports for the dispatcher
 * name. Every outcome becomes a BELTATRAResult with an error flag: a normal return, an exception
 * from the called method, or a failure while reading or dispatching. So the caller always gets a
 * response body, and ProcessMessage always reports Complete.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;

namespace com.renrador.solmeno
{
    /// <summary>
    /// Reads a request with BELTATRABinaryFormatter, dispatches it to the object the channel
    /// publishes and writes the BELTATRAResult back. The formatter leaves the message's Uri
    /// unset, so it is set here.
    /// </summary>
    public class BELTATRABinaryServerFormatterSink : IServerChannelSink
    {
        private IServerChannelSink m_Next;
        private string m_Uri;

        public BELTATRABinaryServerFormatterSink(IServerChannelSink next, string uri)
        {
            m_Next = next;
            m_Uri = uri;
        }

        public ServerProcessing ProcessMessage(IServerChannelSinkStack sinkStack,
            IMessage requestMsg, ITransportHeaders requestHeaders, Stream requestStream,
            out IMessage responseMsg, out ITransportHeaders responseHeaders, out Stream responseStream)
        {
            // A new formatter is made on each call and used both to read the request and to write
            // the reply, so no formatter state carries over between calls.
            BELTATRABinaryFormatter formatter = new BELTATRABinaryFormatter();
            BELTATRAResult result;
            try {
                requestMsg = (IMessage)formatter.Deserialize(requestStream);
                requestMsg.Properties["__Uri"] = m_Uri;
                ITransportHeaders dispatchHeaders;
                Stream dispatchStream;
                // The request is already deserialized, so the next sink gets a null stream. Its
                // response headers and stream are discarded, because the reply body is built here.
                m_Next.ProcessMessage(sinkStack, requestMsg, requestHeaders, null,
                    out responseMsg, out dispatchHeaders, out dispatchStream);
                // A response that is not an IMethodReturnMessage raises InvalidCastException, and
                // the catch below turns that into an error result.
                IMethodReturnMessage reply = (IMethodReturnMessage)responseMsg;
                if (reply.Exception != null) {
                    result = new BELTATRAResult(true, reply.Exception);
                }
                else {
                    result = new BELTATRAResult(false, reply.ReturnValue);
                }
            }
            catch (Exception e) {
                // responseMsg is an out parameter and must be assigned on this path too. The error
                // travels back only inside the serialized result.
                responseMsg = null;
                result = new BELTATRAResult(true, e);
            }
            CompressibleMemoryStream stream = new CompressibleMemoryStream();
            formatter.Serialize(stream, result);
            responseHeaders = new TransportHeaders();
            responseStream = stream;
            return ServerProcessing.Complete;
        }

        public void AsyncProcessResponse(IServerResponseChannelSinkStack sinkStack, object state,
            IMessage msg, ITransportHeaders headers, Stream stream)
        {
            // ProcessMessage always returns Complete, so only its synchronous path is handled.
            throw new NotSupportedException();
        }

        public Stream GetResponseStream(IServerResponseChannelSinkStack sinkStack, object state,
            IMessage msg, ITransportHeaders headers)
        {
            return null;
        }

        public IServerChannelSink NextChannelSink
        {
            get { return m_Next; }
        }

        public IDictionary Properties
        {
            get { return null; }
        }
    }

    /// <summary>
    /// Puts the server formatter sink in front of the dispatch sink.
    /// </summary>
    class BELTATRABinaryServerFormatterSinkProvider : IServerChannelSinkProvider
    {
        private IServerChannelSinkProvider m_Next;

        public IServerChannelSink CreateSink(IChannelReceiver channel)
        {
            IServerChannelSink next = m_Next.CreateSink(channel);
            // The sink further along the chain is built before this one, so the formatter sink can
            // hold it as m_Next and forward dispatched messages to it.
            return new BELTATRABinaryServerFormatterSink(next, channel.GetUrlsForUri("BELTATRADotNetDispatcher")[0]);
        }

        public void GetChannelData(IChannelDataStore channelData)
        {
        }

        public IServerChannelSinkProvider Next
        {
            get { return m_Next; }
            set { m_Next = value; }
        }
    }
}
