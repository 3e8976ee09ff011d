/*
 * Turns message keys into localized text through one ResourceManager bound to the
 * SelleBex.SelleBexMessages resources in the assembly that holds this class. Every public constant
 * below holds a string identical to its own name, so a constant and the same literal key reach the
 * same resource entry. Each lookup goes through getMessage, which forwards to
 * ResourceManager.GetString. GetString uses the current UI culture and falls back to the neutral
 * resources. The class keeps no instance state, and its one static manager is created during type
 * initialization, before the first lookup runs.
 */
using System;
using System.Reflection;
using System.Resources;

namespace com.renrador.obrabex
{

    /// <summary>
    /// Provides convenient access to localized messages.
    /// </summary>

    class Messages
    {
        /// <summary>
        /// Private, so the class cannot be instantiated. The class has no access modifier and so is
        /// internal by default, which means only code in this assembly calls getMessage.
        /// </summary>
        private Messages()
        {
        }

        /// <summary>
        /// Returns the text stored under messageName for the current UI culture. A key found in no
        /// culture's resources yields null rather than an exception, and string concatenation
        /// treats that null as empty, as in the version strings built in ProxyMConstants. A null
        /// messageName makes GetString throw ArgumentNullException, and a missing resource file
        /// throws MissingManifestResourceException on the first lookup.
        /// </summary>
        public static String getMessage(String messageName)
        {
			string s;
				// ResourceManager caches each resource set it loads per culture, so repeated calls
				// do not reread the resources. Key matching is case-sensitive by default, so the
				// key must match the resource entry exactly.
				s = messages.GetString(messageName);
			return s;
        }
		
		/// <summary>
		/// GetExecutingAssembly runs here, inside this class, so the resources are sought in the
		/// assembly compiled with Messages under this base name. The embedded resource must carry
		/// that base name plus .resources. Reading a constant below does not initialize this field,
		/// because const values are inlined; only a call to getMessage does.
		/// </summary>
		private static ResourceManager messages = new ResourceManager("SelleBex.SelleBexMessages", Assembly.GetExecutingAssembly());


        // generic runtime strings

        public const string CURRENT_20_VERSION = "CURRENT_20_VERSION";
        /// <summary>
        /// Each key below is only a lookup name. The text, including any version number, lives in
        /// the resource file, so changing a displayed version means editing the resource and not
        /// this class.
        /// </summary>
        public const string CURRENT_20_X64_VERSION = "CURRENT_20_X64_VERSION";
        public const string CURRENT_1X_VERSION = "CURRENT_1X_VERSION";
        /// <summary>
        /// ProxyMConstants.CURRENT_VERSION reads this key through getMessage during its own type
        /// initialization, so that is the place to choose a different version key.
        /// </summary>
        public const string CURRENT_40_VERSION = "CURRENT_40_VERSION";
        /// <summary>
        /// The x64 keys are separate entries, and nothing in this class chooses between a key and
        /// its x64 variant; the caller has to pick one.
        /// </summary>
        public const string CURRENT_40_X64_VERSION = "CURRENT_40_X64_VERSION";

        public const string COPYRIGHT = "COPYRIGHT";
        public const string COPYRIGHT_2 = "COPYRIGHT_2";

        /// <summary>
        /// DOTNET_ADPT_NAME and BIZTALK_ADPT_NAME supply the name part of the adapter version
        /// strings built in ProxyMConstants, which append the version and, on 64-bit, an x64
        /// suffix.
        /// </summary>
        public const string DOTNET_ADPT_NAME = "DOTNET_ADPT_NAME";
        public const string BIZTALK_ADPT_NAME = "BIZTALK_ADPT_NAME";

        //////////////////////////////////////////////////////////////////////
        // AProxyManager

