/*
 * Runs the .NET side in its own AppDomain, built from a configuration file, and then drives it
 * from a Java-side client. Host derives from MarshalByRefObject, so calling Start and Stop on it
 * from the test runs them inside the new domain. The first test sends numbered commands, checks
 * the "$n = ..." result lines and then binds the port itself. The second writes a TLS variant of
 * the settings and checks that plain TCP clients are closed one after another. Each test unloads
 * its domain in finally.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using com.renrador.obrabex;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Java calls BookService and Manager through the .NET side, started as NET_Service starts
    /// it. Remoting is configured once per AppDomain, so the .NET side runs in its own domain.
    /// </summary>
    public class DotNetSideTests
    {
        /// <summary>
        /// Must match the port in NetService.config; the TLS test finds that setting by the exact
        /// text value="8091"/&gt;.
        /// </summary>
        private const int Port = 8091;

        public class Host : MarshalByRefObject
        {
            public void Start() { DotNetSide.startDotNetSide(); }
            public void Stop() { DotNetSide.stopDotNetSide(); }
        }

        [Fact]
        public void JavaCallsBookServiceAndManagerUntilTheSideStops()
        {
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
            setup.ConfigurationFile = System.IO.Path.Combine(setup.ApplicationBase, "NetService.config");
            AppDomain domain = AppDomain.CreateDomain("NET_Service", null, setup);
            try
            {
                // The returned object is a proxy, so Start reads the new domain's configuration
                // file rather than the test's.
                Host host = (Host)domain.CreateInstanceAndUnwrap(typeof(Host).Assembly.FullName, typeof(Host).FullName);
                host.Start();
                // Results are numbered in command order: $4 is the PersonManager and $5 the first
                // GetPersonByID result. Inserting a command shifts every later number and the
                // asserts that use it.
                string[] lines = JavaSide.Client(Port,
                    "static BookService.Book getBooks()",
                    "field $1[*] title",
                    "static BookService.Book getBooks(\"Nobody\", \"Known\")",
                    "new Manager.PersonManager()",
                    "call $4 GetPersonByID(2)",
                    "prop $5 ID",
                    "call $4 GetPersonByID(99)");
                // Keeps the element lines of $2 and takes the text after "string " (7 characters)
                // as the title.
                string[] titles = lines.Where(l => l.StartsWith("$2[")).Select(l => l.Substring(l.IndexOf("string ") + 7)).ToArray();
                Assert.Equal(9, titles.Length);
                // Comparing with a current-culture sorted copy requires getBooks to return the
                // books already in that order.
                Assert.Equal(titles.OrderBy(t => t, StringComparer.CurrentCulture), titles);
                // A call that throws comes back as an exception line for its number, and the
                // client carries on with the later commands.
                Assert.Contains("$3 = exception System.Collections.Generic.KeyNotFoundException:", lines.Single(l => l.StartsWith("$3 ")));
                Assert.Contains("$6 = int 2", lines);
                // An unknown ID is reported as null, not as an exception.
                Assert.Contains("$7 = null", lines);

                host.Stop();
                // The port is free again.
                TcpListener listener = new TcpListener(System.Net.IPAddress.Any, Port);
                // Start throws SocketException while the port is still bound, so getting this far
                // shows Stop released it.
                listener.Start();
                listener.Stop();
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void AClientThatFailsTheTlsHandshakeIsClosedAndTheSideGoesOn()
        {
            // NET_Service's settings with useSSL, on another port; the certificate has no private
            // key here, so every handshake fails.
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
            setup.ConfigurationFile = System.IO.Path.Combine(setup.ApplicationBase, "NetServiceTls.config");
            // Replace matches the port text only exactly; on any other text the file is copied
            // unchanged.
            System.IO.File.WriteAllText(setup.ConfigurationFile,
                System.IO.File.ReadAllText(System.IO.Path.Combine(setup.ApplicationBase, "NetService.config")).Replace(
                    "value=\"" + Port + "\"/>", "value=\"8092\"/><add key=\"useSSL\" value=\"true\"/><add key=\"certificateLocation\" value=\"" +
                    System.IO.Path.Combine(setup.ApplicationBase, "server.cer") + "\"/>"));
            AppDomain domain = AppDomain.CreateDomain("NET_Service TLS", null, setup);
            try
            {
                Host host = (Host)domain.CreateInstanceAndUnwrap(typeof(Host).Assembly.FullName, typeof(Host).FullName);
                host.Start();
                // More plain TCP clients than the listener has workers: each is closed.
                for (int i = 0; i < 6; i++)
                {
                    using (TcpClient client = new TcpClient("localhost", 8092))
                    {
                        client.ReceiveTimeout = 10000;
                        // Read returning 0 means the server closed the connection. ReceiveTimeout
                        // makes a connection left open fail with an exception instead of blocking
                        // the test.
                        Assert.Equal(0, client.GetStream().Read(new byte[1], 0, 1));
                    }
                }
                // Reached only after all six connections are closed.
                host.Stop();
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }
    }
}
