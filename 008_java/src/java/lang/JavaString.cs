/*
 * Wraps a .NET String in a java.lang.Object subclass and exposes it as both StringValue and the
 * JavaWrapper's WrappedObject. Implicit conversions turn strings into wrappers and wrappers back
 * into strings.
 */
namespace java.lang
{
    using System;
    /// <summary>
    /// Carries a .NET String where a Java object is expected; it has no Java object of its own.
    /// </summary>
    public sealed class JavaString : java.lang.Object, com.renrador.obrabex.JavaWrapper
    {
        private String theField;

        public JavaString(String p1)
        {
            theField = p1;
        }

        protected override string beltatraType
        {
            get { return "java.lang.JavaString"; }
        }

        public String StringValue
        {
            get { return theField; }
        }

        public System.Object WrappedObject
        {
            get { return theField; }
        }

        public override string ToString()
        {
            return WrappedObject.ToString();
        }

        public override string toString()
        {
            return WrappedObject.ToString();
        }

        /// <summary>
        /// A null wrapper converts to a null string, not to an empty one.
        /// </summary>
        public static implicit operator String(JavaString p1)
        {
            return p1 == null ? null : p1.theField;
        }

        /// <summary>
        /// A null string gives no wrapper, so null passes through both conversions unchanged. Any
        /// other string gets a new wrapper on each conversion.
        /// </summary>
        public static implicit operator JavaString(String p1)
        {
            return p1 == null ? null : new JavaString(p1);
        }
    }
}
