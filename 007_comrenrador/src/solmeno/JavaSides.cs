/*
 * Keeps a registry of named Java sides plus a current entry that Current and the selection methods
 * read and write. Each entry is a DispatcherInfo that creates its dispatcher only when first
 * asked. The static constructor fills the table with an entry named "default" from the registered
 * remoting client types. Then, when pm.isServer() or pm.isTrial() holds, it adds one entry per
 * "_PrimaryURL" key in the renrador/javaSideDeclarations section. A RemotingException there is
 * stored instead of thrown.
 */
using System;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting;
using System.Collections;
using com.renrador.obrabex;
using com.renrador.solmeno.proxym;
using System.Collections.Specialized;
using System.Configuration;
using System.Runtime.Remoting.Lifetime;

namespace com.renrador.solmeno
{
    internal class DispatcherInfo
    {
        private BELTATRADispatcher theDispatcher;
        /// <summary>
        /// The instantiated flag, not a null check, records whether getDispatcher has run, so the
        /// dispatcher is created at most once per entry.
        /// </summary>
        private bool instantiated;
        private String theURL;
        private String name;

        public DispatcherInfo(JavaScheme scheme, String host, int port, String name)
        {
            this.name = name;
            theDispatcher = null;
            instantiated = false;
            String schemePart;
            if (scheme == JavaScheme.http) schemePart = "http";
            else if (scheme == JavaScheme.binary) schemePart = "jtcp";
            else schemePart = "sharedmem";
            if (scheme != JavaScheme.sharedmem)
            {
                theURL = schemePart + "://" + host + ":" + port + "/BELTATRADispatcher";
            }
            else theURL = "sharedmem://localhost/BELTATRADispatcher";
        }

        /// <summary>
        /// The URL is stored unchanged. setDefault passes its URL here as it is, while the declared
        /// and added sides pass one built to end in /BELTATRADispatcher.
        /// </summary>
        public DispatcherInfo(String url, String name)
        {
            this.name = name;
            theDispatcher = null;
            instantiated = false;
            theURL = url;
        }

        public BELTATRADispatcher getDispatcher()
        {
            if (instantiated) return theDispatcher;
            // On Mono the dispatcher is a remoting proxy that Activator.GetObject returns for the
            // URL. Elsewhere a local BELTATRADispatcher is created, and
            // FailoverController.initialize receives it with the URL and name.
            if (MonoDetector.IsOnMono)
            {
                theDispatcher = (BELTATRADispatcher)Activator.GetObject(typeof(BELTATRADispatcher), theURL);
            }
            else
            {
                theDispatcher = new BELTATRADispatcher();
                FailoverController.initialize(theDispatcher, theURL, name);
            }
            instantiated = true;
            return theDispatcher;
        }

        public String Name { get { return name; } }

        internal String Url { get { return theURL; } }
    }

    public abstract class JavaSides
    {
        private static Hashtable table;
        private static DispatcherInfo current;
        private static ProxyManager pm;

        private static bool hadRemotingException;
        private static RemotingException theRemotingException;

