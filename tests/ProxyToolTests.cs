using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The proxy tool run as its users run it, against the Java side stand-in.
    /// </summary>
    public class ProxyToolTests : IClassFixture<ProxyToolTests.JavaSideServer>
    {
        private const int Port = 8093;
        private static readonly string Tool = Path.Combine(JavaSide.Root, "006_comrenrador", "bin", "Debug");
        private readonly string output = Path.Combine(Path.GetTempPath(), "ProxyToolTests");

        public class JavaSideServer : IDisposable
        {
            private readonly Process javaSide = JavaSide.Server(Port);

            public void Dispose()
            {
                javaSide.Kill();
                javaSide.Dispose();
            }
        }

        public ProxyToolTests()
        {
            Directory.CreateDirectory(output);
        }

        private static string[] RunTool(string args)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "ixvevio.exe " + args);
            info.WorkingDirectory = Tool;
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (Process tool = Process.Start(info))
            {
                string text = tool.StandardOutput.ReadToEnd();
                tool.WaitForExit();
                return text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        /// <summary>
        /// Loads the generated proxies beside the runtime, away from the test's own proxies.
        /// </summary>
        public class ProxyUser : MarshalByRefObject
        {
            public string NameOfCategory(string proxies, string name)
            {
                Type category = Assembly.LoadFrom(proxies).GetType("org.apache.log4j.Category");
                object instance = category.GetMethod("getInstance", new[] { typeof(string) }).Invoke(null, new object[] { name });
                return (string)category.GetMethod("getName").Invoke(instance, null);
            }
        }

        [Fact]
        public void GeneratedProxiesOfLog4jAreCalled()
        {
            RunTool("/pro b /host localhost /port " + Port + " /d " + output + " /n log4jproxies org.apache.log4j.Category");
            string proxies = Path.Combine(output, "log4jproxies.dll");
            Assert.True(File.Exists(proxies));

            string config = Path.Combine(output, "proxies.config");
            File.WriteAllText(config, File.ReadAllText(Path.Combine(JavaSide.Root, "tests", "App.config")).Replace("8089", Port.ToString()));
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
            setup.ConfigurationFile = config;
            AppDomain domain = AppDomain.CreateDomain("proxies", null, setup);
            try
            {
                ProxyUser user = (ProxyUser)domain.CreateInstanceAndUnwrap(typeof(ProxyUser).Assembly.FullName, typeof(ProxyUser).FullName);
                Assert.Equal("some.logger", user.NameOfCategory(proxies, "some.logger"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void ListsTheSupportingClassesOnly()
        {
            string[] classes = RunTool("/pro b /host localhost /port " + Port + " /ls org.apache.log4j.Category");
            Assert.Equal("java.lang.Object", classes[0]);
            Assert.Contains("org.apache.log4j.Category", classes);
            Assert.Contains("org.apache.log4j.Priority", classes);
            Assert.False(File.Exists(Path.Combine(Tool, "jnbproxies.dll")));
        }

        [Fact]
        public void WritesJavaProxiesOfDotNetClasses()
        {
            string books = Path.Combine(JavaSide.Root, "004_BookService", "bin", "Debug", "BookService.dll");
            RunTool("/pro b /host localhost /port " + Port + " /pd j2n /ns /al " + books + " /d " + output + " /n books");
            using (ZipArchive jar = ZipFile.OpenRead(Path.Combine(output, "books.jar")))
            {
                string[] entries = jar.Entries.Select(e => e.FullName).ToArray();
                Assert.Contains("BookService/Book.txt", entries);
                Assert.Contains("BookService/Author.txt", entries);
            }
        }

        [Fact]
        public void UsageAndBadOptions()
        {
            Assert.StartsWith("Usage: ixvevio", RunTool("")[0]);
            Assert.Equal(new[] { "5q is not a valid Java memory allocation size value" }, RunTool("/javamem 5q"));
        }
    }
}