        public const string APROXYMANAGER_1 = "APROXYMANAGER_1";
        /// <summary>
        /// Keys under each heading are numbered from 1 in sequence, and the number only tells
        /// entries apart. Adding a message means adding a constant here and also an entry with the
        /// identical name in the resources.
        /// </summary>
        public const string APROXYMANAGER_2 = "APROXYMANAGER_2";
        public const string APROXYMANAGER_3 = "APROXYMANAGER_3";
        public const string APROXYMANAGER_4 = "APROXYMANAGER_4";
        public const string APROXYMANAGER_5 = "APROXYMANAGER_5";
        public const string APROXYMANAGER_6 = "APROXYMANAGER_6";
        public const string APROXYMANAGER_7 = "APROXYMANAGER_7";

        //////////////////////////////////////////////////////////////////////
        // ArgConverter

        public const string ARGCONVERTER_1 = "ARGCONVERTER_1";
        /// <summary>
        /// A constant whose value has no matching resource entry still compiles, but getMessage
        /// returns null for it at run time.
        /// </summary>
        public const string ARGCONVERTER_2 = "ARGCONVERTER_2";

        //////////////////////////////////////////////////////////////////////
        // ArrayCoordinates

        public const string ARRAYCOORDINATES_1 = "ARRAYCOORDINATES_1";

        //////////////////////////////////////////////////////////////////////
        // AssemblyListHandler

        public const string ASSEMBLYLISTHANDLER_1 = "ASSEMBLYLISTHANDLER_1";

        //////////////////////////////////////////////////////////////////////
        // CallbackListener

        public const string CALLBACKLISTENER_1 = "CALLBACKLISTENER_1";
        /// <summary>
        /// Changing the value of any constant cuts it off from its text in the same way. Renaming
        /// only the identifier is harmless, because lookups use the string value.
        /// </summary>
        public const string CALLBACKLISTENER_2 = "CALLBACKLISTENER_2";
        public const string CALLBACKLISTENER_3 = "CALLBACKLISTENER_3";
        public const string CALLBACKLISTENER_4 = "CALLBACKLISTENER_4";
        public const string CALLBACKLISTENER_5 = "CALLBACKLISTENER_5";
        public const string CALLBACKLISTENER_6 = "CALLBACKLISTENER_6";
        public const string CALLBACKLISTENER_7 = "CALLBACKLISTENER_7";

        //////////////////////////////////////////////////////////////////////
        // ClassInfo

        public const string CLASSINFO_1 = "CLASSINFO_1";
        /// <summary>
        /// The values repeat the identifiers exactly, so searching the resource file for the
        /// identifier used in code finds its entry.
        /// </summary>
        public const string CLASSINFO_2 = "CLASSINFO_2";
        public const string CLASSINFO_3 = "CLASSINFO_3";
        public const string CLASSINFO_4 = "CLASSINFO_4";
        public const string CLASSINFO_5 = "CLASSINFO_5";
        public const string CLASSINFO_6 = "CLASSINFO_6";
        public const string CLASSINFO_7 = "CLASSINFO_7";
        public const string CLASSINFO_8 = "CLASSINFO_8";
        public const string CLASSINFO_9 = "CLASSINFO_9";
        public const string CLASSINFO_10 = "CLASSINFO_10";
        public const string CLASSINFO_11 = "CLASSINFO_11";
        public const string CLASSINFO_12 = "CLASSINFO_12";
        public const string CLASSINFO_13 = "CLASSINFO_13";
        public const string CLASSINFO_14 = "CLASSINFO_14";
        public const string CLASSINFO_15 = "CLASSINFO_15";

        //////////////////////////////////////////////////////////////////////
        // ClassInfoFactory

        public const string CLASSINFOFACTORY_1 = "CLASSINFOFACTORY_1";

        //////////////////////////////////////////////////////////////////////
        // DotNetClassInfo

        public const string DOTNETCLASSINFO_1 = "DOTNETCLASSINFO_1";
        public const string DOTNETCLASSINFO_2 = "DOTNETCLASSINFO_2";

        //////////////////////////////////////////////////////////////////////
        // DotNetSide

        public const string DOTNETSIDE_1 = "DOTNETSIDE_1";

