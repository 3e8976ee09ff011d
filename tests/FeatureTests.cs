using System;
using System.Linq;
using System.Threading;
using com.renrador.obrabex;
using com.renrador.solmeno;
using Xunit;

namespace Tests
{
    public class Account
    {
        public string owner = "nobody";
        public static string bank = "none";
        public int Balance { get; set; }
        public static int Rate { get; set; }

        /// <summary>
        /// Swaps through the ref parameter: the object takes the given name, and the caller's
        /// variable gets the previous owner.
        /// </summary>
        public void Rename(ref string name)
        {
            string old = owner;
            owner = name;
            name = old;
        }
    }

    public class Shelf<T>
    {
        public static string label = "none";
    }

    public static class Arithmetic
    {
        /// <summary>
        /// Returns the quotient and puts the remainder in the out parameter; for example, 17 and 5
        /// give 3 with remainder 2. A divisor of zero throws DivideByZeroException.
        /// </summary>
        public static int Divide(int dividend, int divisor, out int remainder)
        {
            remainder = dividend % divisor;
            return dividend / divisor;
        }
    }

    public class Parcel
    {
        public string label = "box";
        public int Weight { get; set; } = 3;
    }

    public static class Where
    {
        /// <summary>
        /// Reports the name and managed id of the thread running the call, so the thread test can
        /// tell which .NET thread served each command.
        /// </summary>
        public static string Thread() => System.Threading.Thread.CurrentThread.Name + " " + System.Threading.Thread.CurrentThread.ManagedThreadId;
    }

    /// <summary>A .NET subclass of a proxy that overrides a Java method.</summary>
    public class Greeting : java.lang.Object
    {
        static Greeting()
        {
            // A static constructor runs before the first instance is made, so registerOverrides is
            // called before any Greeting is constructed.
            Overrides.registerOverrides();
        }

        public override string toString() => "hello from .NET";
    }

    /// <summary>
    /// By-value objects, fields, properties, ref/out calls, ThreadTrue calls and overrides,
    /// each through the wire.
    /// </summary>
    [Collection("Bridge")]
    public class FeatureTests
    {
        /// <summary>
        /// Sends the commands to a Java client that talks to the .NET side on the fixture's port,
        /// and returns the client's output lines.
        /// </summary>
        private static string[] Java(params string[] commands) => JavaSide.Client(BridgeFixture.DotNetPort, commands);

        [Fact]
        public void JavaObjectsMarkedByValueTravelAsCopies()
        {
            java.awt.Point point = new java.awt.Point { x = 3, y = 4 };
            // Java builds a Point of its own from the fields, and answers with a copy of one.
            Assert.Equal("java.awt.Point[x=3,y=4]", java.util.Objects.toString(point));
            java.awt.Point back = (java.awt.Point)java.util.Objects.requireNonNull(point);
            // The answer is a Point built from the returned fields, not the instance that was
            // sent.
            Assert.NotSame(point, back);
            Assert.Equal(new[] { 3, 4 }, new[] { back.x, back.y });
        }

        [Fact]
        public void DotNetObjectsGoToJavaAsCopies()
        {
            string[] lines = Java("new Tests.Parcel()", "value $1");
            // The 2 in the header matches the two members, one field and one property, printed on
            // the lines after it.
            Assert.Equal("$2 = value Tests.Parcel 2", lines[1]);
            // The member lines are sorted ordinally so that the check does not depend on the order
            // in which they are printed.
            Assert.Equal(new[] { "$2.Weight = int 3", "$2.label = string box" }, lines.Skip(2).OrderBy(l => l, StringComparer.Ordinal));
        }

        [Fact]
        public void JavaFieldsAreReadAndWritten()
        {
            java.awt.Dimension size = new java.awt.Dimension(3, 4);
            // The write goes to the Java object, as the read and the toString that follow show.
            size.width = 30;
            Assert.Equal(30, size.width);
            Assert.Equal("java.awt.Dimension[width=30,height=4]", size.toString());
            Assert.Equal("/", java.io.File.separator);
        }

        [Fact]
        public void JavaWritesFieldsAndPropertiesOfDotNetObjectsAndClasses()
        {
            string[] lines = Java("new Tests.Account()",
                "setfield $1 owner \"Ada\"", "setprop $1 Balance 12",
                "setfield Tests.Account bank \"Babbage\"", "setprop Tests.Account Rate 5",
                "field $1 owner", "prop $1 Balance", "sfield Tests.Account bank", "prop Tests.Account Rate");
            // Each set command answers null, and the reads give back the written values for both
            // instance and static members.
            Assert.Equal(new[] { "$2 = null", "$3 = null", "$4 = null", "$5 = null",
                "$6 = string Ada", "$7 = int 12", "$8 = string Babbage", "$9 = int 5" }, lines.Skip(1));
            // A static field of a generic class, with the type arguments as Java sends them.
            new BELTATRADotNetDispatcher().setObjectStaticField("Tests.Shelf`1", "label", "System.String", "top",
                new[] { ObjectRegistry.instance.register(typeof(string)) });
            Assert.Equal("top", Shelf<string>.label);
        }

