/*
 * License exception whose parameterless form uses a fixed table message; the other constructors
 * pass the caller's message and any inner exception through unchanged.
 */
namespace com.renrador.obrabex {
	

	using System;

	[Serializable]
	public class InvalidLicenseException : ApplicationException {

		public InvalidLicenseException()
			: base(Messages.getMessage("INVALIDLICENSEEXCEPTION_1")) {
		}

		public InvalidLicenseException(String message)
			: base(message) {
		}

		public InvalidLicenseException(String message, Exception innerException)
			: base(message, innerException) {
		}
	}
}
