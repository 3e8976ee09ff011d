/*
 * Splits a jtcp URL into a channel part (scheme, host and port) and an object path. It returns
 * null for other schemes, and for unparseable strings that do not start with "jtcp:", so those
 * URLs are left to other channels.
 */
using System;
using System.Runtime.Remoting.Channels;
using com.renrador.obrabex;

namespace com.renrador.solmeno
{
    public abstract class BELTATRABinaryChannelHelper
    {
        #region Static Methods to Parse URIs

        public static String Parse(string url, out string objectURI)
        {
            String strUri;
            GeneralizedURI parsedUrl = null;

            try {
                parsedUrl = new GeneralizedURI(url);
                String scheme = parsedUrl.Scheme;
                String host = parsedUrl.Host;
                int port = parsedUrl.Port;
                String path = parsedUrl.Path;
                if (scheme == "jtcp") {
                    objectURI = path;
                    strUri = scheme + "://" + host + ":" + port;
                }
                else // can't handle
                {
                    objectURI = null;
                    strUri = null;
                }
            }
            catch (FormatException) {
                // Malformed text that claims the jtcp scheme is an error rather than a foreign
                // URL, so it is rethrown with the URL appended.
                if (url.StartsWith("jtcp:")) {
                    throw new FormatException(Messages.getMessage("JNBBINARYCHANNELHELPER_1") + " " + url);
                }
                else {
                    objectURI = null;
                    strUri = null; // can't handle
                }
            }
            return strUri;
        }
        #endregion
    }
}
