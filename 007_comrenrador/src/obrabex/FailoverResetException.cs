/*
 * Exception with an optional message, thrown by FailoverController.resetFailover for unregistered
 * names.
 */
namespace com.renrador.obrabex {
	

	using System;

	[Serializable]
	public class FailoverResetException : System.Exception {
		public FailoverResetException() {
		}

		public FailoverResetException(String message) 
			: base(message) {
		}
	}
}
