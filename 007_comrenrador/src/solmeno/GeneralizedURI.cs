namespace com.renrador.solmeno {
	using System;
	using com.renrador.obrabex;
	using System.Collections;

	/// <summary>
	/// Parses a URI of the general form
	/// scheme://host:port/path
	/// </summary>
	public class GeneralizedURI {

		private String scheme;
		private String host;
		private int port;
		private String path;

		public String Scheme {
			get {
				return scheme;
			}
		}

		public String Host {
			get {
				return host;
			}
		}

		public int Port {
			get {
				return port;
			}
		}

		public String Path {
			get {
				return path;
			}
		}

		/// <summary>
		/// A portless http URI gets port 80 but must still name its host, because http has no
		/// default host.
		/// </summary>
		static GeneralizedURI() {
			defaultHosts["sharedmem"] = "localhost";
			defaultPorts["sharedmem"] = 0;

			defaultPorts["http"] = 80;
		}

		public GeneralizedURI(String uriString) {
			int scEnd = uriString.IndexOf(':');
			if (scEnd == -1) {
				throw new UriFormatException(Messages.getMessage("GENERALIZEDURI_1"));
			}

			this.scheme = uriString.Substring(0, scEnd);

			if (uriString.Length > scEnd + 3 &&
				uriString[scEnd + 1] == '/' && uriString[scEnd + 2] == '/') {
				
				int hostStart = scEnd + 3;
				int portStart = uriString.IndexOf(':', hostStart);
				int pathStart = uriString.IndexOf('/', hostStart);

				if (portStart != -1) {
					// Host and port found
					this.host = uriString.Substring(hostStart, portStart - hostStart);
				
					if (pathStart != -1) {
						// int.Parse throws FormatException or OverflowException here, not
						// UriFormatException, for a bad or empty port.
						this.port = int.Parse(uriString.Substring(portStart + 1, pathStart - portStart - 1));
					} else {
						this.port = int.Parse(uriString.Substring(portStart + 1));
					}
					
					if (pathStart != -1) {
						this.path = uriString.Substring(pathStart);
					}  else {
						// The path always starts with '/': it is the remainder from the first
						// slash, or "/" when there is none.
						this.path = "/";
					}
				} else {
					// No port, use the scheme's default port, and its default host if none is given
					this.port = defaultPort(this.scheme);
					String givenHost = pathStart != -1 ? uriString.Substring(hostStart, pathStart - hostStart) : uriString.Substring(hostStart);
					this.host = givenHost.Length > 0 ? givenHost : defaultHost(this.scheme);
					
					if (pathStart != -1) {
						this.path = uriString.Substring(pathStart);
					} else {
						this.path = "/";
					}
				}
			} else {
				throw new UriFormatException(Messages.getMessage("GENERALIZEDURI_2"));
			}
		}

		/// <summary>
		/// Static field initializers run before the static constructor body, even though these are
		/// declared below it, so its entries are added to existing tables.
		/// </summary>
		private static Hashtable defaultHosts = new Hashtable();
		private static Hashtable defaultPorts = new Hashtable();

		/// <summary>
		/// Gets the default port.
		/// </summary>
		private static int defaultPort(String theScheme) {
			Object portObject = defaultPorts[theScheme];

			// A scheme missing from the table yields null and ends in UriFormatException instead
			// of a default of zero.
			if (portObject != null) {
				return (int)portObject;
			}

			throw new UriFormatException(Messages.getMessage("GENERALIZEDURI_3"));
		}

		private static String defaultHost(String theScheme) {
			String hostString = (String)defaultHosts[theScheme];

			if (hostString != null) {
				return hostString;
			}

			throw new UriFormatException(Messages.getMessage("GENERALIZEDURI_4"));
		}
	}
}
