using System;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Collections;
using System.Configuration;
using com.renrador.obrabex;
using System.Runtime.Serialization.Formatters;

namespace com.renrador.solmeno {
    public class BELTATRARemotingConfiguration {
	private static bool isConfigured = false;
	private static bool isVC90Error = false;

	internal static bool IsConfigured {
	    get {
		return isConfigured;
	    }
	}

	internal static void Configure() {
	    if(isConfigured)
		return;

	    if(configureFromProgram())
		return;

	    if(configureFromAppConfig())
		return;

	    string execPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase); // this is a URI
	    execPath = execPath.Substring(6); // strip off leading "file:\"				
	    string configPath = execPath + "\\SolmeNo.config";
	    if(!File.Exists(configPath)) { // BELTATRAGacProxy.dll might be in the gac not in the bin
		// We will look first in system path\..\Inetpub\wwwroot\SolmeNo.config
		// Then in system path \..\SolmeNo.config
		    string sysRoot = System.Environment.SystemDirectory;
		    string root = Path.GetPathRoot(sysRoot);
		string testPath = root + "Inetpub\\wwwroot\\SolmeNo.config";
		if(File.Exists(testPath)) {
		    // should be precisely this
		    configPath = testPath;
		} else {
		    configPath = root + "SolmeNo.config";
		    if(!File.Exists(configPath)) {
			throw new ApplicationException(Messages.getMessage("JNBREMOTINGCONFIGURATION_1"));
		    }
		}
	    }
	    RemotingConfiguration.Configure(configPath);
	    isConfigured = true;
	}

	// moving beyond proxygen 3.0, we change how we config remoting for the dot net side
	// the java side is not configed per app, so the remoting config always stays in the XML file
	public static void configureFromJavaSide() {
	    isConfigured = true;
	    // from proxygen 3.5 onwards, if we execute from Java side, we'll use shared memory only
	    RemotingConfiguration.RegisterWellKnownClientType(typeof(BELTATRADispatcher), "sharedmem:///BELTATRADispatcher");
	}

