/*
 * A serializable exception with default, message and deserialization constructors; the protected
 * one rebuilds it from SerializationInfo.
 */
using System;
using System.Runtime.Serialization;

namespace com.renrador.solmeno
{
    [Serializable]
    public class MissingTypeException : Exception
    {
        public MissingTypeException() { }
        public MissingTypeException(string message) : base(message) { }
        protected MissingTypeException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
