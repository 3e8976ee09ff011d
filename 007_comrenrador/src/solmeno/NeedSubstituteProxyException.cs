/*
 * A serializable ApplicationException with only a parameterless constructor.
 */
using System;

namespace com.renrador.solmeno
{
    [Serializable]
    public class NeedSubstituteProxyException : System.ApplicationException
    {
        public NeedSubstituteProxyException() { }
    }
}