        static JavaSides()
        {
            table = new Hashtable();
            current = null;
            pm = (ProxyManager)ProxyMFactory.getInstance("PProxyManager");
            hadRemotingException = false;
            theRemotingException = null;
            try
            {
                BELTATRARemotingConfiguration.Configure();
                // setDefault runs first, so "default" is already in the table before the declared
                // sides are read; a declared name of "default" is rejected below.
                setDefault(getInitialEntry());
                if (pm.isServer() || pm.isTrial())
                {
                    NameValueCollection settings =
                       (NameValueCollection)
                       ConfigurationManager.GetSection("renrador/javaSideDeclarations");

                    if (settings != null)
                    {
                        foreach (String key in settings.AllKeys)
                        {
                            // Example: the key "east_PrimaryURL" yields the side name "east".
                            // LastIndexOf cuts at the final suffix, so "a_PrimaryURL_PrimaryURL"
                            // gives "a_PrimaryURL".
                            if (key.EndsWith("_PrimaryURL"))
                            {
                                int index = key.LastIndexOf("_PrimaryURL");
                                String name = key.Substring(0, index);
                                if (name == "default")
                                {
                                    throw new RemotingException(
                                        Messages.getMessage("JAVASIDES_1"));
                                }
                                // A name already in the table throws. The exception leaves the
                                // loop, and entries added before it stay.
                                if (table.ContainsKey(name))
                                {
                                    throw new RemotingException(
                                        Messages.getMessage("JAVASIDES_2") + " " + name);
                                }
                                String value = settings[key];
                                try
                                {
                                    GeneralizedURI uri = new GeneralizedURI(value);
                                    String path = uri.Path;
                                    // Only "/" or "/BELTATRADispatcher" is accepted; both are
                                    // normalized to the same "/BELTATRADispatcher" URL below.
                                    if (path != "/" && path != "/BELTATRADispatcher")
                                    {
                                        throw new RemotingException(
                                            Messages.getMessage("JAVASIDES_3") + " " + path);
                                    }
                                    table[name] = new DispatcherInfo(
                                        uri.Scheme + "://" + uri.Host + ":" + uri.Port +
                                        "/BELTATRADispatcher", name);
                                }
                                catch (UriFormatException)
                                {
                                    throw new RemotingException(
                                        Messages.getMessage("JAVASIDES_4") + " " + value);
                                }
                            }
                        }
                    }
                }
            }
            catch (RemotingException theException)
            {
                 // The failure is recorded instead of escaping the type initializer.
                 // getInitialEntry rethrows the stored exception when it is later called with no
                 // client type registered.
                 hadRemotingException = true;
                theRemotingException = theException;
            }
        }

        /// <summary>
        /// Chooses the client type entry that becomes "default". No entries gives null while no
        /// remoting error is recorded, and exactly one gives that entry. With several, it takes the
        /// first whose URL path is /BELTATRADispatcher, and otherwise the first entry.
        /// </summary>
        internal static WellKnownClientTypeEntry getInitialEntry()
        {
            WellKnownClientTypeEntry[] entries =
                RemotingConfiguration.GetRegisteredWellKnownClientTypes();
            if (entries.Length == 0 && !hadRemotingException) return null;
            if (entries.Length == 1) return entries[0];

            for (int i = 0 ; i < entries.Length ; i++)
            {
                String value = entries[i].ObjectUrl;
                // Only the copy used for parsing is rewritten to the localhost form, which matches
                // the URL DispatcherInfo builds for sharedmem; the entry returned keeps its
                // original ObjectUrl.
                if (value != null && value.Equals("sharedmem:///BELTATRADispatcher"))
                    value = "sharedmem://localhost/BELTATRADispatcher";
                try
                {
                    Uri aURI = new Uri(value);
                    String path = aURI.AbsolutePath;
                    if (path == "/BELTATRADispatcher")
                        return entries[i];
                }
                catch (UriFormatException theException)
                {
                    String message = theException.Message;
                    message = message + "  Invalid uri is " + value;
                    // The rethrown exception appends the offending URL to the parser's message.
                    throw new UriFormatException(message);
                }
            }
            // Reached with zero entries only when an error was recorded, since zero entries
            // without an error already returned null above.
            if (hadRemotingException && entries.Length == 0) throw theRemotingException;
            return entries[0]; // Arbitrary if more than one with same path.
        }

        /// <summary>
        /// Only the first default counts: once "default" is in the table, neither the table nor
        /// current changes here.
        /// </summary>
        internal static void setDefault(Type theType, String theUrl)
        {
            if (!table.Contains("default"))
            {
                current = new DispatcherInfo(theUrl, "default");
                table["default"] = current;
            }
        }

        internal static void setDefault(WellKnownClientTypeEntry theEntry)
        {
            // A null entry, meaning no client type was registered, leaves the table without
            // "default" and leaves current null.
            if (theEntry == null) return;
            if (!table.Contains("default"))
            {
                current = new DispatcherInfo(theEntry.ObjectUrl, "default");
                table["default"] = current;
            }
        }

        internal static BELTATRADispatcher Current
        {
            get
            {
                // Current is null until a default entry exists or setJavaServer selects a side.
                // Otherwise the current entry creates its dispatcher on first access.
                if (current != null) return current.getDispatcher();
                else return null;
            }
        }

