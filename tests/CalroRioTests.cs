using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Tests
{
        public class CalroRioTests
    {
        [Fact]
        public void PrintsItsMessagesServesJavaAndStopsOnEnter()
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "CalroRio.exe");
            info.WorkingDirectory = Path.Combine(JavaSide.Root, "005_CalroRio", "bin", "Debug");
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            using (Process calroRio = Process.Start(info))
            {
                string[] started = { calroRio.StandardOutput.ReadLine(), calroRio.StandardOutput.ReadLine(), calroRio.StandardOutput.ReadLine() };
                Assert.Equal("Starting the .NET side...", started[1]);
                Assert.Contains("Press Enter to stop", started[2]);
                Assert.Contains("$2 = string Anathem",
                    JavaSide.Client(8086, "static BookService.Book getBooks(\"Neal\", \"Stephenson\")", "field $1[0] title"));
                calroRio.StandardInput.WriteLine();
                Assert.Equal("Stopping the .NET side...", calroRio.StandardOutput.ReadLine());
                Assert.True(calroRio.WaitForExit(10000));
            }
        }

        [Fact]
        public void ASecondClientAddressEndsTheDotNetSide()
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "CalroRio.exe");
            info.WorkingDirectory = Path.Combine(JavaSide.Root, "005_CalroRio", "bin", "Debug");
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            using (Process calroRio = Process.Start(info))
            {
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
                Assert.Contains("InvalidLicenseException", calroRio.StandardError.ReadToEnd());
            }
        }
    }
}
