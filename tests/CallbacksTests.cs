using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using com.renrador.obrabex;
using com.renrador.solmeno;
using Xunit;

// The Java proxies here and in FeatureTests are this assembly's own, as in a program that has
// proxies of its own.
[assembly: System.Reflection.AssemblyDescription("jnbproxies")]

namespace Tests
{
    /// <summary>
    /// The Java side stand-in's server on 8089 (App.config's dotNetToJavaConfig) and, in this
    /// process, the .NET side on 8088 (javaToDotNetConfig), which the server is told so that it
    /// can call overriding methods: remoting is configured once per process, so every test that
    /// needs either shares this one fixture.
    /// </summary>
    public sealed class BridgeFixture : IDisposable
    {
        public const int DotNetPort = 8088;
        private readonly Process server;

        public BridgeFixture()
        {
            ProcessStartInfo info = new ProcessStartInfo("java", "-Djava.awt.headless=true -cp " + JavaSide.ClassPath
                + " com.renrador.javaside.Server 8089 " + DotNetPort);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            server = Process.Start(info);
            string line = server.StandardOutput.ReadLine();
            if (line == null || !line.StartsWith("Java side stand-in listening"))
            {
                server.Kill();
                throw new InvalidOperationException("the Java side stand-in did not start: " + line);
            }
            // What the stand-in prints goes on being read, so that tests can look at it.
            new Thread(() => { string l; while ((l = server.StandardOutput.ReadLine()) != null) Output.Enqueue(l); }) { IsBackground = true }.Start();
            DotNetSide.startDotNetSide();
        }

        public readonly System.Collections.Concurrent.ConcurrentQueue<string> Output = new System.Collections.Concurrent.ConcurrentQueue<string>();

        public void Dispose()
        {
            // Listener threads see the stop within one waitForCallback (a second) and kill their
            // dispatchers on the Java side before it goes.
            Callbacks.terminateCallbacks();
            Thread.Sleep(1500);
            DotNetSide.stopDotNetSide();
            server.Kill();
            server.WaitForExit();
        }
    }

    [CollectionDefinition("Bridge")]
    public class BridgeCollection : ICollectionFixture<BridgeFixture> { }

    [Callback("java.util.Comparator")]
    public class ByLength
    {
        public java.util.NoSuchElementException Thrown;

        public int compare(java.lang.Object a, java.lang.Object b)
        {
            // A proxy of a Java exception travels back to the Java caller.
            if (a.ToString() == "")
                throw Thrown = new java.util.NoSuchElementException("empty");
            return a.ToString().Length - b.ToString().Length;
        }
    }

    [AsyncCallback("java.security.PrivilegedAction")]
    public class Gate
    {
        public readonly ManualResetEvent Open = new ManualResetEvent(false), Ran = new ManualResetEvent(false);

        public java.lang.Object run()
        {
            Open.WaitOne();
            Ran.Set();
            return null;
        }
    }

    public delegate string Ask(string question);

    public delegate void Told(string news);

    public class Town
    {
        public event Ask Asked;
        public static event Told Announced;

        public string Question(string question) => Asked != null ? Asked(question) : "nobody listens";

        public static void Announce(string news) => Announced?.Invoke(news);
    }

    /// <summary>
    /// .NET listeners called from Java, and Java listeners on .NET events, through the wire.
    /// </summary>
    [Collection("Bridge")]
    public class CallbacksTests
    {
        [Fact]
        public void JavaCallsASyncListenerAndGetsItsResultOrItsException()
        {
            ByLength byLength = new ByLength();
            try
            {
                Assert.Equal(3, java.util.Objects.compare("abcd", "a", byLength));
                // Java's caller rethrows the listener's exception; it comes back as the same proxy.
                var caught = Assert.Throws<java.util.NoSuchElementException>(() => java.util.Objects.compare("", "a", byLength));
                Assert.Same(byLength.Thrown, caught);
            }
            finally
            {
                Callbacks.releaseCallback(byLength);
            }
        }

        [Fact]
        public void JavaGoesOnWhileAnAsyncListenerRuns()
        {
            Gate gate = new Gate();
            try
            {
                // PrivilegedAction.run answers null at once; the .NET run is still waiting.
                Assert.Null(java.security.AccessController.doPrivileged(gate));
                gate.Open.Set();
                Assert.True(gate.Ran.WaitOne(5000));
            }
            finally
            {
                Callbacks.releaseCallback(gate);
            }
        }

        [Fact]
        public void JavaListenersHearDotNetEventsUntilRemoved()
        {
            string[] lines = JavaSide.Client(BridgeFixture.DotNetPort,
                "new Tests.Town()",
                "listen $1 Asked Tests.Ask \"yes\"",
                "call $1 Question(\"ready?\")",
                "listen async Tests.Town Announced Tests.Told",
                "static Tests.Town Announce(\"done\")",
                "unlisten $4",
                "unlisten $2",
                "call $1 Question(\"still there?\")");
            // The synchronous listener answers before the event's raiser returns.
            Assert.StartsWith("$2 = listener ", lines[1]);
            Assert.Equal(new[] { "$2 <- Invoke(string ready?)", "$3 = string yes" }, lines.Skip(2).Take(2));
            Assert.Contains("$4 <- Invoke(string done)", lines);
            Assert.Equal("$8 = string nobody listens", lines.Last());
        }
    }
}

namespace java.util
{
    using com.renrador.obrabex;
    using com.renrador.solmeno;

    /// <summary>The members of java.util.Objects these tests call, as a proxy class has them.</summary>
    public class Objects : java.lang.Object
    {
        public static int compare(object a, object b, object comparator)
        {
            try
            {
                return statBeltatraDispatcher.intStaticCall("java.util.Objects", "compare",
                    new[] { "Ljava.lang.Object;", "Ljava.lang.Object;", "Ljava.util.Comparator;" },
                    convertParamsToJava(a, b, comparator));
            }
            catch (BELTATRAException e)
            {
                ExceptionFactory.throwException(e, objMap);
                throw;
            }
        }

        public static string toString(object o)
        {
            return (string)statBeltatraDispatcher.objectStaticCall("java.util.Objects", "toString",
                new[] { "Ljava.lang.Object;" }, convertParamsToJava(o));
        }

        public static java.lang.Object requireNonNull(object o)
        {
            object r = statBeltatraDispatcher.objectStaticCall("java.util.Objects", "requireNonNull",
                new[] { "Ljava.lang.Object;" }, convertParamsToJava(o));
            return (java.lang.Object)convertObjFromJava(null, typeof(java.lang.Object), r);
        }
    }
}

namespace java.util
{
    using System;
    using com.renrador.obrabex;

    public class NoSuchElementException : java.lang.Object
    {
        public NoSuchElementException(string message)
        {
            objID = statBeltatraDispatcher.construct("java.util.NoSuchElementException", new[] { "Ljava.lang.String;" },
                convertParamsToJava(message)).javaObjID;
            objMap[objID] = new WeakReference(this);
        }

        internal NoSuchElementException(BELTATRAObjID theObj)
        {
            objID = theObj.javaObjID;
            objMap[objID] = new WeakReference(this);
        }

        protected override string beltatraType => "java.util.NoSuchElementException";
    }
}

namespace java.security
{
    public class AccessController : java.lang.Object
    {
        public static java.lang.Object doPrivileged(object action)
        {
            object r = statBeltatraDispatcher.objectStaticCall("java.security.AccessController", "doPrivileged",
                new[] { "Ljava.security.PrivilegedAction;" }, convertParamsToJava(action));
            return (java.lang.Object)convertObjFromJava(null, typeof(java.lang.Object), r);
        }
    }
}
