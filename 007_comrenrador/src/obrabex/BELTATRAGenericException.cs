/*
 * Exception type with no extra state, visible only within its assembly.
 */
using System;
namespace com.renrador.obrabex
{
	internal class BELTATRAGenericException : Exception
    {
		public BELTATRAGenericException()
		{
		}
    }
}
