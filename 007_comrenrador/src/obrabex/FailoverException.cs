/*
 * Exception that records which java side a failover concerns; its constructors are internal, so
 * only this assembly creates it.
 */
namespace com.renrador.obrabex {
	

	
	using System;

	[Serializable]
	public class FailoverException : ApplicationException {
		private String javaSideName;

		internal FailoverException(String name) {
			this.javaSideName = name;
		}

		internal FailoverException(String name, String message)
			: base(message) {
			this.javaSideName = name;
		}

		public String JavaSideName {
			get {
				return javaSideName;
			}
		}

	}
}
