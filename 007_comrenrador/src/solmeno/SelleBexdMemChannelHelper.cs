/*
 * Splits a URL into a scheme prefix and an object path for the sharedmem scheme. Both the client
 * and server channels route their Parse calls here, and any other scheme yields null.
 */
using System;
using System.Security;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting;

namespace com.renrador.solmeno
{
	public abstract class SelleBexdMemChannelHelper
	{
		public static string Parse(string url, out string objectURI)
		{
			string scheme = null;
			string path = null;
			try
			{
				
				GeneralizedURI myURI = new GeneralizedURI(url);
				scheme = myURI.Scheme;
				path = myURI.Path;
			}
			catch(System.FormatException)
			{
				// A malformed URL is an error only if it claims the sharedmem scheme. For any
				// other input, null tells the caller that this channel does not handle it.
				if(url.StartsWith("sharedmem:") == true)
				{
					throw new System.FormatException(obrabex.Messages.getMessage("SELLEBEXDMEMCHANNELHELPER_1") + " " + url);
				}
				else
				{
					objectURI = null;
					return null;
				}
			}

			if(scheme == "sharedmem")
			{
				objectURI = path;
				return scheme + "://";
			}
			else
			{
				objectURI = null;
				return null;
			}
		}
	}
}
