using System;
using System.Diagnostics;
using System.IO;

namespace Tests
{
    /// <summary>
    /// Finds the Java side stand-in's classes and runs its client and server as processes.
    /// </summary>
    public static class JavaSide
    {
        public static readonly string Root = FindRoot();

        public static readonly string ClassPath =
            Path.Combine(Root, "stubs", "javaside", "classes") + ":/usr/share/java/log4j-1.2.jar";

        private static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Bridge.sln")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }

        /// <summary>
        /// Starts the stand-in's server on port and waits until it listens.
        /// </summary>
        public static Process Server(int port, string extraClassPath = "")
        {
            ProcessStartInfo info = new ProcessStartInfo("java",
                "-cp " + ClassPath + extraClassPath + " com.renrador.javaside.Server " + port);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            Process server = Process.Start(info);
            server.StandardOutput.ReadLine();
            return server;
        }

        /// <summary>
        /// Runs the stand-in's client against the .NET side on port, one command a line, and
        /// gives what it printed.
        /// </summary>
        public static string[] Client(int port, params string[] commands)
        {
            ProcessStartInfo info = new ProcessStartInfo("java",
                "-cp " + ClassPath + " com.renrador.javaside.Client " + port);
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            using (Process client = Process.Start(info))
            {
                client.StandardInput.Write(string.Join("\n", commands) + "\n");
                client.StandardInput.Close();
                string output = client.StandardOutput.ReadToEnd();
                client.WaitForExit();
                return output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }
    }
}