	/**
	 * Check to see if programmatic config was done and if so use it
	 */
	private static bool configureFromProgram() {
	    if(!ProgrammaticallyConfiguredRemoting)
		return false;

	    IDictionary binaryChannelProperties = new Hashtable();
	    if(hasLocalConfig && localScheme == JavaScheme.binary) {
		binaryChannelProperties["port"] = localPort.ToString();
		binaryChannelProperties["J2NUseIPv6"] = m_useIPv6.ToString();
		binaryChannelProperties["J2NUseSSL"] = m_localUseSSL.ToString();
		binaryChannelProperties["certificateLocation"] = m_serverCertificateLocation;
	    }
	    binaryChannelProperties["N2JUseSSL"] = m_useSSL.ToString();
	    BELTATRABinaryChannel binChannel = new BELTATRABinaryChannel(binaryChannelProperties, null, null);
	    ChannelServices.RegisterChannel(binChannel);

	    IDictionary httpChannelProperties = new Hashtable();
	    if(hasLocalConfig && localScheme == JavaScheme.http) {
		httpChannelProperties["port"] = localPort.ToString();
		httpChannelProperties["J2NUseIPv6"] = m_useIPv6.ToString();
		httpChannelProperties["J2NUseSSL"] = m_localUseSSL.ToString();
		httpChannelProperties["certificateLocation"] = m_serverCertificateLocation;
	    }
	    httpChannelProperties["N2JUseSSL"] = m_useSSL.ToString();

	    //set formatter and serializer
	    SoapServerFormatterSinkProvider serverProv = new SoapServerFormatterSinkProvider();
	    try {		
		setTypeFilterLevel(serverProv);
	    } catch(TypeLoadException) {
		// ignore. must be .NET 1 or a partner that does not allow full typefilterlevel	
	    }

	    SoapClientFormatterSinkProvider clientProv = new SoapClientFormatterSinkProvider();

	    HttpChannel httpChannel;
	    try {
		httpChannel = new HttpChannel(httpChannelProperties, clientProv, serverProv);
		ChannelServices.RegisterChannel(httpChannel);
	    } catch(RemotingException) {
		// there's already an http channel registered
		// we'll have to continue to hope that we can use that one				
	    } catch(ArgumentNullException) {
		// this can be thrown due to a bug in .NET sorting out protocol handlers
		// we'll ignore it and hope for the best..... 
		if((hasRemoteConfig && remoteScheme == JavaScheme.http) || (hasLocalConfig && localScheme == JavaScheme.http)) { // in this case, these goobers will be in big trouble...			
		    throw;
		}
	    }

	    if(hasRemoteConfig && remoteScheme == JavaScheme.sharedmem) {
		com.renrador.solmeno.proxym.ProxyMFactory.getInstance("PProxyManager"); 
		detectVC90(); // if we're starting a JVM, make sure we can find it
		IDictionary sharedMemChannelProperties = new Hashtable();
		sharedMemChannelProperties["jvm"] = jvmLocation;
		sharedMemChannelProperties["obrabex"] = obrabexLocation;
		sharedMemChannelProperties["bcel"] = bcelLocation;
		sharedMemChannelProperties["classpath"] = classpath;
		sharedMemChannelProperties["javaEntry"] = javaEntryPath;
		for(int i = 0; i < jvmOptions.Length; i++) {
		    sharedMemChannelProperties["jvmOptions." + i] = jvmOptions[i];
		}
		int mapEnums = MapEnumHelper.MapEnums ? 1 : 0;
		SelleBexdMemChannel sharedMemChannel = new SelleBexdMemChannel(sharedMemChannelProperties, null, null, mapEnums);
		ChannelServices.RegisterChannel(sharedMemChannel);
	    }


	    if(hasRemoteConfig) {
		JavaScheme remoteScheme = BELTATRARemotingConfiguration.remoteScheme;
		string remoteHost = BELTATRARemotingConfiguration.remoteHost;
		int remotePort = BELTATRARemotingConfiguration.remotePort;

		string url = null;
		if(remoteScheme == JavaScheme.binary) {
		    url = "jtcp://";
		} else if(remoteScheme == JavaScheme.http) {
		    if(m_useSSL) {
			url = "https://";
		    } else {
			url = "http://";
		    }
		} else if(remoteScheme == JavaScheme.sharedmem) {
		    url = "sharedmem:///BELTATRADispatcher";
		} else {
		    // this should never happen
		}
		if(remoteScheme != JavaScheme.sharedmem) {
		    url = url + remoteHost + ":" + remotePort + "/BELTATRADispatcher";
		}
		RemotingConfiguration.RegisterWellKnownClientType(typeof(BELTATRADispatcher), url);
	    }

	    if(hasLocalConfig) {
		JavaScheme localScheme = BELTATRARemotingConfiguration.localScheme;
		int localPort = BELTATRARemotingConfiguration.localPort;
		string url = null;
		if(localScheme == JavaScheme.binary) {
		    url = "jtcp://";
		} else if(localScheme == JavaScheme.http) {
		    if(m_localUseSSL) {
			url = "https://";
		    } else {
			url = "http://";
		    }
		}

		url = url + "localhost:" + localPort + "/BELTATRADotNetDispatcher";
		RemotingConfiguration.RegisterWellKnownServiceType(typeof(BELTATRADotNetDispatcher), url, WellKnownObjectMode.Singleton);
	    }
	    isConfigured = true;
	    return true;
	}

	private static void setTypeFilterLevel(SoapServerFormatterSinkProvider serverProv) {
	    serverProv.TypeFilterLevel = TypeFilterLevel.Full;
	}


