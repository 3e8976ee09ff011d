/*
 * Client formatter sink that turns a remoting method call into one synchronous request. It
 * serializes the call message with the binary formatter and passes the bytes to the next channel
 * sink, then deserializes the reply into a result object. That result is wrapped in a
 * ReturnMessage, either as a thrown exception or as a return value with no out arguments. Every
 * asynchronous and stream-level entry point throws NotSupportedException, so SyncProcessMessage is
 * the only path that carries calls.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters;

namespace com.renrador.solmeno
{
    class BELTATRABinaryClientFormatterSink :
        IClientFormatterSink
    {
        #region Member Variables
        private IClientChannelSink _NextChannelSink;
        private IMessageSink _NextMessageSink;
        #endregion

        #region Constructor
        public BELTATRABinaryClientFormatterSink(IClientChannelSink next)
        {
            _NextChannelSink = next;
        }
        #endregion //Constructor

        #region Implementation of IClientChannelSink
        public IDictionary Properties
        {
            get { return null; }
        }

        public IClientChannelSink NextChannelSink
        {
            get { return _NextChannelSink; }
        }

        public void AsyncProcessRequest(
            IClientChannelSinkStack sinkStack,
            IMessage msg,
            ITransportHeaders headers,
            Stream stream)
        {
            // Only synchronous message calls are handled; asynchronous and stream-based requests
            // are rejected.
            throw new NotSupportedException();
        }

        public void AsyncProcessResponse(
            IClientResponseChannelSinkStack sinkStack,
            Object state,
            ITransportHeaders headers,
            Stream stream)
        {
            throw new NotSupportedException();
        }

        public Stream GetRequestStream(IMessage msg, ITransportHeaders headers)
        {
            throw new NotSupportedException();
        }

        public void ProcessMessage(
            IMessage msg,
            ITransportHeaders requestHeaders,
            Stream requestStream,
            out ITransportHeaders responseHeaders,
            out Stream responseStream)
        {
            throw new NotSupportedException();
        }
        #endregion //Implementation of IClientChannelSink

        #region Implementation of IMessageSink
        public IMessageSink NextSink
        {
            get { return _NextMessageSink; }
        }

        public IMessageCtrl AsyncProcessMessage(
            IMessage msg,
            IMessageSink replySink)
        {
            throw new NotSupportedException();
        }

        public IMessage SyncProcessMessage(IMessage msg)
        {
            // call the child Sink, except we need to Serialize the msg first
            // since the lower Sink does not know how to read an IMessage
            TransportHeaders requestHeaders = new TransportHeaders();
            // The next sink may supply a stream to write into and may fill the headers; if it
            // returns null, an in-memory stream is used.
            Stream requestStream = _NextChannelSink.GetRequestStream(msg, requestHeaders);
            if (requestStream == null)
            {
                requestStream = new CompressibleMemoryStream();
            }

            // The same formatter instance serializes the request and deserializes the reply.
            BELTATRABinaryFormatter formatter = new BELTATRABinaryFormatter();
            formatter.Serialize(requestStream, msg);
            ITransportHeaders responseHeaders;
            Stream responseStream;

            _NextChannelSink.ProcessMessage(
                msg, requestHeaders, requestStream,
                out responseHeaders, out responseStream);

            // Closed only after the next sink has consumed the request bytes.
            requestStream.Close();

            // now we need to deserialize the result IMessage into an object
            // since the rest of the remoting stack does not know how to read an IMessage
            BELTATRAResult beltatraResult = (BELTATRAResult)formatter.Deserialize(responseStream);
            responseStream.Close();          

            // our last step is to convert the result object into an actual return msg
            IDictionary properties = msg.Properties;
            // The call context is taken from the outgoing message so the normal-return path can
            // hand it back to the caller.
            LogicalCallContext callContext =
                (LogicalCallContext)properties["__CallContext"];

            ReturnMessage returnMessage = null;

            if (beltatraResult.isException()) {
                // An exception result is thrown to the caller through its proxy; this path does
                // not pass the call context.
                returnMessage =
                    new ReturnMessage(
                        (Exception)beltatraResult.getResultObj(),
                        (IMethodCallMessage)msg);
            }
            else {
                // Normal return: the result object plus an empty out-argument array with count 0,
                // so ref and out parameters are not sent back.
                returnMessage =
                    new ReturnMessage(
                        beltatraResult.getResultObj(), new Object[0], 0,
                        callContext, (IMethodCallMessage)msg);
            }
            return returnMessage;
        }
        #endregion //Implementation of IMessageSink		
    }
}
