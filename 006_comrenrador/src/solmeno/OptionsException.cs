/*
 * Exception carrying a message about invalid options.
 */
using System;

namespace com.renrador.solmeno
{
    public class OptionsException : ApplicationException
    {
        public OptionsException(String message) : base(message)
        {

        }
    }
}