        //////////////////////////////////////////////////////////////////////
        // FailOverController

        public const string FAILOVERCONTROLLER_1 = "FAILOVERCONTROLLER_1";
        /// <summary>
        /// These values are const and are embedded at each call site at compile time, so reading
        /// them never touches the static state of Messages.
        /// </summary>
        public const string FAILOVERCONTROLLER_2 = "FAILOVERCONTROLLER_2";
        public const string FAILOVERCONTROLLER_3 = "FAILOVERCONTROLLER_3";
        public const string FAILOVERCONTROLLER_4 = "FAILOVERCONTROLLER_4";

        //////////////////////////////////////////////////////////////////////
        // FailoverProxy

        public const string FAILOVERPROXY_1 = "FAILOVERPROXY_1";
        /// <summary>
        /// Each entry is looked up by its full name, so reordering or regrouping the constants has
        /// no effect on the text returned.
        /// </summary>
        public const string FAILOVERPROXY_2 = "FAILOVERPROXY_2";

        //////////////////////////////////////////////////////////////////////
        // GeneralizedURI

        public const string GENERALIZEDURI_1 = "GENERALIZEDURI_1";
        public const string GENERALIZEDURI_2 = "GENERALIZEDURI_2";
        public const string GENERALIZEDURI_3 = "GENERALIZEDURI_3";
        public const string GENERALIZEDURI_4 = "GENERALIZEDURI_4";

        //////////////////////////////////////////////////////////////////////
        // InvalidCallbackAttributeException

        public const string INVALIDCALLBACKATTRIBUTEEXCEPTION_1 = "INVALIDCALLBACKATTRIBUTEEXCEPTION_1";

        //////////////////////////////////////////////////////////////////////
        // InvalidLicenseException

        public const string INVALIDLICENSEEXCEPTION_1 = "INVALIDLICENSEEXCEPTION_1";

        //////////////////////////////////////////////////////////////////////
        // JavaControl

        public const string JAVACONTROL_1 = "JAVACONTROL_1";
        public const string JAVACONTROL_2 = "JAVACONTROL_2";
        public const string JAVACONTROL_3 = "JAVACONTROL_3";

        //////////////////////////////////////////////////////////////////////
        // JavaSide

        public const string JAVASIDE_1 = "JAVASIDE_1";
        public const string JAVASIDE_2 = "JAVASIDE_2";
        /// <summary>
        /// The JAVASIDE keys and the JAVASIDES keys below form separate sequences; the trailing S
        /// makes them different resource entries.
        /// </summary>
        public const string JAVASIDE_3 = "JAVASIDE_3";

        //////////////////////////////////////////////////////////////////////
        // JavaSides

        public const string JAVASIDES_1 = "JAVASIDES_1";
        public const string JAVASIDES_2 = "JAVASIDES_2";
        public const string JAVASIDES_3 = "JAVASIDES_3";
        public const string JAVASIDES_4 = "JAVASIDES_4";
        public const string JAVASIDES_5 = "JAVASIDES_5";
        public const string JAVASIDES_6 = "JAVASIDES_6";
        public const string JAVASIDES_7 = "JAVASIDES_7";
        public const string JAVASIDES_8 = "JAVASIDES_8";
        public const string JAVASIDES_9 = "JAVASIDES_9";
        public const string JAVASIDES_10 = "JAVASIDES_10";
        public const string JAVASIDES_11 = "JAVASIDES_11";
        public const string JAVASIDES_12 = "JAVASIDES_12";
        public const string JAVASIDES_13 = "JAVASIDES_13";
        public const string JAVASIDES_14 = "JAVASIDES_14";

        //////////////////////////////////////////////////////////////////////
        // BELTATRABinaryChannelHelper

        public const string JNBBINARYCHANNELHELPER_1 = "JNBBINARYCHANNELHELPER_1";

        //////////////////////////////////////////////////////////////////////
        // BELTATRABinaryFormatter

