using System;
using System.IO;
using System.Net.Sockets;
using System.Net.Security;
using System.Collections;
using System.Threading;
using com.renrador.obrabex;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;

namespace com.renrador.solmeno
{

    /// <summary>
    /// A pooled worker that serves one TCP client at a time on its own thread, then puts itself
    /// back into the shared pool and waits for the next client.
    /// </summary>
    class ListenerWorker
    {
        // Java port: Java only supports TCP connection, therefore, the method
        // listenerLoop does not take any parameter to specify connection type
        // since it is always TCP connection.

        ArrayList m_ThreadPool;
        TcpClient m_TcpClient;
        int m_MaxPool;
        bool m_useSSL;
        X509Certificate m_certificate;
        object objectLock = new object();

        // The Tcp sink for this worker.
        BELTATRATcpServerTransportSink m_Sink;

        /// <summary>
        /// The pool list is shared with the code that hands out workers, so every access to it
        /// locks on the list itself.
        /// </summary>
        public ListenerWorker(BELTATRATcpServerTransportSink sink, ArrayList threadPool, int maxPool, bool useSSL, X509Certificate certificate)
        {
            m_ThreadPool = threadPool;
            m_MaxPool = maxPool;
            m_Sink = sink;
            m_useSSL = useSSL;
            m_certificate = certificate;
        }

