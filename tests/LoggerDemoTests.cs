using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// LoggerDemo run as its users run it: log4j on the Java side prints what .NET and the demo's
    /// Java half log.
    /// </summary>
    public class LoggerDemoTests
    {
        private static readonly string Demo = Path.Combine(JavaSide.Root, "001_LoggerDemo", "bin", "Debug");

        private static string RunDemo(string folder)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "LoggerDemo.exe");
            info.WorkingDirectory = folder;
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            using (Process demo = Process.Start(info))
            {
                // Reading to the end before WaitForExit keeps a full pipe from stalling the demo.
                string output = demo.StandardOutput.ReadToEnd();
                demo.WaitForExit();
                return output;
            }
        }

        private static void AssertLogged(string log)
        {
            // Keeps log4j lines only, taking the message after the separator: 3 is the length of "
            // - ". For example, "INFO x - Logged from Java" gives "Logged from Java".
            string[] lines = log.Split('\n').Where(l => l.Contains(" - ")).Select(l => l.Substring(l.IndexOf(" - ") + 3).Trim()).ToArray();
            string[] round = { "Logged from .NET", "Logged from Java" };
            // Twelve lines in order: entry, five .NET/Java pairs, exit.
            string[] expected = new[] { "Entering application" }
                .Concat(Enumerable.Repeat(round, 5).SelectMany(r => r)).Concat(new[] { "Exiting application" }).ToArray();
            Assert.Equal(expected, lines);
        }

        [Fact]
        public void LogsThroughLog4jOnTheJavaSide()
        {
            // Adds the demo's Java classes. The leading ':' is needed because Server appends the
            // path as it stands.
            using (Process javaSide = JavaSide.Server(8087, ":" + Path.Combine(Demo, "java")))
            {
                try
                {
                    RunDemo(Demo);
                }
                finally
                {
                    // Kill in finally stops the server even when the demo fails. Its output is
                    // read after the kill.
                    javaSide.Kill();
                }
                AssertLogged(javaSide.StandardOutput.ReadToEnd());
            }
        }

        [Fact]
        public void SharedMemorySchemeStartsTheJavaSideItself()
        {
            // The folder stays between runs. Copies and the config overwrite what is there.
            string folder = Path.Combine(Path.GetTempPath(), "LoggerDemoSharedMem");
            Directory.CreateDirectory(folder);
            foreach (string file in Directory.GetFiles(Demo, "*.dll").Concat(Directory.GetFiles(Demo, "*.exe")))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
            // The demo runs from the temp folder, so the config's relative paths are made
            // absolute.
            string config = File.ReadAllText(Path.Combine(JavaSide.Root, "001_LoggerDemo", "App.sharedmem.config"))
                .Replace("../../../stubs", Path.Combine(JavaSide.Root, "stubs"))
                .Replace(":java\"", ":" + Path.Combine(Demo, "java") + "\"");
            // LoggerDemo.exe.config is the file LoggerDemo.exe reads as its configuration.
            File.WriteAllText(Path.Combine(folder, "LoggerDemo.exe.config"), config);
            AssertLogged(RunDemo(folder));
        }
    }
}
