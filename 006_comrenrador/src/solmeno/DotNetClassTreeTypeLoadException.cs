/*
 * Serializable, with the protected serialization constructor, so this exception can be carried
 * back across an AppDomain boundary.
 */
using System;
using System.Runtime.Serialization;

namespace com.renrador.solmeno
{
    [Serializable]
    public class DotNetClassTreeTypeLoadException : SystemException
    {
        public DotNetClassTreeTypeLoadException() : base()
        {
        }

        public DotNetClassTreeTypeLoadException(String message) : base(message)
        {
        }

        protected DotNetClassTreeTypeLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