	/**
	 * Check to see if there's an appropriate App.Config and use it
	 */
	private static bool configureFromAppConfig() {
	    // we're expecting the Settings dictionary to have the following info
	    // the Object Type is opaque to us, but we'll need to parse each element
	    // within the collection. For consistency,
	    // all kvps will be of the form of "name-->value", and will all be strings
	    IDictionary dotNetToJavaSettings = (IDictionary)ConfigurationManager.GetSection("renrador/dotNetToJavaConfig");
	    IDictionary javaToDotNetSettings = (IDictionary)ConfigurationManager.GetSection("renrador/javaToDotNetConfig");
	    if(dotNetToJavaSettings == null && javaToDotNetSettings == null)
		return false;

	    ///////////////////// dotNetToJava Settings
	    string remoteSchemeString = null;
	    string remoteHostString = null;
	    string remotePortString = null;		
	    string localSchemeString = null;
	    string localPortString = null;		
	    string jvmLocation = null;
	    string obrabexLocation = null;
	    string bcelLocation = null;
	    string classpath = null;
	    string javaEntryPath = null;
	    string javaUseSSLString = null;

	    bool javaUseSSL = false;
	    bool hasDotNetToJavaSettings;
	    if(dotNetToJavaSettings != null) {
		hasDotNetToJavaSettings = true;
		remoteSchemeString = (string)dotNetToJavaSettings["scheme"];
		remoteHostString = (string)dotNetToJavaSettings["host"];
		remotePortString = (string)dotNetToJavaSettings["port"];
		jvmLocation = (string)dotNetToJavaSettings["jvm"];

		// check for optional 32 bit/64 bit options
		if(jvmLocation == null || jvmLocation == String.Empty) {
		    if(X64Check.Is64Bit()) {
			jvmLocation = (string)dotNetToJavaSettings["jvm64"];
		    } else {
			jvmLocation = (string)dotNetToJavaSettings["jvm32"];
		    }
		}
		obrabexLocation = (string)dotNetToJavaSettings["obrabex"];
		bcelLocation = (string)dotNetToJavaSettings["bcel"];
		classpath = (string)dotNetToJavaSettings["classpath"];
		javaEntryPath = (string)dotNetToJavaSettings["javaEntry"];
		javaUseSSLString = (string)dotNetToJavaSettings["useSSL"];
		if(javaUseSSLString != null && javaUseSSLString.ToLower().Equals("true")) {
		    javaUseSSL = true;
		} else {
		    javaUseSSL = false;
		}
	    } else {
		hasDotNetToJavaSettings = false;
	    }

	    ///////////////////// javaToDotNetSettings
	    string dotNetSchemeString = null;
	    string dotNetPortString = null;
	    string serverCertificateLocation = null;
	    string useSSLString = null;
	    bool useSSL = false;

	    string useIPv6String = null;
	    bool useIPv6 = false;

	    bool hasJavaToDotNetSettings;
	    if(javaToDotNetSettings != null) {
		hasJavaToDotNetSettings = true;
		dotNetSchemeString = (string)javaToDotNetSettings["scheme"];
		dotNetPortString = (string)javaToDotNetSettings["port"];
		useSSLString = (string)javaToDotNetSettings["useSSL"];
		serverCertificateLocation = (string)javaToDotNetSettings["certificateLocation"];

		useIPv6String = (string)javaToDotNetSettings["useIPv6"];
		if(useIPv6String != null && useIPv6String.ToLower().Equals("true")) {
		    useIPv6 = true;
		}

		if(useSSLString != null && useSSLString.ToLower().Equals("true")) {
		    useSSL = true;
		} else {
		    useSSL = false;
		}
	    } else {
		hasJavaToDotNetSettings = false;
	    }

	    ///////////////////// Validation of Settings			
	    JavaScheme remoteScheme = JavaScheme.binary; // to make compiler happy
	    int remotePort = 0; // to make compiler happy
	    if(hasDotNetToJavaSettings) { // we have remote proxies
		if("jtcp" == remoteSchemeString) {
		    remoteScheme = JavaScheme.binary;
		} else if("http" == remoteSchemeString) {
		    remoteScheme = JavaScheme.http;
		} else if("sharedmem" == remoteSchemeString) {
		    remoteScheme = JavaScheme.sharedmem;
		} else {
		    throw new RemotingException(Messages.getMessage("JNBREMOTINGCONFIGURATION_2"));
		}
		if(remotePortString != null && remoteScheme != JavaScheme.sharedmem) {
		    try {
			remotePort = int.Parse(remotePortString);
		    } catch(FormatException) {
			throw new RemotingException(Messages.getMessage("JNBREMOTINGCONFIGURATION_3"));
		    }
		} else if(remoteScheme != JavaScheme.sharedmem) {
		    throw new RemotingException(Messages.getMessage("JNBREMOTINGCONFIGURATION_4"));
		}
		if(remoteHostString == null && remoteScheme != JavaScheme.sharedmem) {
		    throw new RemotingException(Messages.getMessage("JNBREMOTINGCONFIGURATION_5"));
		}
		if(remoteScheme == JavaScheme.sharedmem) {
		    if(jvmLocation == null) {
			throw new RemotingException(Messages.getMessage("JNBREMOTINGCONFIGURATION_6"));
		    }
		    if(obrabexLocation == null) {
			throw new RemotingException(Messages.getMessage("JNBREMOTINGCONFIGURATION_7"));
		    }
		    if(bcelLocation == null)
			throw new RemotingException(Messages.getMessage("JNBREMOTINGCONFIGURATION_8"));

		    if(classpath == null)
			throw new RemotingException(Messages.getMessage("JNBREMOTINGCONFIGURATION_9"));
		}
	    }
			
	    JavaScheme localScheme = JavaScheme.binary; // to make compiler happy
	    int localPort = 0; // to make compiler happy
	    if(hasJavaToDotNetSettings) { // we have local proxies
		if("jtcp" == dotNetSchemeString) {
		    localScheme = JavaScheme.binary;
		} else if("http" == dotNetSchemeString) {
		    localScheme = JavaScheme.http;
		} else {
		    throw new RemotingException(Messages.getMessage("JNBREMOTINGCONFIGURATION_10"));
		}
		if(dotNetPortString != null) {
		    try {
			localPort = int.Parse(dotNetPortString);
		    } catch(FormatException) {
			throw new RemotingException(Messages.getMessage("JNBREMOTINGCONFIGURATION_11"));
		    }
		} else {
		    throw new RemotingException(Messages.getMessage("JNBREMOTINGCONFIGURATION_12"));
		}
		if(useSSL) {
		    if(serverCertificateLocation == null || !File.Exists(serverCertificateLocation)) {
			throw new RemotingException(Messages.getMessage("JNBREMOTINGCONFIGURATION_13"));
		    }
		}
	    }

	    // if we're going to do local (i.e. Java-->.NET), we will have to set up an alternate set of properties
	    // copied by and large from the remote ones
	    // first set up the encapsulated ChannelProvider first
	    IDictionary binaryChannelProperties = new Hashtable();
	    if(hasJavaToDotNetSettings && localScheme == JavaScheme.binary) {
		binaryChannelProperties["port"] = localPort.ToString();
		binaryChannelProperties["J2NUseSSL"] = useSSL.ToString();
		binaryChannelProperties["certificateLocation"] = serverCertificateLocation;
		binaryChannelProperties["J2NUseIPv6"] = useIPv6.ToString();
	    }
	    binaryChannelProperties["N2JUseSSL"] = javaUseSSL.ToString();
	    BELTATRABinaryChannel binChannel = new BELTATRABinaryChannel(binaryChannelProperties, null, null);
	    ChannelServices.RegisterChannel(binChannel);
	    IDictionary httpChannelProperties = new Hashtable();
	    if(hasJavaToDotNetSettings && localScheme == JavaScheme.http) {
		httpChannelProperties["port"] = localPort.ToString();
		httpChannelProperties["J2NUseSSL"] = useSSL.ToString();
		httpChannelProperties["certificateLocation"] = serverCertificateLocation;
		httpChannelProperties["J2NUseIPv6"] = useIPv6;
	    }
	    httpChannelProperties["N2JUseSSL"] = javaUseSSL.ToString();

	    //set formatter and serializer
	    SoapServerFormatterSinkProvider serverProv = new SoapServerFormatterSinkProvider();
	    try {
		setTypeFilterLevel(serverProv);
	    } catch(TypeLoadException) {
		// ignore. Must be .NET 1 or a partner that doesn't allow full typefilterlevel.
	    }
	    SoapClientFormatterSinkProvider clientProv = new SoapClientFormatterSinkProvider();
	    try {
		HttpChannel httpChannel = new HttpChannel(httpChannelProperties,clientProv,serverProv);
		ChannelServices.RegisterChannel(httpChannel);
	    } catch(RemotingException) {
		// there's already an http channel registered
		// we'll have to continue to hope that we can use that one				
	    } catch(ArgumentNullException) {
		// this can be thrown due to a bug in .NET sorting out protocol handlers
		// we'll ignore it and hope for the best..... 
		if((hasDotNetToJavaSettings && remoteScheme == JavaScheme.http) || (hasJavaToDotNetSettings && localScheme == JavaScheme.http)) {
		    // in this case, these goobers will be in big trouble...			
		    throw;
		}
	    }
	    if(hasDotNetToJavaSettings && remoteScheme == JavaScheme.sharedmem) {
		com.renrador.solmeno.proxym.ProxyMFactory.getInstance("PProxyManager"); 
		detectVC90(); // if we're starting a JVM, make sure we can find it
		IDictionary sharedMemChannelProperties = new Hashtable();
		sharedMemChannelProperties["jvm"] = jvmLocation;
		sharedMemChannelProperties["obrabex"] = obrabexLocation;
		sharedMemChannelProperties["bcel"] = bcelLocation;
		sharedMemChannelProperties["classpath"] = classpath;
		sharedMemChannelProperties["javaEntry"] = javaEntryPath;
		foreach(string optionKey in dotNetToJavaSettings.Keys) {
		    if(optionKey.StartsWith("jvmOptions.")) {
			sharedMemChannelProperties[optionKey] = dotNetToJavaSettings[optionKey];
		    }
		}
		int mapEnums = MapEnumHelper.MapEnums ? 1 : 0;
		SelleBexdMemChannel sharedMemChannel = new SelleBexdMemChannel(sharedMemChannelProperties, null, null, mapEnums);
		ChannelServices.RegisterChannel(sharedMemChannel);
	    }


	    if(hasDotNetToJavaSettings) {
		string url = null;
		if(remoteScheme == JavaScheme.binary) {
		    url = "jtcp://";
		} else if(remoteScheme == JavaScheme.http) {
		    if(javaUseSSL) {
			url = "https://";
		    } else {
			url = "http://";
		    }
		} else if(remoteScheme == JavaScheme.sharedmem) {
		    url = "sharedmem:///BELTATRADispatcher";
		} else {	
		    // this should never happen
		}
		if(remoteScheme != JavaScheme.sharedmem) {
		    url = url + remoteHostString + ":" + remotePort + "/BELTATRADispatcher";
		}
		RemotingConfiguration.RegisterWellKnownClientType(typeof(BELTATRADispatcher), url);
	    }

	    if(hasJavaToDotNetSettings) {
		string url = null;
		if(localScheme == JavaScheme.binary) {
		    url = "jtcp://";
		} else if(localScheme == JavaScheme.http) {
		    if(useSSL) {
			url = "https://";
		    } else {
			url = "http://";
		    }
		}
		url = url + "localhost:" + localPort + "/BELTATRADotNetDispatcher";

		RemotingConfiguration.RegisterWellKnownServiceType(typeof(BELTATRADotNetDispatcher), url, WellKnownObjectMode.Singleton);
	    }
	    isConfigured = true;
	    return true;
	}