        public const string JNBBINARYFORMATTER_1 = "JNBBINARYFORMATTER_1";
        /// <summary>
        /// The headings in this region read BELTATRA, but the keys start with JNB. Only the string
        /// value takes part in the lookup, so the resource entries must also start with JNB.
        /// </summary>
        public const string JNBBINARYFORMATTER_2 = "JNBBINARYFORMATTER_2";
        public const string JNBBINARYFORMATTER_3 = "JNBBINARYFORMATTER_3";
        public const string JNBBINARYFORMATTER_4 = "JNBBINARYFORMATTER_4";
        public const string JNBBINARYFORMATTER_5 = "JNBBINARYFORMATTER_5";
        public const string JNBBINARYFORMATTER_6 = "JNBBINARYFORMATTER_6";
        public const string JNBBINARYFORMATTER_7 = "JNBBINARYFORMATTER_7";
        public const string JNBBINARYFORMATTER_8 = "JNBBINARYFORMATTER_8";
        public const string JNBBINARYFORMATTER_9 = "JNBBINARYFORMATTER_9";
        public const string JNBBINARYFORMATTER_10 = "JNBBINARYFORMATTER_10";
        public const string JNBBINARYFORMATTER_11 = "JNBBINARYFORMATTER_11";
        public const string JNBBINARYFORMATTER_12 = "JNBBINARYFORMATTER_12";
        public const string JNBBINARYFORMATTER_13 = "JNBBINARYFORMATTER_13";
        public const string JNBBINARYFORMATTER_14 = "JNBBINARYFORMATTER_14";
        public const string JNBBINARYFORMATTER_15 = "JNBBINARYFORMATTER_15";
        public const string JNBBINARYFORMATTER_16 = "JNBBINARYFORMATTER_16";
        public const string JNBBINARYFORMATTER_17 = "JNBBINARYFORMATTER_17";
        public const string JNBBINARYFORMATTER_18 = "JNBBINARYFORMATTER_18";
        public const string JNBBINARYFORMATTER_19 = "JNBBINARYFORMATTER_19";
        public const string JNBBINARYFORMATTER_20 = "JNBBINARYFORMATTER_20";
        public const string JNBBINARYFORMATTER_21 = "JNBBINARYFORMATTER_21";
        public const string JNBBINARYFORMATTER_22 = "JNBBINARYFORMATTER_22";

        //////////////////////////////////////////////////////////////////////
        // BELTATRADotNetDispatcher

        public const string JNBDOTNETDISPATCHER_1 = "JNBDOTNETDISPATCHER_1";

        //////////////////////////////////////////////////////////////////////
        // BELTATRADotNetValueObject

        public const string JNBDOTNETVALUEOBJECT_1 = "JNBDOTNETVALUEOBJECT_1";
        /// <summary>
        /// getMessage returns the stored text unchanged and does no formatting, so filling in any
        /// values is left to the caller.
        /// </summary>
        public const string JNBDOTNETVALUEOBJECT_2 = "JNBDOTNETVALUEOBJECT_2";

        //////////////////////////////////////////////////////////////////////
        // BELTATRARemotingConfiguration