        [Fact]
        public void RefAndOutArgumentsComeBackToJava()
        {
            string[] lines = Java("refcall Tests.Arithmetic Divide(17, 5, (System.Int32&)0)",
                "new Tests.Account()", "refcall $2 Rename((System.String&)\"Ada\")", "field $2 owner");
            // Divide(17, 5) gives result 3, with 2 in out argument index 2. The multi value has
            // two parts, sorted ordinally before the comparison.
            Assert.Equal(new[] { "$1 = multi 2", "$1.2 = int 2", "$1.result = int 3" }, lines.Take(3).OrderBy(l => l, StringComparer.Ordinal));
            // Rename returns the old owner, nobody, in ref argument 0, and its void result arrives
            // as null.
            Assert.Equal(new[] { "$3 = multi 2", "$3.0 = string nobody", "$3.result = null" }, lines.Skip(4).Take(3).OrderBy(l => l, StringComparer.Ordinal));
            Assert.Equal("$4 = string Ada", lines.Last());
        }

        [Fact]
        public void CallsCarryingAThreadIdRunOnTheirOwnDotNetThread()
        {
            string[] threads = Java("thread main static Tests.Where Thread()", "thread main static Tests.Where Thread()",
                "thread worker static Tests.Where Thread()", "static Tests.Where Thread()").Select(l => l.Substring("$1 = string ".Length)).ToArray();
            // Calls naming a thread run on a thread called threadTrueThread. The same name, main,
            // gets the same thread, another name gets a different one, and a call naming no thread
            // runs elsewhere.
            Assert.StartsWith("threadTrueThread ", threads[0]);
            Assert.Equal(threads[0], threads[1]);
            Assert.StartsWith("threadTrueThread ", threads[2]);
            Assert.NotEqual(threads[0], threads[2]);
            Assert.DoesNotContain("threadTrueThread", threads[3]);
        }

        [Fact]
        public void ADotNetSubclassRegistersItsOverridesAndConstructsTheirJavaClass()
        {
            Greeting greeting = new Greeting();
            java.lang.Class made = greeting.getClass();
            // The Java class made for the subclass is named after the .NET type with
            // __dotNetOverrides appended, and it extends java.lang.Object.
            Assert.Equal("Tests.Greeting__dotNetOverrides", made.getName());
            Assert.Equal("java.lang.Object", made.getSuperclass().getName());
            // Java's Objects.toString calls toString on the Java object, whose class sends the
            // call on to the .NET override.
            Assert.Equal("hello from .NET", java.util.Objects.toString(greeting));
            // Keeps greeting reachable until after the Java call that leads back to its override.
            GC.KeepAlive(greeting);
        }
    }
}

namespace java.awt
{
    using com.renrador.obrabex;
    using com.renrador.solmeno;

    /// <summary>A proxy marked by value: Point travels as its public fields x and y.</summary>
    [ByValue(ReferenceValueOptions.ByValuePublicFields)]
    public class Point : java.lang.Object
    {
        private int m_x, m_y;

        public int x { get => m_x; set => m_x = value; }
        public int y { get => m_y; set => m_y = value; }
    }

    public class Dimension : java.lang.Object
    {
        public Dimension(int width, int height)
        {
            // Builds the Java Dimension from two int arguments, then records this proxy weakly in
            // objMap under the returned object id.
            objID = statBeltatraDispatcher.construct("java.awt.Dimension", new[] { "I", "I" }, convertParamsToJava(width, height)).javaObjID;
            objMap[objID] = new System.WeakReference(this);
        }

        /// <summary>
        /// Wraps an existing Java object by its id instead of constructing a new one.
        /// </summary>
        internal Dimension(BELTATRAObjID theObj)
        {
            objID = theObj.javaObjID;
            objMap[objID] = new System.WeakReference(this);
        }

        protected override string beltatraType => "java.awt.Dimension";

        public int width
        {
            // Each read and write goes to the Java object through the dispatcher, with "I" as the
            // int field's type signature.
            get => beltatraDispatcher.getIntInstanceField(objID, "width");
            set => beltatraDispatcher.setIntInstanceField(objID, "width", "I", value);
        }
    }
}

namespace java.io
{
    public class File : java.lang.Object
    {
        /// <summary>
        /// Fetches the static field on every access and converts the Java value to a .NET string.
        /// </summary>
        public static string separator =>
            (string)convertObjFromJava(null, typeof(string), statBeltatraDispatcher.getObjectStaticField("java.io.File", "separator", "Ljava.lang.String;"));
    }
}