        /// <summary>
        /// Runs for the life of the worker thread. It returns only when the pool is already full
        /// after a client disconnects, or when a SocketException escapes.
        /// </summary>
        public void listenerLoop()
        {
            // Wait for incoming request and process them.
            try
            {
                // The lock is held for the whole loop. Monitor.Wait releases it while idle, which
                // lets setTcpClient get in to assign a client and pulse.
                lock (objectLock)
                {
                    while (true)
                    {
                        // A client assigned before this loop starts is served at once without
                        // waiting. The pulse from setTcpClient covers the case where the worker is
                        // already waiting.
                        if (m_TcpClient == null)
                        {
                            System.Threading.Monitor.Wait(objectLock);
                        }

                        try
                        {
                            Stream myStream;
                            if (m_useSSL)
                            {
                                // With SSL both buffered streams wrap the same SslStream, so reads and
                                // writes share one encrypted session.
                                SslStream sslStream = new SslStream(m_TcpClient.GetStream());
                                try
                                {
                                    sslStream.AuthenticateAsServer(m_certificate);
                                }
                                catch (Exception e)
                                {
                                    // A failed handshake is wrapped and rethrown. The catch below
                                    // logs it, and the worker closes this client and goes back to
                                    // the pool.
                                    throw new RemotingException(Messages.getMessage("LISTENERWORKER_1"), e);
                                }
                                myStream = sslStream;
                            }
                            else
                            {
                                myStream = m_TcpClient.GetStream();
                            }

                            // Separate buffers are used for reading and writing over the one network
                            // stream. Nothing reaches the client until the Flush at the end of each
                            // reply.
                            Stream inputStream = new BufferedStream(myStream, 4096);
                            Stream outputStream = new BufferedStream(myStream, 4096);

                            ITransportHeaders outgoingHeaders = new TransportHeaders();
                            // One sink stack is reused for every request on this connection, with this
                            // transport sink at the bottom.
                            ServerChannelSinkStack sinkStack = new ServerChannelSinkStack();
                            sinkStack.Push(m_Sink, null);

                            while (true)
                            {
                                // Sleep(0) yields the rest of the time slice before each request
                                // is read.
                                System.Threading.Thread.Sleep(0);
                                bool isCompressed;
                                // A false preamble means the client has ended the conversation,
                                // which leaves the inner loop and closes the connection.
                                if (!BELTATRATcpTransportHelper.readPreamble(inputStream, out isCompressed))
                                {
                                    break;
                                }

                                int contentLength = BELTATRATcpTransportHelper.readContentLength(inputStream);
                                int uncompressedSize = 0;
                                // When the preamble flags a compressed body, a second length
                                // follows the content length, giving the uncompressed size.
                                if (isCompressed)
                                {
                                    uncompressedSize = BELTATRATcpTransportHelper.readContentLength(inputStream);
                                }

                                MemoryStream m_incomingStream = BELTATRATcpTransportHelper.createMemoryStream(inputStream, contentLength,
                                    isCompressed, uncompressedSize);

                                IMessage msg;
                                ITransportHeaders returnHeaders;
                                Stream responseStream;

                                m_Sink.NextChannelSink.ProcessMessage(sinkStack, null, outgoingHeaders,
                                    m_incomingStream, out msg,
                                    out returnHeaders, out responseStream);
                                Stream responseStreamIn = responseStream; //tcp sink needs access to memorystream

                                // The reply is framed from CompressibleMemoryStream's members, so
                                // any other response stream type is rejected.
                                if (!(responseStreamIn is CompressibleMemoryStream))
                                {
                                    throw new InvalidStreamException();
                                }
                                CompressibleMemoryStream cms = (CompressibleMemoryStream)responseStreamIn;
                                MemoryStream ms = cms.BaseStream;
                                // Closing the wrapper here touches only its state. The base
                                // MemoryStream is still read just below.
                                if (cms.IsCompressed)
                                {
                                    cms.Close();
                                    // this just sets the ms's read/write flags correctly
                                    // -> if this is a compressed, we are okay to use the original stream
                                    // anyway cause we'll send the uncompressed size...
                                }
                                // GetBuffer returns the whole internal array, which can be longer
                                // than the data. Only ms.Length bytes are written out.
                                byte[] buffer = ms.GetBuffer();
                                // itd be nice if Flush() worked on MemoryStream

                                BELTATRATcpTransportHelper.writePreamble(outputStream, cms.IsCompressed, false, MapEnumHelper.MapEnums);
								
                                // The header order is preamble, content length, then the
                                // uncompressed size only when the body is compressed. This matches
                                // the order in which requests are read above.
                                BELTATRATcpTransportHelper.writeContentLength(outputStream, (int)ms.Length);
                                if (cms.IsCompressed)
                                {
                                    BELTATRATcpTransportHelper.writeContentLength(outputStream, cms.TotalUncompressedBytes);
                                }
                                outputStream.Write(buffer, 0, (int)ms.Length);
								
                                outputStream.Flush();
                            }
                        }
					    catch (System.IO.IOException)
					    {
					        // this exception could just mean that the client dropped the connection                            
					    }
					    catch (Exception x)
                        {
                            try
                            {
                                // Writing to the event log may itself fail, for example when the
                                // event source is not allowed. That failure is swallowed so the
                                // worker can still close the client and return to the pool.
                                System.Diagnostics.EventLog.WriteEntry("Application", Messages.getMessage("LISTENERWORKER_2")
                                    + ": " + x, System.Diagnostics.EventLogEntryType.Error);
                            }
                            catch (Exception)
                            {
                                // do nothing
                            }
						
                        }
                        // same as streams, no need to close readers since we dont create one
                        // there is a need to close the input and output streams (gets too complicated otherwise)
                        try
                        {
                            // GetStream throws InvalidOperationException when the socket is
                            // already disconnected. That case is ignored, as the comment below
                            // explains.
                            Stream tmpStream = m_TcpClient.GetStream();
                            if (tmpStream != null)
                            {
                                tmpStream.Close();
                            }
                        }
                        catch (System.InvalidOperationException)
                        {
                            // there is no need to close the stream lets just catch the exception and do nothing
                            // hack to get the ListenerWorker to work with VC++ clients
                        }
                        m_TcpClient.Close();
					
                        // Clearing the client makes the next pass through the loop wait for
                        // setTcpClient.
                        m_TcpClient = null;

                        // A worker that is not re-added to the pool returns, and its thread ends.
                        lock (m_ThreadPool)
                        {
                            // Check to see if thread pool is full
                            if (m_ThreadPool.Count < m_MaxPool)
                            {
                                // Requeue the current working thread to the thread pool
                                m_ThreadPool.Add(this);
                            }
                            else
                            {
                                // The thread pool is full, we do not need to keep this thread
                                return;
                            }
                        } // lock
                    } // while true


                } // lock
            } // try
            catch (System.Net.Sockets.SocketException)
            {
                // Lets just catch this as something from time to time 
                // I am assuimg that the Listner has closed its networkstream. 

            }


        }

        // called when we grab a worker off of the freelist
        public void setTcpClient(TcpClient tcpClient)
        {
            // Called on a worker taken from the pool. It takes the same lock as listenerLoop, so
            // it cannot swap the client while a connection is in progress.
            lock (objectLock)
            {
                m_TcpClient = tcpClient;

                // This pulse is necessary if the listenerLoop is called 
                // before a tcpClient is associated with a worker 
                // or it returns back to threadpool after handling a request.
                System.Threading.Monitor.Pulse(objectLock);
            }
        }
    }
}