        public static void addJavaServer(String name, JavaScheme scheme, String host, int port)
        {
            if (!pm.isServer() && !pm.isTrial())
            {
                throw new InvalidLicenseException(
                    Messages.getMessage("JAVASIDES_5") + "  " +
                    Messages.getMessage("JAVASIDES_6"));
            }
            // An existing name, including "default", is rejected rather than replaced. Adding a
            // side does not change current.
            if (table[name] != null)
            {
                throw new RemotingException(
                    Messages.getMessage("JAVASIDES_7") + " " + name);
            }
            String schemePart;
            // Only binary and http are accepted here, whereas DispatcherInfo's scheme constructor
            // also produces sharedmem URLs.
            if (scheme == JavaScheme.binary) schemePart = "jtcp";
            else if (scheme == JavaScheme.http) schemePart = "http";
            else throw new RemotingException(
                     Messages.getMessage("JAVASIDES_8"));
            table[name] = new DispatcherInfo(schemePart + "://" + host + ":" + port +
                "/BELTATRADispatcher", name);
        }

        public static void setJavaServer(String name)
        {
            setJavaServer(name, false);
        }

        /// <summary>
        /// The runtime's own calls (Overrides visiting each declared Java side and putting the
        /// caller's back) select among the sides already declared, and skip the user check.
        /// </summary>
        internal static void setJavaServer(String name, bool runtimeCall)
        {
            if (!runtimeCall && !pm.isServer() && !pm.isTrial())
            {
                throw new InvalidLicenseException(
                    Messages.getMessage("JAVASIDES_9") + "  " +
                    Messages.getMessage("JAVASIDES_10"));
            }
            // An unknown name throws and leaves current unchanged.
            DispatcherInfo info = (DispatcherInfo)table[name];
            if (info == null)
            {
                throw new RemotingException(Messages.getMessage("JAVASIDES_11"));
            }
            current = info;
        }

        public static void resetDefaultJavaServer()
        {
            if (!pm.isServer() && !pm.isTrial())
            {
                throw new InvalidLicenseException(
                    Messages.getMessage("JAVASIDES_12") + "  " +
                    Messages.getMessage("JAVASIDES_13"));
            }
            // If no default was ever set, this stores null, and Current then returns null.
            current = (DispatcherInfo)table["default"];
        }

        public static String[] servers()
        {
            // Copies the keys, including "default" when present, into a new array. Hashtable
            // defines no key order, so the order of names is not guaranteed.
            ICollection kys = table.Keys;
            int cnt = kys.Count;
            String[] allkeys = new String[cnt];
            int i = 0;
            foreach (object o in kys)
            {
                allkeys[i++] = (String)o;
            }
            return allkeys;
        }

        /// <summary>
        /// An unknown name yields null instead of an exception, unlike isAlive.
        /// </summary>
        internal static BELTATRADispatcher getDispatcher(String name)
        {
            DispatcherInfo info = (DispatcherInfo)table[name];
            if (info == null) return null;
            return info.getDispatcher();
        }

        public static JavaSideInfo getJavaSideInfo(String name)
        {
            DispatcherInfo theInfo = (DispatcherInfo)table[name];
            if (theInfo == null) return null;
            // A new JavaSideInfo is built from the stored URL on each call.
            return new JavaSideInfo(name, theInfo.Url);
        }

        public static bool isAlive()
        {
            // Throws RemotingException if no "default" entry was registered.
            return isAlive("default");
        }

        public static bool isAlive(String name)
        {
            DispatcherInfo theInfo = (DispatcherInfo)table[name];
            if (theInfo == null)
            {
                throw new RemotingException(
                    Messages.getMessage("JAVASIDES_14") + " " + name);
            }

            // Any exception from creating the dispatcher or from poll counts as not alive. The
            // first call for an entry may also create its dispatcher.
            try
            {
                IJNBDispatcher theDispatcher = theInfo.getDispatcher();
                theDispatcher.poll();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads current directly, so it needs a selected side; with none, this throws
        /// NullReferenceException.
        /// </summary>
        public static String CurrentJavaSideName { get { return current.Name; } }
    }
}
