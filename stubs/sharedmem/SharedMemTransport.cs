// Stand-in for the native shared-memory transport, which starts a JVM inside the .NET process
// and carries the runtime's messages to it. That native part can't be had here: this stand-in
// starts the Java side stand-in (stubs/javaside) as a child JVM and carries the same messages to
// it over a loopback socket.
using System;
using System.Collections;
using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.IO;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using com.renrador.solmeno;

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
	/// <summary>
	/// Instead of a JVM inside the process, starts the Java side stand-in as a child JVM with the
	/// channel's settings (the java next to the configured jvm library, the obrabex location and
	/// class path, the jvmOptions) and carries the messages to it over a loopback socket.
	/// </summary>
	public class SelleBexdMemClientTransportSinkProvider : IClientChannelSinkProvider
	{
		private static Process javaSide;
		private static int javaSidePort;
		private static readonly object startLock = new object();

		private int m_mapEnums;

		public SelleBexdMemClientTransportSinkProvider(int mapEnums)
		{
			m_mapEnums = mapEnums;
		}

		public IClientChannelSink CreateSink(IChannelSender channel, string url, object remoteChannelData)
		{
			lock (startLock)
			{
				if (javaSide == null || javaSide.HasExited)
					startJavaSide((ISharedMemClientChannel)channel);
			}
			return new LoopbackSink(new BELTATRATcpClientTransportSinkProvider(false).CreateSink(channel,
				"jtcp://localhost:" + javaSidePort + "/BELTATRADispatcher", remoteChannelData));
		}

		/// <summary>
		/// Hands each message to the jtcp transport, in the stream that transport frames.
		/// </summary>
		private class LoopbackSink : IClientChannelSink
		{
			private IClientChannelSink m_Tcp;

			public LoopbackSink(IClientChannelSink tcp)
			{
				m_Tcp = tcp;
			}

			public Stream GetRequestStream(IMessage msg, ITransportHeaders headers)
			{
				return new CompressibleMemoryStream();
			}

			public void ProcessMessage(IMessage msg, ITransportHeaders requestHeaders, Stream requestStream,
				out ITransportHeaders responseHeaders, out Stream responseStream)
			{
				m_Tcp.ProcessMessage(msg, requestHeaders, requestStream, out responseHeaders, out responseStream);
			}

			public void AsyncProcessRequest(IClientChannelSinkStack sinkStack, IMessage msg, ITransportHeaders headers, Stream stream)
			{
				throw new NotSupportedException();
			}

			public void AsyncProcessResponse(IClientResponseChannelSinkStack sinkStack, object state, ITransportHeaders headers, Stream stream)
			{
				throw new NotSupportedException();
			}

			public IClientChannelSink NextChannelSink { get { return null; } }

			public IDictionary Properties { get { return null; } }
		}

		private static void startJavaSide(ISharedMemClientChannel settings)
		{
			string java = "java";
			// The jvm setting names the JVM library, e.g. <java home>/lib/server/libjvm.so.
			for (string dir = Path.GetDirectoryName(settings.JvmLocation); dir != null; dir = Path.GetDirectoryName(dir))
			{
				if (File.Exists(Path.Combine(dir, "bin", "java")))
				{
					java = Path.Combine(dir, "bin", "java");
					break;
				}
			}
			StringBuilder args = new StringBuilder();
			foreach (string option in settings.JvmOptions)
				args.Append(option).Append(' ');
			args.Append("-cp \"").Append(settings.ObrabexLocation).Append(Path.PathSeparator)
				.Append(settings.Classpath).Append("\" com.renrador.javaside.Server 0");
			ProcessStartInfo info = new ProcessStartInfo(java, args.ToString());
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			javaSide = Process.Start(info);
			string line;
			while ((line = javaSide.StandardOutput.ReadLine()) != null)
			{
				Match m = Regex.Match(line, @"listening on localhost:(\d+)");
				if (m.Success)
				{
					javaSidePort = Int32.Parse(m.Groups[1].Value);
					break;
				}
				Console.WriteLine(line);
			}
			if (line == null)
				throw new RemotingException("sharedmem: " + java + " " + args);
			// The Java side's own output (log4j's, for one) goes on to this console.
			Process started = javaSide;
			new Thread(() => { string l; while ((l = started.StandardOutput.ReadLine()) != null) Console.WriteLine(l); }) { IsBackground = true }.Start();
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => { try { started.Kill(); } catch (Exception) { } };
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
