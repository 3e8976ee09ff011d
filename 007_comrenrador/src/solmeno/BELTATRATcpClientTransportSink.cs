/*
 * Sends each remoting request synchronously over a pooled TCP or SSL connection and reads back the
 * reply. The constructor resolves the target once into a fixed endpoint and builds a private
 * TcpClientFactory that supplies and takes back the connections. ProcessMessage writes a framed
 * request: a preamble, a 4-byte length, an optional uncompressed length, then the body. It then
 * reads a reply with the same framing into a memory stream. The client goes back to the factory
 * only after a full round trip succeeds; otherwise the client is closed. Only the synchronous path
 * is implemented.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Runtime.Remoting.Channels;

using System.Net;

using System.Threading;

using com.renrador.obrabex;

namespace com.renrador.solmeno
{
    /// This class implements the client-side (channel) transport sink
    class BELTATRATcpClientTransportSink : IClientChannelSink
    {
        /// <summary>
        /// Fixed when the sink is built, so every connection, including a reconnect, goes to this
        /// one address.
        /// </summary>
        private IPEndPoint theEndPoint;
        private TcpClientFactory tcpClientFactory;
        private string host;
        private int port;
        private bool m_useSSL;

        /// Handler for the reset event of the client factory
        private void handleTcpClientFactoryReset()
        {
            // Only yields the thread when the factory's pooled clients are cleared; the sink keeps
            // no per-client state that would need resetting.
            Thread.Sleep(0);
        }

        /// <summary>
        /// The url must be absolute for Uri to parse it; only its host and port are kept.
        /// </summary>
        public BELTATRATcpClientTransportSink(string url, bool useSSL)
        {
            Uri uri = new Uri(url);
            host = uri.Host;
            port = uri.Port;
            m_useSSL = useSSL;
            tcpClientFactory = new TcpClientFactory(m_useSSL);
            // The handler is attached to this sink's own factory, so a static
            // TcpClientFactory.reset reaches it.
            tcpClientFactory.FactoryReset += new TcpClientFactory.FactoryResetHandler(handleTcpClientFactoryReset);

            // Resolve the host name.
            IPHostEntry hostEntry = Dns.Resolve(host);
                        
            // Get the IP address.
            IPAddress ipAddress = hostEntry.AddressList[0];
                        
            // Create an end point based on the info provided
            theEndPoint = new IPEndPoint(ipAddress, port);
        }

        public void AsyncProcessRequest(IClientChannelSinkStack sinkStack,
                                        System.Runtime.Remoting.Messaging.IMessage msg,
                                        ITransportHeaders headers,
                                        System.IO.Stream stream)
        {
            // Only the synchronous ProcessMessage path is available on this sink.
            throw new NotSupportedException();
        }
        
        /// <summary>
        /// Reuses a pooled client when one exists, so the request may go over a connection left
        /// open by an earlier call.
        /// </summary>
        public void ProcessMessage(System.Runtime.Remoting.Messaging.IMessage msg, ITransportHeaders requestHeaders, System.IO.Stream requestStream, 
                                   out ITransportHeaders responseHeaders, out Stream responseStream)
        {            
            // Open the connection
            TcpClient tcpClient = tcpClientFactory.newInstance(theEndPoint, host);            
                        
            // Open streams onto both the output and input stream of the 
            // TCP socket that was opened.
            Stream tmpOutputStream;
            // The input and output buffers wrap the same network or SSL stream, so writes and
            // reads share one connection.
            Stream inputStream;
            Stream theStreamForNetworkStream;
            
            try
            {
                if (m_useSSL)
                {
                    // Casting is valid because the factory creates SslTcpClient instances whenever
                    // SSL is on.
                    theStreamForNetworkStream = ((SslTcpClient)tcpClient).getSSLStream();
                }
                else
                {
                    theStreamForNetworkStream = tcpClient.GetStream();
                }

                // The 256-byte write buffer collects the preamble and lengths; nothing reaches the
                // socket until the Flush after the body.
                tmpOutputStream = new BufferedStream(theStreamForNetworkStream, 256);
                inputStream =     new BufferedStream(theStreamForNetworkStream, 64);
            }
            catch (InvalidOperationException)
            {
                // A pooled client whose stream can no longer be obtained is closed and replaced by
                // a freshly connected one; the retry uses the SSL stream when SSL is on.
                tcpClient = tcpClientFactory.forceNewInstance(theEndPoint, host, tcpClient);
                // The replacement client is not in the pool yet; it joins it only through release
                // after a successful round trip.
                theStreamForNetworkStream = m_useSSL ? ((SslTcpClient)tcpClient).getSSLStream() : tcpClient.GetStream();
                tmpOutputStream = new BufferedStream(theStreamForNetworkStream, 256);
                inputStream = new BufferedStream(theStreamForNetworkStream, 64);
            }

            // The response headers are always empty; the framing carries no headers.
            responseHeaders = new TransportHeaders();
            try
            {
                CompressibleMemoryStream cms = requestStream as CompressibleMemoryStream;
                if (cms == null)
                {
                    // The caller must pass a CompressibleMemoryStream. Any other stream is
                    // rejected before anything is written, and the client is then closed by the
                    // catch below.
                    throw new InvalidStreamException();
                }

                // The base stream is taken before the compressed case closes cms. The buffer,
                // length and uncompressed length are still read from it and from cms afterwards.
                MemoryStream compressibleRequestStream = cms.BaseStream;
         
                if (cms.IsCompressed)
                {
                    cms.Close();
                }
            
                // Write the preamble.
                BELTATRATcpTransportHelper.writePreamble(tmpOutputStream, cms.IsCompressed, false, MapEnumHelper.MapEnums);
            
                // GetBuffer returns the whole backing array, which can be longer than the data, so
                // Length bounds the write.
                byte[] requestBuffer = compressibleRequestStream.GetBuffer();
                // Example: for a 300-byte body, the frame is the 5-byte preamble, then 2C 01 00
                // 00, then the 300 bytes.
                int requestContentLength = (int) compressibleRequestStream.Length;

                BELTATRATcpTransportHelper.writeContentLength(tmpOutputStream, requestContentLength);            
                if (cms.IsCompressed)
                {
                    int uncompressedContentLength = cms.TotalUncompressedBytes;
                    BELTATRATcpTransportHelper.writeContentLength(tmpOutputStream, uncompressedContentLength);
                }

                // okay, send the request
                tmpOutputStream.Write(requestBuffer, 0, requestContentLength);
                // The flush pushes the whole request out before the read below blocks waiting for
                // the reply.
                tmpOutputStream.Flush();
                        
                // Get the response.
                bool responseIsCompressed;
                // The boolean result is not checked; a bad preamble shows up as a
                // RemotingException from inside the helper.
                BELTATRATcpTransportHelper.readPreamble(inputStream, out responseIsCompressed);
                // The reply length is read in the same little-endian form the request used.
                int totalLength = BELTATRATcpTransportHelper.readContentLength(inputStream);
                int uncompressedTotalLength = 0;
                if (responseIsCompressed)
                {
                    uncompressedTotalLength = BELTATRATcpTransportHelper.readContentLength(inputStream);
                }

                // When the reply is compressed, the returned stream holds the inflated bytes, up
                // to the uncompressed length.
                responseStream = BELTATRATcpTransportHelper.createMemoryStream(inputStream, totalLength, responseIsCompressed, uncompressedTotalLength);
                // The client goes back to the pool only after the full reply is read; if any step
                // above throws, the connection is closed instead.
                tcpClientFactory.release(tcpClient);
            }
            catch
            {
                // A failed connection is never returned to the pool, so a half-read reply cannot
                // be reused by the next call.
                tcpClient.Close();
                // The original exception is rethrown with its stack intact.
                throw;
            }
        }
        
        public void AsyncProcessResponse(IClientResponseChannelSinkStack sinkStack,
                                         object state,
                                         ITransportHeaders headers,
                                         System.IO.Stream stream)
        {
            // Asynchronous replies are not handled by this sink.
            throw new NotSupportedException();
        }

        public System.IO.Stream GetRequestStream(System.Runtime.Remoting.Messaging.IMessage msg,
                                                 ITransportHeaders headers)
        {
            // Returning null leaves the caller to build the request stream itself.
            return null;
        }

        public IClientChannelSink NextChannelSink
        {
            get
            {
                // With no next sink, this sink ends the client chain.
                return null;
            }
        }
        public System.Collections.IDictionary Properties
        {
            get
            {
                // The sink exposes no properties.
                return null;
            }
        }
    }
}
