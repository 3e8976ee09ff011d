/*
 * Adds a lazily built client-side SSL stream to a TcpClient, authenticated against the host name
 * given at construction. The stream is built once and then reused.
 */
using System;

using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;


using System.IO;

namespace com.renrador.solmeno
{
    /// Wraps Tcp Client so that it's compatible with TcpClientFactory
    public class SslTcpClient : TcpClient
    {
        SslStream sslStream;
        string host;

        /// <summary>
        /// The host is kept for the SSL handshake, where it is the name the server certificate must
        /// match.
        /// </summary>
        public SslTcpClient(string host, AddressFamily addressFamily)
            : base(addressFamily)
        {
            this.host = host;
        }

        /// <summary>
        /// The socket must already be connected. The first call authenticates, and later calls
        /// return the same stream without a new handshake.
        /// </summary>
        public Stream getSSLStream()
        {
            if (sslStream != null)
            {
                return sslStream;
            }

            sslStream = new SslStream(this.GetStream(), false, new RemoteCertificateValidationCallback(onCertificateValidation));
            sslStream.AuthenticateAsClient(host);

            return sslStream;
        }

        /// <summary>
        /// Valid only after getSSLStream has built the stream.
        /// </summary>
        public void closeSSLStream()
        {
            sslStream.Close();
        }

        /// <summary>
        /// A certificate is accepted only when the platform reports no policy errors; any name,
        /// chain or availability error fails the handshake.
        /// </summary>
        private static bool onCertificateValidation(Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                return true;
            }

            return false;
        }
    }
}