	/**
	 * This is to handle VC90 manifest problems, where we not only can't load msvcr90.dll, but
	 * also crash (.NET 2.0) or are unable to make the default app domain (.NET 1.1 and lower) with
	 * little or no information about the cause.
	 * 
	 * We check by looking for quintuplet files in the winsxs directory. If we don't find 
	 * Microsoft.VC90.CRT, we save a flag so that if an exception is thrown, the MissingOrIncorrectException
	 * will catch one of the more useful exceptions (e.g. .NETExceptionInDefaultAppDomain) and
	 * the appropriate inner exception will be thrown.
	 * 
	 * This will be greately simplified for ProxyGen V7, since we can just add a manifest file
	 * to the ObraBex.dll.
	 */
	public static bool IsVC90Error {
	    get {
		return isVC90Error;
	    }
	}

	private static void detectVC90() {
	    string windowsDir = System.Environment.GetEnvironmentVariable("windir");
	    if(windowsDir == null) {
		return;
	    }
	    string windowsSXSDir;
	    if(windowsDir.EndsWith("\\")) {
		windowsSXSDir = windowsDir + "WinSxS";
	    } else {
		windowsSXSDir = windowsDir + "\\WinSxS";
	    }
	    
	    DirectoryInfo winSxSInfo = new DirectoryInfo(windowsSXSDir);
	    DirectoryInfo[] foundVC90Dirs = winSxSInfo.GetDirectories("*_Microsoft.VC90.CRT_*");
	    if(foundVC90Dirs == null || foundVC90Dirs.Length == 0) {
		isVC90Error = true;
		throw new MissingOrIncorrectVCRuntimeException(Messages.getMessage("JNBREMOTINGCONFIGURATION_19"));
	    }
	}


