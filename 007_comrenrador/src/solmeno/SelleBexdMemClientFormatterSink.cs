using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;

		
namespace com.renrador.solmeno
{
	/// <summary>
	///  SelleBexdMemClientFormatterSink (Client)
	/// </summary>	
	// description: 
	//	Ecah channel is composed of two sinks dealing with the transport and
	//	formater details. This is the formatter sink. It serializes the message, calls
	//	the underlying transport sink and when the call comes back, it 
	//	deserializes the results and distributes them.
	internal class SelleBexdMemClientFormatterSink : IClientFormatterSink
	{
		private IMessageSink			_NextMessageSink;
		private IClientChannelSink		_NextChannelSink;

		/// <summary>
		/// C'tor
		/// </summary>
		public SelleBexdMemClientFormatterSink(IClientChannelSink next)
		{
			_NextChannelSink = next;
		}

		/// <summary>
		/// IClientChannelSink implementation
		/// </summary>
		#region IClientChannelSink
		public System.Collections.IDictionary Properties
		{
			get {return null;}
		}

		public IClientChannelSink NextChannelSink
		{
			get {return _NextChannelSink;}
		}

		public void AsyncProcessRequest(
			IClientChannelSinkStack	sinkStack,
			IMessage				msg,
			ITransportHeaders		headers,
			Stream					stream)
		{	
			throw new NotSupportedException();
		}

		public void AsyncProcessResponse(
			IClientResponseChannelSinkStack	sinkStack,
			object							state,
			ITransportHeaders				headers,
			Stream							stream)
		{
			throw new NotSupportedException();
		}

		public System.IO.Stream GetRequestStream(
			IMessage				msg,
			ITransportHeaders		headers)
		{
			throw new NotSupportedException();
		}

		public void ProcessMessage(
			IMessage				msg,
			ITransportHeaders		requestHeaders,
			Stream					requestStream,
			out ITransportHeaders	responseHeaders,
			out Stream				responseStream)
		{
			throw new NotSupportedException();
		}
		#endregion

		#region IMessageSink properties

		public IMessageSink NextSink
		{
			get {return _NextMessageSink;}
		}
		#endregion

		/// <summary>
		/// IMessageSink implementation (Methods being called by CLR)
		/// </summary>
		#region IMessageSink

		public IMessageCtrl AsyncProcessMessage(
			IMessage msg, 
			IMessageSink replySink)
		{				
			throw new NotSupportedException();
		}

		/// <summary>
		/// Only synchronous calls are supported; every other entry point throws
		/// NotSupportedException.
		/// </summary>
		public IMessage SyncProcessMessage(IMessage msg)
		{
			//Serialize the message using .NET's formatter.
			ITransportHeaders headers = new TransportHeaders();
			// A sink further down may supply its own stream; otherwise a 1024-byte initial memory
			// buffer is used.
			Stream requestStream = _NextChannelSink.GetRequestStream(msg, headers);
			if(requestStream == null) 
			{
				//no higher sinks want to do something, so:
				requestStream = new MemoryStream(1024);
			}
			BELTATRABinaryFormatter b4Transport = new BELTATRABinaryFormatter();
			b4Transport.Serialize(requestStream, msg);

			ITransportHeaders wastedHeaders = null;
			Stream responseStream = null;
			// Response headers from the transport are ignored; only the response stream is read.
			_NextChannelSink.ProcessMessage(msg, headers, requestStream, out wastedHeaders, out responseStream);
			requestStream.Close();

			// The response must deserialize to a BELTATRAResult, or the cast throws.
			BELTATRAResult res = (BELTATRAResult)b4Transport.Deserialize(responseStream);
			responseStream.Close();

			IDictionary d = msg.Properties;
			LogicalCallContext ctx = (LogicalCallContext)d["__CallContext"];

			ReturnMessage retMsg = null;
			// A Java-side exception is turned into a faulted return so the caller sees it thrown
			// from the proxy call.
			if(res.isException()) 
			{				
				retMsg = new ReturnMessage((Exception)(res.getResultObj()), (IMethodCallMessage)msg);
			}
			else
			{
				// No out parameters are returned; the call context from the request is passed back
				// with the result.
				retMsg = new ReturnMessage(res.getResultObj(),
					new object[0], 0, ctx, (IMethodCallMessage)msg);
			}

			return retMsg;
		}

		#endregion	// IMessageSink
	}

}