        public const string JNBREMOTINGCONFIGURATION_1 = "JNBREMOTINGCONFIGURATION_1";
        public const string JNBREMOTINGCONFIGURATION_2 = "JNBREMOTINGCONFIGURATION_2";
        public const string JNBREMOTINGCONFIGURATION_3 = "JNBREMOTINGCONFIGURATION_3";
        public const string JNBREMOTINGCONFIGURATION_4 = "JNBREMOTINGCONFIGURATION_4";
        public const string JNBREMOTINGCONFIGURATION_5 = "JNBREMOTINGCONFIGURATION_5";
        public const string JNBREMOTINGCONFIGURATION_6 = "JNBREMOTINGCONFIGURATION_6";
        public const string JNBREMOTINGCONFIGURATION_7 = "JNBREMOTINGCONFIGURATION_7";
        public const string JNBREMOTINGCONFIGURATION_8 = "JNBREMOTINGCONFIGURATION_8";
        public const string JNBREMOTINGCONFIGURATION_9 = "JNBREMOTINGCONFIGURATION_9";
        public const string JNBREMOTINGCONFIGURATION_10 = "JNBREMOTINGCONFIGURATION_10";
        public const string JNBREMOTINGCONFIGURATION_11 = "JNBREMOTINGCONFIGURATION_11";
        public const string JNBREMOTINGCONFIGURATION_12 = "JNBREMOTINGCONFIGURATION_12";
        public const string JNBREMOTINGCONFIGURATION_13 = "JNBREMOTINGCONFIGURATION_13";
        public const string JNBREMOTINGCONFIGURATION_14 = "JNBREMOTINGCONFIGURATION_14";
        public const string JNBREMOTINGCONFIGURATION_15 = "JNBREMOTINGCONFIGURATION_15";
        public const string JNBREMOTINGCONFIGURATION_16 = "JNBREMOTINGCONFIGURATION_16";
        public const string JNBREMOTINGCONFIGURATION_17 = "JNBREMOTINGCONFIGURATION_17";
        public const string JNBREMOTINGCONFIGURATION_18 = "JNBREMOTINGCONFIGURATION_18";
        public const string JNBREMOTINGCONFIGURATION_19 = "JNBREMOTINGCONFIGURATION_19";

        //////////////////////////////////////////////////////////////////////
        // SelleBexdMemChannelHelper

        public const string SELLEBEXDMEMCHANNELHELPER_1 = "SELLEBEXDMEMCHANNELHELPER_1";

        //////////////////////////////////////////////////////////////////////
        // SelleBexdMemClientChannel

        public const string SELLEBEXDMEMCLIENTCHANNEL_1 = "SELLEBEXDMEMCLIENTCHANNEL_1";
        /// <summary>
        /// Each value, upper case included, is matched exactly against the resource entry names.
        /// </summary>
        public const string SELLEBEXDMEMCLIENTCHANNEL_2 = "SELLEBEXDMEMCLIENTCHANNEL_2";
        public const string SELLEBEXDMEMCLIENTCHANNEL_3 = "SELLEBEXDMEMCLIENTCHANNEL_3";
        public const string SELLEBEXDMEMCLIENTCHANNEL_4 = "SELLEBEXDMEMCLIENTCHANNEL_4";
        public const string SELLEBEXDMEMCLIENTCHANNEL_5 = "SELLEBEXDMEMCLIENTCHANNEL_5";
        public const string SELLEBEXDMEMCLIENTCHANNEL_6 = "SELLEBEXDMEMCLIENTCHANNEL_6";
        public const string SELLEBEXDMEMCLIENTCHANNEL_7 = "SELLEBEXDMEMCLIENTCHANNEL_7";

        //////////////////////////////////////////////////////////////////////
        // BELTATRATcpServerTransportSink

        public const string JNBTCPSERVERTRANSPORTSINK_1 = "JNBTCPSERVERTRANSPORTSINK_1";
        public const string JNBTCPSERVERTRANSPORTSINK_2 = "JNBTCPSERVERTRANSPORTSINK_2";

        //////////////////////////////////////////////////////////////////////
        // BELTATRATcpTransportHelper

        public const string JNBTCPTRANSPORTHELPER_1 = "JNBTCPTRANSPORTHELPER_1";

        //////////////////////////////////////////////////////////////////////
        // BELTATRAValueObject

        public const string JNBVALUEOBJECT_1 = "JNBVALUEOBJECT_1";
        public const string JNBVALUEOBJECT_2 = "JNBVALUEOBJECT_2";
        public const string JNBVALUEOBJECT_3 = "JNBVALUEOBJECT_3";
        public const string JNBVALUEOBJECT_4 = "JNBVALUEOBJECT_4";

        //////////////////////////////////////////////////////////////////////
        // BELTATRAWrapper

