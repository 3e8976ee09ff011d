/*
 * Runs CalroRio.exe under mono as a child process with its standard streams redirected, and checks
 * its console messages. It also checks that a Java client on port 8086 gets answers from it and
 * that it exits on Enter. A further test checks that it exits when clients connect from two
 * different loopback addresses.
 */
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// CalroRio run as its users run it, serving Java on port 8086 until Enter.
    /// </summary>
    public class CalroRioTests
    {
        private static Process StartCalroRio()
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "CalroRio.exe");
            // The build output folder is found under JavaSide.Root, the folder holding the
            // solution file.
            info.WorkingDirectory = Path.Combine(JavaSide.Root, "005_CalroRio", "bin", "Debug");
            info.UseShellExecute = false;
            // Input is redirected so that a test can send Enter. Error output is redirected so
            // that the exception text can be read after exit.
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            return Process.Start(info);
        }

        [Fact]
        public void PrintsItsMessagesServesJavaAndStopsOnEnter()
        {
            using (Process calroRio = StartCalroRio())
            {
                // Three startup lines are read in order. The first is not checked; the second must
                // be the start message and the third the Enter prompt.
                string[] started = { calroRio.StandardOutput.ReadLine(), calroRio.StandardOutput.ReadLine(), calroRio.StandardOutput.ReadLine() };
                Assert.Equal("Starting the .NET side...", started[1]);
                Assert.Contains("Press Enter to stop", started[2]);
                // The client's second command reads the title field of the first element of $1,
                // the result of the first command.
                Assert.Contains("$2 = string Anathem",
                    JavaSide.Client(8086, "static BookService.Book getBooks(\"Neal\", \"Stephenson\")", "field $1[0] title"));
                calroRio.StandardInput.WriteLine();
                Assert.Equal("Stopping the .NET side...", calroRio.StandardOutput.ReadLine());
                Assert.True(calroRio.WaitForExit(10000));
            }
        }

        /// <summary>
        /// Under the refusing licence, a client from a second address ends the .NET side.
        /// </summary>
        [Fact]
        public void ASecondClientAddressEndsTheDotNetSide()
        {
            using (Process calroRio = StartCalroRio())
            {
                // Output is skipped up to the Enter prompt, so the clients only connect once that
                // prompt is printed.
                while (!calroRio.StandardOutput.ReadLine().Contains("Enter")) { }
                foreach (string address in new[] { "127.0.0.1", "127.0.0.2" })
                {
                    using (TcpClient client = new TcpClient(new IPEndPoint(IPAddress.Parse(address), 0)))
                    {
                        client.Connect(IPAddress.Loopback, 8086);
                        Thread.Sleep(300);
                    }
                }
                Assert.True(calroRio.WaitForExit(10000));
                // Reading standard error to the end only after exit gets all of its text.
                Assert.Contains("InvalidLicenseException", calroRio.StandardError.ReadToEnd());
            }
        }
    }
}
