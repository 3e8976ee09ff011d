// Stand-in for the native shared-memory transport, which starts a JVM inside the .NET process
// and carries the runtime's messages to it. That native part can't be had here; these classes
// hold the places the shared-memory channels hand on to.
using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;

namespace SelleBexdMem
{
	public class SelleBexdMemServerTransportSink : IServerChannelSink
	{
		private IServerChannelSink m_Next;

		public SelleBexdMemServerTransportSink(IServerChannelSink next)
		{
			m_Next = next;
		}

		public ServerProcessing ProcessMessage(IServerChannelSinkStack sinkStack, IMessage requestMsg,
			ITransportHeaders requestHeaders, Stream requestStream, out IMessage responseMsg,
			out ITransportHeaders responseHeaders, out Stream responseStream)
		{
			return m_Next.ProcessMessage(sinkStack, requestMsg, requestHeaders, requestStream,
				out responseMsg, out responseHeaders, out responseStream);
		}

		public void AsyncProcessResponse(IServerResponseChannelSinkStack sinkStack, object state,
			IMessage msg, ITransportHeaders headers, Stream stream)
		{
			throw new NotSupportedException();
		}

		public Stream GetResponseStream(IServerResponseChannelSinkStack sinkStack, object state,
			IMessage msg, ITransportHeaders headers)
		{
			return null;
		}

		public IServerChannelSink NextChannelSink { get { return m_Next; } }

		public IDictionary Properties { get { return null; } }
	}
}

namespace TelleRel
{
	public class SelleBexdMemClientTransportSinkProvider : IClientChannelSinkProvider
	{
		private int m_mapEnums;

		public SelleBexdMemClientTransportSinkProvider(int mapEnums)
		{
			m_mapEnums = mapEnums;
		}

		public IClientChannelSink CreateSink(IChannelSender channel, string url, object remoteChannelData)
		{
			throw new RemotingException("sharedmem: " + url);
		}

		public IClientChannelSinkProvider Next
		{
			get { return null; }
			set { }
		}
	}
}

namespace com.renrador.solmeno
{
	public class SelleBexdMemServerFormatterSink : BELTATRABinaryServerFormatterSink
	{
		public SelleBexdMemServerFormatterSink(IServerChannelSink next)
			: base(next, "sharedmem://localhost/BELTATRADotNetDispatcher")
		{
		}
	}
}