	private static bool m_programmaticallyConfiguredRemoting = false;

	private static bool m_hasRemoteConfig = false;
	private static JavaScheme m_remoteScheme;
	private static string m_remoteHost;
	private static int m_remotePort;

	private static bool m_hasLocalConfig = false;
	private static JavaScheme m_localScheme;
	private static int m_localPort;

	private static bool m_useSSL = false;
	private static bool m_localUseSSL = false;
	private static string m_serverCertificateLocation = null;

	private static bool m_useIPv6 = false;
	static internal bool ProgrammaticallyConfiguredRemoting {
	    get {
		return m_programmaticallyConfiguredRemoting;
	    }
	}

	static internal bool hasRemoteConfig {
	    get {
		return m_hasRemoteConfig;
	    }
	}

	static internal JavaScheme remoteScheme {
	    get {
		return m_remoteScheme;
	    }
	}

	static internal string remoteHost {
	    get {
		return m_remoteHost;
	    }
	}

	static internal int remotePort {
	    get {
		return m_remotePort;
	    }
	}

	static internal bool hasLocalConfig {
	    get {
		return m_hasLocalConfig;
	    }
	}

	static internal JavaScheme localScheme {
	    get {
		return m_localScheme;
	    }
	}

	static internal int localPort {
	    get {
		return m_localPort;
	    }
	}


