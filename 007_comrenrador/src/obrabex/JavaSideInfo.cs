/*
 * Holds the name of a declared Java side together with the scheme, host and port that
 * GeneralizedURI splits once from its URL. All four values are read-only after construction.
 */
using System;
using com.renrador.solmeno;

namespace com.renrador.obrabex
{
    public class JavaSideInfo
    {
        private String name;
        private String scheme;
        private String remoteHost;
        private int remotePort;

        internal JavaSideInfo(String name, String url)
        {
            this.name = name;
            GeneralizedURI theURI = new GeneralizedURI(url);
            scheme = theURI.Scheme;
            remoteHost = theURI.Host;
            remotePort = theURI.Port;
        }

        public String Name { get { return name; } }

        public String Scheme { get { return scheme; } }

        public String RemoteHost { get { return remoteHost; } }

        public int RemotePort { get { return remotePort; } }

    }
}
