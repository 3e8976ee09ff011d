/*
 * Wraps an object so that equality and hashing use its reference identity instead of its own
 * Equals and GetHashCode, so two distinct objects that compare equal by value are still told
 * apart, for example as keys in a hashed collection.
 */
#pragma warning disable 1591
using System;

namespace com.renrador.obrabex
{
    internal class ReferenceEqualityWrapper
    {
        private object theObject;
        public object TheObject
        {
            get { return theObject; }
        }

        public ReferenceEqualityWrapper(object theObject)
        {
            this.theObject = theObject;
        }

        public override bool Equals(object otherObjectWrapper)
        {
            if (otherObjectWrapper == null)
                return false;

            if (!(otherObjectWrapper is ReferenceEqualityWrapper))
                return false;

            object otherObj = ((ReferenceEqualityWrapper)otherObjectWrapper).theObject;
            return (Object.ReferenceEquals(theObject, otherObj));
        }

        public override int GetHashCode()
        {
            // RuntimeHelpers.GetHashCode ignores any override on the wrapped object, so the hash
            // agrees with the ReferenceEquals test in Equals, and two wrappers of null compare
            // equal.
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(theObject);
        }
    }
}
#pragma warning restore 1591