	private static string m_jvmLocation;
	private static string m_obrabexLocation;
	private static string m_bcelLocation;
	private static string m_classpath;
	private static string[] m_jvmOptions;
	private static string m_javaEntryPath = null;

	static internal string jvmLocation {
	    get {
		return m_jvmLocation;
	    }
	}

	static internal string obrabexLocation {
	    get {
		return m_obrabexLocation;
	    }
	}

	static internal string bcelLocation {
	    get {
		return m_bcelLocation;
	    }
	}

	static internal string classpath {
	    get {
		return m_classpath;
	    }
	}

	static internal string[] jvmOptions {
	    get {
		return m_jvmOptions;
	    }
	}

	static internal string javaEntryPath {
	    get {
		return m_javaEntryPath;
	    }
	}


	/**
	 * Specify remote scheme with full configuration (only SHMEM supported)
	 */
	public static void specifyRemotingConfiguration(JavaScheme remoteScheme, string jvmLocation, string obrabexLocation, string bcelLocation, string classpath) {
	    specifyRemotingConfiguration(remoteScheme, jvmLocation, obrabexLocation, bcelLocation, classpath, new String[0], null);
	}

	public static void specifyRemotingConfiguration(JavaScheme remoteScheme, string jvmLocation, string obrabexLocation, string bcelLocation, string classpath, string javaEntryPath) {
	    specifyRemotingConfiguration(remoteScheme, jvmLocation, obrabexLocation, bcelLocation, classpath, new String[0], javaEntryPath);
	}

	public static void specifyRemotingConfiguration(JavaScheme remoteScheme, string jvmLocation, string obrabexLocation, string bcelLocation, string classpath, string[] jvmOptions) {
	    specifyRemotingConfiguration(remoteScheme, jvmLocation, obrabexLocation, bcelLocation, classpath, jvmOptions, null);
	}

	public static void specifyRemotingConfiguration(JavaScheme remoteScheme, string jvmLocation, string obrabexLocation, string bcelLocation, string classpath, string[] jvmOptions, string javaEntryPath) {
	    if(isConfigured) {
		throw new RemotingException(Messages.getMessage("JNBREMOTINGCONFIGURATION_14"));
	    }
	    m_programmaticallyConfiguredRemoting = true;
	    if(remoteScheme != JavaScheme.sharedmem) {
		throw new RemotingException(Messages.getMessage("JNBREMOTINGCONFIGURATION_15"));
	    }
	    m_hasRemoteConfig = true;
	    m_remoteScheme = remoteScheme;
	    m_jvmLocation = jvmLocation;
	    m_obrabexLocation = obrabexLocation;
	    m_bcelLocation = bcelLocation;
	    m_classpath = classpath;
	    m_jvmOptions = jvmOptions;
	    m_javaEntryPath = javaEntryPath;
	}

	/** 
	 * Specify remote scheme. Host and port specify where remote Java server is
	 */
	public static void specifyRemotingConfiguration(JavaScheme remoteScheme, string remoteHost, int remotePort, bool useSSL) {
	    if(isConfigured) {
		throw new RemotingException(Messages.getMessage("JNBREMOTINGCONFIGURATION_14"));
	    }
	    m_programmaticallyConfiguredRemoting = true;
	    if(remoteScheme == JavaScheme.sharedmem) {
		throw new RemotingException(Messages.getMessage("JNBREMOTINGCONFIGURATION_16"));
	    }
	    m_hasRemoteConfig = true;
	    m_remoteScheme = remoteScheme;
	    m_remoteHost = remoteHost;
	    m_remotePort = remotePort;
	    m_useSSL = useSSL;

	}

