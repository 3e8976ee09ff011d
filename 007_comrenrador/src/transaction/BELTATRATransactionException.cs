/*
 * A serializable exception type that carries only a message.
 */
using System;

namespace com.renrador.transaction
{
	[Serializable]
	internal class BELTATRATransactionException: ApplicationException
	{
		public BELTATRATransactionException(String message) : base (message) {}

	}
}
