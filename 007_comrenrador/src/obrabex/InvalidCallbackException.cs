#pragma warning disable 1591
#pragma warning disable 1587
using System;
namespace com.renrador.obrabex
{
	/// <summary>
	/// Thrown when a callback target throws an exception that cannot be
	/// passed back to the Java side.
	/// </summary> 
	public class InvalidCallbackException : ApplicationException
	{
		/// <summary>
		/// Constructor.
		/// </summary> 
		/// <param name="message">The exception message.</param>
		public InvalidCallbackException(string message) : base(message)
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary> 
		/// <param name="message">The exception message.</param>
		/// <param name="innerException">The exception that caused this one.</param>
		public InvalidCallbackException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
#pragma warning restore 1591
#pragma warning restore 1587
