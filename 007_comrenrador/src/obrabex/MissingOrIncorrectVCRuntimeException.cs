/*
 * An exception that carries only the message its caller passes in.
 */
using System;

namespace com.renrador.obrabex
{
    public class MissingOrIncorrectVCRuntimeException : Exception
    {
        public MissingOrIncorrectVCRuntimeException(string message) : base(message) { }
    }
}