        public const string JNBWRAPPER_1 = "JNBWRAPPER_1";

        //////////////////////////////////////////////////////////////////////
        // ListenerWorker

        public const string LISTENERWORKER_1 = "LISTENERWORKER_1";
        /// <summary>
        /// ListenerWorker passes the literal strings LISTENERWORKER_1 and LISTENERWORKER_2 to
        /// getMessage instead of these constants. It gets the same text only because the literals
        /// equal these values, so changing a value here would not update those calls.
        /// </summary>
        public const string LISTENERWORKER_2 = "LISTENERWORKER_2";

        //////////////////////////////////////////////////////////////////////
        // Object

        public const string OBJECT_1 = "OBJECT_1";
        public const string OBJECT_2 = "OBJECT_2";
        public const string OBJECT_3 = "OBJECT_3";
        public const string OBJECT_4 = "OBJECT_4";
        public const string OBJECT_5 = "OBJECT_5";
        public const string OBJECT_6 = "OBJECT_6";
        /// <summary>
        /// OBJECT_1 through OBJECT_10 differ from the OBJECTHELPER keys below only by prefix. The
        /// match is on the full string, so neither set can stand in for the other.
        /// </summary>
        public const string OBJECT_7 = "OBJECT_7";
        public const string OBJECT_8 = "OBJECT_8";
        public const string OBJECT_9 = "OBJECT_9";
        public const string OBJECT_10 = "OBJECT_10";

        //////////////////////////////////////////////////////////////////////
        // ObjectHelper

        public const string OBJECTHELPER_1 = "OBJECTHELPER_1";
        public const string OBJECTHELPER_2 = "OBJECTHELPER_2";

        //////////////////////////////////////////////////////////////////////
        // PProxyManager

        public const string PPROXYMANAGER_1 = "PPROXYMANAGER_1";
        /// <summary>
        /// These are message keys. ProxyMConstants.P_PM and CURRENT_PM hold the manager name
        /// PProxyManager, which is a different string from any of these keys.
        /// </summary>
        public const string PPROXYMANAGER_2 = "PPROXYMANAGER_2";
        public const string PPROXYMANAGER_3 = "PPROXYMANAGER_3";
        public const string PPROXYMANAGER_4 = "PPROXYMANAGER_4";
        public const string PPROXYMANAGER_5 = "PPROXYMANAGER_5";
        public const string PPROXYMANAGER_6 = "PPROXYMANAGER_6";
        public const string PPROXYMANAGER_7 = "PPROXYMANAGER_7";
        public const string PPROXYMANAGER_8 = "PPROXYMANAGER_8";
        public const string PPROXYMANAGER_9 = "PPROXYMANAGER_9";
        public const string PPROXYMANAGER_10 = "PPROXYMANAGER_10";
        public const string PPROXYMANAGER_11 = "PPROXYMANAGER_11";
        public const string PPROXYMANAGER_12 = "PPROXYMANAGER_12";
        public const string PPROXYMANAGER_13 = "PPROXYMANAGER_13";
        public const string PPROXYMANAGER_14 = "PPROXYMANAGER_14";
        public const string PPROXYMANAGER_15 = "PPROXYMANAGER_15";
        public const string PPROXYMANAGER_16 = "PPROXYMANAGER_16";
        public const string PPROXYMANAGER_17 = "PPROXYMANAGER_17";
        public const string PPROXYMANAGER_18 = "PPROXYMANAGER_18";

        //////////////////////////////////////////////////////////////////////
        // ProxyAssembly

        public const string PROXYASSEMBLY_1 = "PROXYASSEMBLY_1";
        public const string PROXYASSEMBLY_2 = "PROXYASSEMBLY_2";
        public const string PROXYASSEMBLY_3 = "PROXYASSEMBLY_3";
        public const string PROXYASSEMBLY_4 = "PROXYASSEMBLY_4";
        public const string PROXYASSEMBLY_5 = "PROXYASSEMBLY_5";
        public const string PROXYASSEMBLY_6 = "PROXYASSEMBLY_6";
        public const string PROXYASSEMBLY_7 = "PROXYASSEMBLY_7";
        public const string PROXYASSEMBLY_8 = "PROXYASSEMBLY_8";
        public const string PROXYASSEMBLY_9 = "PROXYASSEMBLY_9";