	public static void specifyRemotingConfiguration(JavaScheme remoteScheme, string remoteHost, int remotePort) {
	    specifyRemotingConfiguration(remoteScheme, remoteHost, remotePort, false);
	}


	/**
	 * Specify local scheme and port
	 */
	public static void specifyRemotingConfiguration(JavaScheme localScheme, int localPort, bool useSSL, string serverCertificateLocation, bool useIPv6) {
	    if(isConfigured) {
		throw new RemotingException(Messages.getMessage("JNBREMOTINGCONFIGURATION_14"));
	    }
	    m_programmaticallyConfiguredRemoting = true;
	    if(remoteScheme == JavaScheme.sharedmem) {
		throw new RemotingException(Messages.getMessage("JNBREMOTINGCONFIGURATION_17"));
	    }
	    if(useSSL) {
		if(serverCertificateLocation == null || !File.Exists(serverCertificateLocation)) {
		    throw new RemotingException(Messages.getMessage("JNBREMOTINGCONFIGURATION_18"));
		}
	    }
	    m_hasLocalConfig = true;
	    m_localScheme = localScheme;
	    m_localPort = localPort;
	    m_localUseSSL = useSSL;
	    m_serverCertificateLocation = serverCertificateLocation;
	    m_useIPv6 = useIPv6;
	}

	public static void specifyRemotingConfiguration(JavaScheme localScheme, int localPort, bool useSSL, string serverCertificateLocation) {
	    specifyRemotingConfiguration(localScheme, localPort, useSSL, serverCertificateLocation, false);
	}

	public static void specifyRemotingConfiguration(JavaScheme localScheme, int localPort, bool useIPv6) {
	    specifyRemotingConfiguration(localScheme, localPort, false, null, useIPv6);
	}

	public static void specifyRemotingConfiguration(JavaScheme localScheme, int localPort) {
	    specifyRemotingConfiguration(localScheme, localPort, false, null, false);
	}

	/**
	 * Fully specify remoting configuration, no SHMEM though.
	 */
	public static void specifyRemotingConfiguration(JavaScheme remoteScheme, string remoteHost, int remotePort, JavaScheme localScheme, int localPort, bool useSSL, string serverCertificateLocation, bool useIPv6) {
	    if(isConfigured) {
		throw new RemotingException(Messages.getMessage("JNBREMOTINGCONFIGURATION_14"));
	    }
	    m_programmaticallyConfiguredRemoting = true;
	    if(remoteScheme == JavaScheme.sharedmem) {
		throw new RemotingException(Messages.getMessage("JNBREMOTINGCONFIGURATION_16"));
	    }
	    if(useSSL) {
		if(serverCertificateLocation == null || !File.Exists(serverCertificateLocation)) {
		    throw new RemotingException(Messages.getMessage("JNBREMOTINGCONFIGURATION_18"));
		}
	    }
	    m_hasRemoteConfig = true;
	    m_remoteScheme = remoteScheme;
	    m_remoteHost = remoteHost;
	    m_remotePort = remotePort;

	    m_hasLocalConfig = true;
	    m_localScheme = localScheme;
	    m_localPort = localPort;
	    m_useSSL = useSSL;
	    m_localUseSSL = useSSL;
	    m_serverCertificateLocation = serverCertificateLocation;
	    m_useIPv6 = useIPv6;
	}

	public static void specifyRemotingConfiguration(JavaScheme remoteScheme, string remoteHost, int remotePort, JavaScheme localScheme, int localPort, bool useSSL, string serverCertificateLocation) {
	    specifyRemotingConfiguration(remoteScheme, remoteHost, remotePort, localScheme, localPort, useSSL, serverCertificateLocation, false);
	}

	public static void specifyRemotingConfiguration(JavaScheme remoteScheme, string remoteHost, int remotePort, JavaScheme localScheme, int localPort, bool useIPv6) {
	    specifyRemotingConfiguration(remoteScheme, remoteHost, remotePort, localScheme, localPort, false, null, useIPv6);
	}

	public static void specifyRemotingConfiguration(JavaScheme remoteScheme, string remoteHost, int remotePort, JavaScheme localScheme, int localPort) {
	    specifyRemotingConfiguration(remoteScheme, remoteHost, remotePort, localScheme, localPort, false, null, false);
	}


    }
}
