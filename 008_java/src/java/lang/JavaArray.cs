/*
 * Wraps a .NET Array in a java.lang.Object subclass and exposes it as both ArrayValue and the
 * JavaWrapper's WrappedObject. Implicit conversions turn arrays into wrappers and wrappers back
 * into arrays.
 */
namespace java.lang
{
    using System;
    /// <summary>
    /// Carries a .NET Array where a Java object is expected; it has no Java object of its own.
    /// </summary>
    public sealed class JavaArray : java.lang.Object, com.renrador.obrabex.JavaWrapper
    {
        private Array theField;

        public JavaArray(Array p1)
        {
            theField = p1;
        }

        protected override string beltatraType
        {
            get { return "java.lang.JavaArray"; }
        }

        public Array ArrayValue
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
        /// A null wrapper converts to a null array, not to an empty one.
        /// </summary>
        public static implicit operator Array(JavaArray p1)
        {
            return p1 == null ? null : p1.theField;
        }

        /// <summary>
        /// A null array gives no wrapper, so null passes through both conversions unchanged. Any
        /// other array gets a new wrapper on each conversion.
        /// </summary>
        public static implicit operator JavaArray(Array p1)
        {
            return p1 == null ? null : new JavaArray(p1);
        }
    }
}
