/*
 * The message always comes from the INVALIDCALLBACKATTRIBUTEEXCEPTION_1 table entry; no
 * constructor accepts custom text.
 */
namespace com.renrador.obrabex {
	using System;

	/// <summary>
	/// Summary description for InvalidCallbackAttributeException.
	/// </summary>
	[Serializable]
	public class InvalidCallbackAttributeException : ApplicationException {
		public InvalidCallbackAttributeException() : 
			base(Messages.getMessage("INVALIDCALLBACKATTRIBUTEEXCEPTION_1")) {
		}
	}
}
