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
        /// <summary>
        /// Shared by every test in the class and never emptied, so files from earlier runs may
        /// remain.
        /// </summary>
        private readonly string output = Path.Combine(Path.GetTempPath(), "ProxyToolTests");

        /// <summary>
        /// One Java side for all tests in the class, started with the fixture and killed when it is
        /// disposed.
        /// </summary>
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
            // Runs from its build folder, which is also where it writes error.log.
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
            /// <summary>
            /// The names of the proxy types that don't load.
            /// </summary>
            public string[] TypesThatFail(string proxies)
            {
                // If the assembly fails to load, the loader messages are returned in place of
                // names. Otherwise the result names each type whose members can't be resolved.
                // Empty means every type loads.
                Type[] types;
                try
                {
                    types = Assembly.LoadFrom(proxies).GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    return e.LoaderExceptions.Select(x => x.Message).ToArray();
                }
                // GetMembers forces the member signatures to resolve, which plain loading leaves
                // undone.
                return types.Where(t => Record.Exception(() => t.GetMembers()) != null).Select(t => t.FullName).ToArray();
            }

            /// <summary>
            /// Adds two strings to a new java.util.ArrayList: its size, the second one read back and
            /// the first one from its iterator.
            /// </summary>
            public string[] UseArrayList(string proxies)
            {
                Assembly assembly = Assembly.LoadFrom(proxies);
                Type javaObject = assembly.GetType("java.lang.Object");
                Type javaString = assembly.GetType("java.lang.String");
                object list = Activator.CreateInstance(assembly.GetType("java.util.ArrayList"));
                // Parameter types come from the generated assembly, so add matches its
                // java.lang.Object, not the test's.
                MethodInfo add = list.GetType().GetMethod("add", new[] { javaObject });
                add.Invoke(list, new[] { Activator.CreateInstance(javaString, "first") });
                add.Invoke(list, new[] { Activator.CreateInstance(javaString, "second") });
                // Index 1 reads back the second string.
                object second = list.GetType().GetMethod("get", new[] { typeof(int) }).Invoke(list, new object[] { 1 });
                // The iterator's class, private and nested in ArrayList, comes back as a substitute proxy.
                object iterator = list.GetType().GetMethod("iterator").Invoke(list, null);
                object first = iterator.GetType().GetMethod("next").Invoke(iterator, null);
                return new[] { list.GetType().GetMethod("size").Invoke(list, null).ToString(), second.ToString(), first.ToString() };
            }
        }

        [Fact]
        public void GeneratedProxiesLoadAndAreCalled()
        {
            // /n names the output, utilproxies.dll.
            RunTool("/pro b /host localhost /port " + Port + " /d " + output + " /n utilproxies java.util.ArrayList");
            string proxies = Path.Combine(output, "utilproxies.dll");
            Assert.True(File.Exists(proxies));

            string config = Path.Combine(output, "proxies.config");
            // The test's App.config, with the port changed so the proxies talk to this class's
            // Java side.
            File.WriteAllText(config, File.ReadAllText(Path.Combine(JavaSide.Root, "tests", "App.config")).Replace("8089", Port.ToString()));
            // Away from the test's own proxies (Tests.dll and logging.dll also hold java.lang.Object).
            foreach (string file in new[] { "Tests.dll", "sellebex.dll", "xunit.assert.dll", "xunit.core.dll" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(output, file), true);
            AppDomainSetup setup = new AppDomainSetup();
            setup.ApplicationBase = output;
            setup.ConfigurationFile = config;
            AppDomain domain = AppDomain.CreateDomain("proxies", null, setup);
            try
            {
                // The object lives in the new domain, and its calls are marshalled there.
                ProxyUser user = (ProxyUser)domain.CreateInstanceAndUnwrap(typeof(ProxyUser).Assembly.FullName, typeof(ProxyUser).FullName);
                Assert.Empty(user.TypesThatFail(proxies));
                Assert.Equal(new[] { "2", "second", "first" }, user.UseArrayList(proxies));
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
            // java.lang.Object is always listed first.
            Assert.Equal("java.lang.Object", classes[0]);
            Assert.Contains("org.apache.log4j.Category", classes);
            Assert.Contains("org.apache.log4j.Priority", classes);
            // Listing writes no proxy assembly.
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
            // A bad memory size prints exactly one line.
            Assert.Equal(new[] { "5q is not a valid Java memory allocation size value" }, RunTool("/javamem 5q"));

            string log = Path.Combine(Tool, "error.log");
            // Deleting first means the check sees only this run's log. File.Delete does not throw
            // when the file is missing.
            File.Delete(log);
            RunTool("/pro b /host localhost /port " + Port + " /ls no.such.Klass");
            Assert.Contains("Java-side exception: java.lang.ClassNotFoundException", File.ReadAllText(log));
            Assert.Contains("no.such.Klass", File.ReadAllText(log));
        }
    }
}