        //////////////////////////////////////////////////////////////////////
        // ProxyBuildException

        public const string PROXYBUILDEXCEPTION_1 = "PROXYBUILDEXCEPTION_1";

        //////////////////////////////////////////////////////////////////////
        // ProxyMethod

        public const string PROXYMETHOD_1 = "PROXYMETHOD_1";

        //////////////////////////////////////////////////////////////////////
        // ReferenceValueData

        public const string REFERENCEVALUEDATA_1 = "REFERENCEVALUEDATA_1";
        public const string REFERENCEVALUEDATA_2 = "REFERENCEVALUEDATA_2";
        public const string REFERENCEVALUEDATA_3 = "REFERENCEVALUEDATA_3";
        public const string REFERENCEVALUEDATA_4 = "REFERENCEVALUEDATA_4";

        //////////////////////////////////////////////////////////////////////
        // Callbacks

        public const string CALLBACKS_1 = "CALLBACKS_1";
        /// <summary>
        /// The headings from here on name topics rather than single classes, but the keys are
        /// looked up the same way.
        /// </summary>
        public const string CALLBACKS_2 = "CALLBACKS_2";

        //////////////////////////////////////////////////////////////////////
        // Transactions

        public const string TRANSACTION_1 = "TRANSACTION_1";
        /// <summary>
        /// A lookup of these keys, like any other, fails only by returning null for an absent entry
        /// or by throwing when the resource set itself cannot be found.
        /// </summary>
        public const string TRANSACTION_2 = "TRANSACTION_2";
        public const string TRANSACTION_3 = "TRANSACTION_3";
        public const string TRANSACTION_4 = "TRANSACTION_4";

        //////////////////////////////////////////////////////////////////////
        // RLM License Errors

        public const string RLM_LICENSE_1 = "RLM_LICENSE_1";
        public const string RLM_LICENSE_2 = "RLM_LICENSE_2";
        public const string RLM_LICENSE_3 = "RLM_LICENSE_3";
        public const string RLM_LICENSE_4 = "RLM_LICENSE_4";
        public const string RLM_LICENSE_5 = "RLM_LICENSE_5";
        public const string RLM_LICENSE_6 = "RLM_LICENSE_6";
        public const string RLM_LICENSE_7 = "RLM_LICENSE_7";
        public const string RLM_LICENSE_8 = "RLM_LICENSE_8";
        public const string RLM_LICENSE_9 = "RLM_LICENSE_9";
        public const string RLM_LICENSE_10 = "RLM_LICENSE_10";
        public const string RLM_LICENSE_11 = "RLM_LICENSE_11";
        /// <summary>
        /// The two _ABOUT keys are separate entries placed between 11 and 12. getMessage treats
        /// them as unrelated to RLM_LICENSE_10 and RLM_LICENSE_11 despite the shared prefix, so
        /// each needs its own resource text.
        /// </summary>
        public const string RLM_LICENSE_10_ABOUT = "RLM_LICENSE_10_ABOUT";
        public const string RLM_LICENSE_11_ABOUT = "RLM_LICENSE_11_ABOUT";
        /// <summary>
        /// Numbering resumes at 12 after the _ABOUT entries and runs to 16.
        /// </summary>
        public const string RLM_LICENSE_12 = "RLM_LICENSE_12";
        public const string RLM_LICENSE_13 = "RLM_LICENSE_13";
        public const string RLM_LICENSE_14 = "RLM_LICENSE_14";
        public const string RLM_LICENSE_15 = "RLM_LICENSE_15";
        public const string RLM_LICENSE_16 = "RLM_LICENSE_16";
    }
}
