#pragma warning disable 1591

namespace SelleBex {
    /// <summary>
    ///   Strongly-typed and parameterized string resources.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class SelleBexMessages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SelleBexMessages() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SelleBex.SelleBexMessages", typeof(SelleBexMessages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string APROXYMANAGER_1 {
            get {
                return ResourceManager.GetString("APROXYMANAGER_1", resourceCulture);
            }
        }
        
        internal static string APROXYMANAGER_2 {
            get {
                return ResourceManager.GetString("APROXYMANAGER_2", resourceCulture);
            }
        }
        
        internal static string APROXYMANAGER_3 {
            get {
                return ResourceManager.GetString("APROXYMANAGER_3", resourceCulture);
            }
        }
        
        internal static string APROXYMANAGER_4 {
            get {
                return ResourceManager.GetString("APROXYMANAGER_4", resourceCulture);
            }
        }
        
        internal static string APROXYMANAGER_5 {
            get {
                return ResourceManager.GetString("APROXYMANAGER_5", resourceCulture);
            }
        }
        
        internal static string APROXYMANAGER_6 {
            get {
                return ResourceManager.GetString("APROXYMANAGER_6", resourceCulture);
            }
        }
        
        internal static string APROXYMANAGER_7 {
            get {
                return ResourceManager.GetString("APROXYMANAGER_7", resourceCulture);
            }
        }
        
        internal static string ARGCONVERTER_1 {
            get {
                return ResourceManager.GetString("ARGCONVERTER_1", resourceCulture);
            }
        }
        
        internal static string ARGCONVERTER_2 {
            get {
                return ResourceManager.GetString("ARGCONVERTER_2", resourceCulture);
            }
        }
        
        internal static string ARRAYCOORDINATES_1 {
            get {
                return ResourceManager.GetString("ARRAYCOORDINATES_1", resourceCulture);
            }
        }
        
        internal static string ASSEMBLYLISTHANDLER_1 {
            get {
                return ResourceManager.GetString("ASSEMBLYLISTHANDLER_1", resourceCulture);
            }
        }
        
        internal static string BIZTALK_ADPT_NAME {
            get {
                return ResourceManager.GetString("BIZTALK_ADPT_NAME", resourceCulture);
            }
        }
        
        internal static string CALLBACKLISTENER_1 {
            get {
                return ResourceManager.GetString("CALLBACKLISTENER_1", resourceCulture);
            }
        }
        
        internal static string CALLBACKLISTENER_2 {
            get {
                return ResourceManager.GetString("CALLBACKLISTENER_2", resourceCulture);
            }
        }
        
        internal static string CALLBACKLISTENER_3 {
            get {
                return ResourceManager.GetString("CALLBACKLISTENER_3", resourceCulture);
            }
        }
        
        internal static string CALLBACKLISTENER_4 {
            get {
                return ResourceManager.GetString("CALLBACKLISTENER_4", resourceCulture);
            }
        }
        
        internal static string CALLBACKLISTENER_5 {
            get {
                return ResourceManager.GetString("CALLBACKLISTENER_5", resourceCulture);
            }
        }
        
        internal static string CALLBACKLISTENER_6 {
            get {
                return ResourceManager.GetString("CALLBACKLISTENER_6", resourceCulture);
            }
        }
        
        internal static string CALLBACKLISTENER_7 {
            get {
                return ResourceManager.GetString("CALLBACKLISTENER_7", resourceCulture);
            }
        }
        
        internal static string CALLBACKS_1 {
            get {
                return ResourceManager.GetString("CALLBACKS_1", resourceCulture);
            }
        }
        
        internal static string CALLBACKS_2 {
            get {
                return ResourceManager.GetString("CALLBACKS_2", resourceCulture);
            }
        }
        
        internal static string CLASSINFO_1 {
            get {
                return ResourceManager.GetString("CLASSINFO_1", resourceCulture);
            }
        }
        
        internal static string CLASSINFO_10 {
            get {
                return ResourceManager.GetString("CLASSINFO_10", resourceCulture);
            }
        }
        
        internal static string CLASSINFO_11 {
            get {
                return ResourceManager.GetString("CLASSINFO_11", resourceCulture);
            }
        }
        
        internal static string CLASSINFO_12 {
            get {
                return ResourceManager.GetString("CLASSINFO_12", resourceCulture);
            }
        }
        
        internal static string CLASSINFO_13 {
            get {
                return ResourceManager.GetString("CLASSINFO_13", resourceCulture);
            }
        }
        
        internal static string CLASSINFO_14 {
            get {
                return ResourceManager.GetString("CLASSINFO_14", resourceCulture);
            }
        }
        
        internal static string CLASSINFO_15 {
            get {
                return ResourceManager.GetString("CLASSINFO_15", resourceCulture);
            }
        }
        
        internal static string CLASSINFO_2 {
            get {
                return ResourceManager.GetString("CLASSINFO_2", resourceCulture);
            }
        }
        
        internal static string CLASSINFO_3 {
            get {
                return ResourceManager.GetString("CLASSINFO_3", resourceCulture);
            }
        }
        
        internal static string CLASSINFO_4 {
            get {
                return ResourceManager.GetString("CLASSINFO_4", resourceCulture);
            }
        }
        
        internal static string CLASSINFO_5 {
            get {
                return ResourceManager.GetString("CLASSINFO_5", resourceCulture);
            }
        }
        
        internal static string CLASSINFO_6 {
            get {
                return ResourceManager.GetString("CLASSINFO_6", resourceCulture);
            }
        }
        
        internal static string CLASSINFO_7 {
            get {
                return ResourceManager.GetString("CLASSINFO_7", resourceCulture);
            }
        }
        
        internal static string CLASSINFO_8 {
            get {
                return ResourceManager.GetString("CLASSINFO_8", resourceCulture);
            }
        }
        
        internal static string CLASSINFO_9 {
            get {
                return ResourceManager.GetString("CLASSINFO_9", resourceCulture);
            }
        }
        
        internal static string CLASSINFOFACTORY_1 {
            get {
                return ResourceManager.GetString("CLASSINFOFACTORY_1", resourceCulture);
            }
        }
        
        internal static string COPYRIGHT {
            get {
                return ResourceManager.GetString("COPYRIGHT", resourceCulture);
            }
        }
        
        internal static string COPYRIGHT_2 {
            get {
                return ResourceManager.GetString("COPYRIGHT_2", resourceCulture);
            }
        }
        
        internal static string CURRENT_1X_VERSION {
            get {
                return ResourceManager.GetString("CURRENT_1X_VERSION", resourceCulture);
            }
        }
        
        internal static string CURRENT_20_VERSION {
            get {
                return ResourceManager.GetString("CURRENT_20_VERSION", resourceCulture);
            }
        }
        
        internal static string CURRENT_20_X64_VERSION {
            get {
                return ResourceManager.GetString("CURRENT_20_X64_VERSION", resourceCulture);
            }
        }
        
        internal static string CURRENT_40_VERSION {
            get {
                return ResourceManager.GetString("CURRENT_40_VERSION", resourceCulture);
            }
        }
        
        internal static string CURRENT_40_X64_VERSION {
            get {
                return ResourceManager.GetString("CURRENT_40_X64_VERSION", resourceCulture);
            }
        }
        
        internal static string DOTNET_ADPT_NAME {
            get {
                return ResourceManager.GetString("DOTNET_ADPT_NAME", resourceCulture);
            }
        }
        
        internal static string DOTNETCLASSINFO_1 {
            get {
                return ResourceManager.GetString("DOTNETCLASSINFO_1", resourceCulture);
            }
        }
        
        internal static string DOTNETCLASSINFO_2 {
            get {
                return ResourceManager.GetString("DOTNETCLASSINFO_2", resourceCulture);
            }
        }
        
        internal static string DOTNETSIDE_1 {
            get {
                return ResourceManager.GetString("DOTNETSIDE_1", resourceCulture);
            }
        }
        
        internal static string FAILOVERCONTROLLER_1 {
            get {
                return ResourceManager.GetString("FAILOVERCONTROLLER_1", resourceCulture);
            }
        }
        
        internal static string FAILOVERCONTROLLER_2 {
            get {
                return ResourceManager.GetString("FAILOVERCONTROLLER_2", resourceCulture);
            }
        }
        
        internal static string FAILOVERCONTROLLER_3 {
            get {
                return ResourceManager.GetString("FAILOVERCONTROLLER_3", resourceCulture);
            }
        }
        
        internal static string FAILOVERCONTROLLER_4 {
            get {
                return ResourceManager.GetString("FAILOVERCONTROLLER_4", resourceCulture);
            }
        }
        
        internal static string FAILOVERPROXY_1 {
            get {
                return ResourceManager.GetString("FAILOVERPROXY_1", resourceCulture);
            }
        }
        
        internal static string FAILOVERPROXY_2 {
            get {
                return ResourceManager.GetString("FAILOVERPROXY_2", resourceCulture);
            }
        }
        
        internal static string GENERALIZEDURI_1 {
            get {
                return ResourceManager.GetString("GENERALIZEDURI_1", resourceCulture);
            }
        }
        
        internal static string GENERALIZEDURI_2 {
            get {
                return ResourceManager.GetString("GENERALIZEDURI_2", resourceCulture);
            }
        }
        
        internal static string GENERALIZEDURI_3 {
            get {
                return ResourceManager.GetString("GENERALIZEDURI_3", resourceCulture);
            }
        }
        
        internal static string GENERALIZEDURI_4 {
            get {
                return ResourceManager.GetString("GENERALIZEDURI_4", resourceCulture);
            }
        }
        
        internal static string INVALIDCALLBACKATTRIBUTEEXCEPTION_1 {
            get {
                return ResourceManager.GetString("INVALIDCALLBACKATTRIBUTEEXCEPTION_1", resourceCulture);
            }
        }
        
        internal static string INVALIDLICENSEEXCEPTION_1 {
            get {
                return ResourceManager.GetString("INVALIDLICENSEEXCEPTION_1", resourceCulture);
            }
        }
        
        internal static string JAVACONTROL_1 {
            get {
                return ResourceManager.GetString("JAVACONTROL_1", resourceCulture);
            }
        }
        
        internal static string JAVACONTROL_2 {
            get {
                return ResourceManager.GetString("JAVACONTROL_2", resourceCulture);
            }
        }
        
        internal static string JAVACONTROL_3 {
            get {
                return ResourceManager.GetString("JAVACONTROL_3", resourceCulture);
            }
        }
        
        internal static string JAVASIDE_1 {
            get {
                return ResourceManager.GetString("JAVASIDE_1", resourceCulture);
            }
        }
        
        internal static string JAVASIDE_2 {
            get {
                return ResourceManager.GetString("JAVASIDE_2", resourceCulture);
            }
        }
        
        internal static string JAVASIDE_3 {
            get {
                return ResourceManager.GetString("JAVASIDE_3", resourceCulture);
            }
        }
        
        internal static string JAVASIDES_1 {
            get {
                return ResourceManager.GetString("JAVASIDES_1", resourceCulture);
            }
        }
        
        internal static string JAVASIDES_10 {
            get {
                return ResourceManager.GetString("JAVASIDES_10", resourceCulture);
            }
        }
        
        internal static string JAVASIDES_11 {
            get {
                return ResourceManager.GetString("JAVASIDES_11", resourceCulture);
            }
        }
        
        internal static string JAVASIDES_12 {
            get {
                return ResourceManager.GetString("JAVASIDES_12", resourceCulture);
            }
        }
        
        internal static string JAVASIDES_13 {
            get {
                return ResourceManager.GetString("JAVASIDES_13", resourceCulture);
            }
        }
        
        internal static string JAVASIDES_14 {
            get {
                return ResourceManager.GetString("JAVASIDES_14", resourceCulture);
            }
        }
        
        internal static string JAVASIDES_2 {
            get {
                return ResourceManager.GetString("JAVASIDES_2", resourceCulture);
            }
        }
        
        internal static string JAVASIDES_3 {
            get {
                return ResourceManager.GetString("JAVASIDES_3", resourceCulture);
            }
        }
        
        internal static string JAVASIDES_4 {
            get {
                return ResourceManager.GetString("JAVASIDES_4", resourceCulture);
            }
        }
        
        internal static string JAVASIDES_5 {
            get {
                return ResourceManager.GetString("JAVASIDES_5", resourceCulture);
            }
        }
        
        internal static string JAVASIDES_6 {
            get {
                return ResourceManager.GetString("JAVASIDES_6", resourceCulture);
            }
        }
        
        internal static string JAVASIDES_7 {
            get {
                return ResourceManager.GetString("JAVASIDES_7", resourceCulture);
            }
        }
        
        internal static string JAVASIDES_8 {
            get {
                return ResourceManager.GetString("JAVASIDES_8", resourceCulture);
            }
        }
        
        internal static string JAVASIDES_9 {
            get {
                return ResourceManager.GetString("JAVASIDES_9", resourceCulture);
            }
        }
        
        internal static string JNBBINARYCHANNELHELPER_1 {
            get {
                return ResourceManager.GetString("JNBBINARYCHANNELHELPER_1", resourceCulture);
            }
        }
        
        internal static string JNBBINARYFORMATTER_1 {
            get {
                return ResourceManager.GetString("JNBBINARYFORMATTER_1", resourceCulture);
            }
        }
        
        internal static string JNBBINARYFORMATTER_10 {
            get {
                return ResourceManager.GetString("JNBBINARYFORMATTER_10", resourceCulture);
            }
        }
        
        internal static string JNBBINARYFORMATTER_11 {
            get {
                return ResourceManager.GetString("JNBBINARYFORMATTER_11", resourceCulture);
            }
        }
        
        internal static string JNBBINARYFORMATTER_12 {
            get {
                return ResourceManager.GetString("JNBBINARYFORMATTER_12", resourceCulture);
            }
        }
        
        internal static string JNBBINARYFORMATTER_13 {
            get {
                return ResourceManager.GetString("JNBBINARYFORMATTER_13", resourceCulture);
            }
        }
        
        internal static string JNBBINARYFORMATTER_14 {
            get {
                return ResourceManager.GetString("JNBBINARYFORMATTER_14", resourceCulture);
            }
        }
        
        internal static string JNBBINARYFORMATTER_15 {
            get {
                return ResourceManager.GetString("JNBBINARYFORMATTER_15", resourceCulture);
            }
        }
        
        internal static string JNBBINARYFORMATTER_16 {
            get {
                return ResourceManager.GetString("JNBBINARYFORMATTER_16", resourceCulture);
            }
        }
        
        internal static string JNBBINARYFORMATTER_17 {
            get {
                return ResourceManager.GetString("JNBBINARYFORMATTER_17", resourceCulture);
            }
        }
        
        internal static string JNBBINARYFORMATTER_18 {
            get {
                return ResourceManager.GetString("JNBBINARYFORMATTER_18", resourceCulture);
            }
        }
        
        internal static string JNBBINARYFORMATTER_19 {
            get {
                return ResourceManager.GetString("JNBBINARYFORMATTER_19", resourceCulture);
            }
        }
        
        internal static string JNBBINARYFORMATTER_2 {
            get {
                return ResourceManager.GetString("JNBBINARYFORMATTER_2", resourceCulture);
            }
        }
        
        internal static string JNBBINARYFORMATTER_20 {
            get {
                return ResourceManager.GetString("JNBBINARYFORMATTER_20", resourceCulture);
            }
        }
        
        internal static string JNBBINARYFORMATTER_21 {
            get {
                return ResourceManager.GetString("JNBBINARYFORMATTER_21", resourceCulture);
            }
        }
        
        internal static string JNBBINARYFORMATTER_22 {
            get {
                return ResourceManager.GetString("JNBBINARYFORMATTER_22", resourceCulture);
            }
        }
        
        internal static string JNBBINARYFORMATTER_3 {
            get {
                return ResourceManager.GetString("JNBBINARYFORMATTER_3", resourceCulture);
            }
        }
        
        internal static string JNBBINARYFORMATTER_4 {
            get {
                return ResourceManager.GetString("JNBBINARYFORMATTER_4", resourceCulture);
            }
        }
        
        internal static string JNBBINARYFORMATTER_5 {
            get {
                return ResourceManager.GetString("JNBBINARYFORMATTER_5", resourceCulture);
            }
        }
        
        internal static string JNBBINARYFORMATTER_6 {
            get {
                return ResourceManager.GetString("JNBBINARYFORMATTER_6", resourceCulture);
            }
        }
        
        internal static string JNBBINARYFORMATTER_7 {
            get {
                return ResourceManager.GetString("JNBBINARYFORMATTER_7", resourceCulture);
            }
        }
        
        internal static string JNBBINARYFORMATTER_8 {
            get {
                return ResourceManager.GetString("JNBBINARYFORMATTER_8", resourceCulture);
            }
        }
        
        internal static string JNBBINARYFORMATTER_9 {
            get {
                return ResourceManager.GetString("JNBBINARYFORMATTER_9", resourceCulture);
            }
        }
        
        internal static string JNBDOTNETDISPATCHER_1 {
            get {
                return ResourceManager.GetString("JNBDOTNETDISPATCHER_1", resourceCulture);
            }
        }
        
        internal static string JNBDOTNETVALUEOBJECT_1 {
            get {
                return ResourceManager.GetString("JNBDOTNETVALUEOBJECT_1", resourceCulture);
            }
        }
        
        internal static string JNBDOTNETVALUEOBJECT_2 {
            get {
                return ResourceManager.GetString("JNBDOTNETVALUEOBJECT_2", resourceCulture);
            }
        }
        
        internal static string JNBREMOTINGCONFIGURATION_1 {
            get {
                return ResourceManager.GetString("JNBREMOTINGCONFIGURATION_1", resourceCulture);
            }
        }
        
        internal static string JNBREMOTINGCONFIGURATION_10 {
            get {
                return ResourceManager.GetString("JNBREMOTINGCONFIGURATION_10", resourceCulture);
            }
        }
        
        internal static string JNBREMOTINGCONFIGURATION_11 {
            get {
                return ResourceManager.GetString("JNBREMOTINGCONFIGURATION_11", resourceCulture);
            }
        }
        
        internal static string JNBREMOTINGCONFIGURATION_12 {
            get {
                return ResourceManager.GetString("JNBREMOTINGCONFIGURATION_12", resourceCulture);
            }
        }
        
        internal static string JNBREMOTINGCONFIGURATION_13 {
            get {
                return ResourceManager.GetString("JNBREMOTINGCONFIGURATION_13", resourceCulture);
            }
        }
        
        internal static string JNBREMOTINGCONFIGURATION_14 {
            get {
                return ResourceManager.GetString("JNBREMOTINGCONFIGURATION_14", resourceCulture);
            }
        }
        
        internal static string JNBREMOTINGCONFIGURATION_15 {
            get {
                return ResourceManager.GetString("JNBREMOTINGCONFIGURATION_15", resourceCulture);
            }
        }
        
        internal static string JNBREMOTINGCONFIGURATION_16 {
            get {
                return ResourceManager.GetString("JNBREMOTINGCONFIGURATION_16", resourceCulture);
            }
        }
        
        internal static string JNBREMOTINGCONFIGURATION_17 {
            get {
                return ResourceManager.GetString("JNBREMOTINGCONFIGURATION_17", resourceCulture);
            }
        }
        
        internal static string JNBREMOTINGCONFIGURATION_18 {
            get {
                return ResourceManager.GetString("JNBREMOTINGCONFIGURATION_18", resourceCulture);
            }
        }
        
        internal static string JNBREMOTINGCONFIGURATION_19 {
            get {
                return ResourceManager.GetString("JNBREMOTINGCONFIGURATION_19", resourceCulture);
            }
        }
        
        internal static string JNBREMOTINGCONFIGURATION_2 {
            get {
                return ResourceManager.GetString("JNBREMOTINGCONFIGURATION_2", resourceCulture);
            }
        }
        
        internal static string JNBREMOTINGCONFIGURATION_3 {
            get {
                return ResourceManager.GetString("JNBREMOTINGCONFIGURATION_3", resourceCulture);
            }
        }
        
        internal static string JNBREMOTINGCONFIGURATION_4 {
            get {
                return ResourceManager.GetString("JNBREMOTINGCONFIGURATION_4", resourceCulture);
            }
        }
        
        internal static string JNBREMOTINGCONFIGURATION_5 {
            get {
                return ResourceManager.GetString("JNBREMOTINGCONFIGURATION_5", resourceCulture);
            }
        }
        
        internal static string JNBREMOTINGCONFIGURATION_6 {
            get {
                return ResourceManager.GetString("JNBREMOTINGCONFIGURATION_6", resourceCulture);
            }
        }
        
        internal static string JNBREMOTINGCONFIGURATION_7 {
            get {
                return ResourceManager.GetString("JNBREMOTINGCONFIGURATION_7", resourceCulture);
            }
        }
        
        internal static string JNBREMOTINGCONFIGURATION_8 {
            get {
                return ResourceManager.GetString("JNBREMOTINGCONFIGURATION_8", resourceCulture);
            }
        }
        
        internal static string JNBREMOTINGCONFIGURATION_9 {
            get {
                return ResourceManager.GetString("JNBREMOTINGCONFIGURATION_9", resourceCulture);
            }
        }
        
        internal static string SELLEBEXDMEMCHANNELHELPER_1 {
            get {
                return ResourceManager.GetString("SELLEBEXDMEMCHANNELHELPER_1", resourceCulture);
            }
        }
        
        internal static string SELLEBEXDMEMCLIENTCHANNEL_1 {
            get {
                return ResourceManager.GetString("SELLEBEXDMEMCLIENTCHANNEL_1", resourceCulture);
            }
        }
        
        internal static string SELLEBEXDMEMCLIENTCHANNEL_2 {
            get {
                return ResourceManager.GetString("SELLEBEXDMEMCLIENTCHANNEL_2", resourceCulture);
            }
        }
        
        internal static string SELLEBEXDMEMCLIENTCHANNEL_3 {
            get {
                return ResourceManager.GetString("SELLEBEXDMEMCLIENTCHANNEL_3", resourceCulture);
            }
        }
        
        internal static string SELLEBEXDMEMCLIENTCHANNEL_4 {
            get {
                return ResourceManager.GetString("SELLEBEXDMEMCLIENTCHANNEL_4", resourceCulture);
            }
        }
        
        internal static string SELLEBEXDMEMCLIENTCHANNEL_5 {
            get {
                return ResourceManager.GetString("SELLEBEXDMEMCLIENTCHANNEL_5", resourceCulture);
            }
        }
        
        internal static string SELLEBEXDMEMCLIENTCHANNEL_6 {
            get {
                return ResourceManager.GetString("SELLEBEXDMEMCLIENTCHANNEL_6", resourceCulture);
            }
        }
        
        internal static string SELLEBEXDMEMCLIENTCHANNEL_7 {
            get {
                return ResourceManager.GetString("SELLEBEXDMEMCLIENTCHANNEL_7", resourceCulture);
            }
        }
        
        internal static string JNBTCPSERVERTRANSPORTSINK_1 {
            get {
                return ResourceManager.GetString("JNBTCPSERVERTRANSPORTSINK_1", resourceCulture);
            }
        }
        
        internal static string JNBTCPSERVERTRANSPORTSINK_2 {
            get {
                return ResourceManager.GetString("JNBTCPSERVERTRANSPORTSINK_2", resourceCulture);
            }
        }
        
        internal static string JNBTCPTRANSPORTHELPER_1 {
            get {
                return ResourceManager.GetString("JNBTCPTRANSPORTHELPER_1", resourceCulture);
            }
        }
        
        internal static string JNBVALUEOBJECT_1 {
            get {
                return ResourceManager.GetString("JNBVALUEOBJECT_1", resourceCulture);
            }
        }
        
        internal static string JNBVALUEOBJECT_2 {
            get {
                return ResourceManager.GetString("JNBVALUEOBJECT_2", resourceCulture);
            }
        }
        
        internal static string JNBVALUEOBJECT_3 {
            get {
                return ResourceManager.GetString("JNBVALUEOBJECT_3", resourceCulture);
            }
        }
        
        internal static string JNBVALUEOBJECT_4 {
            get {
                return ResourceManager.GetString("JNBVALUEOBJECT_4", resourceCulture);
            }
        }
        
        internal static string JNBWRAPPER_1 {
            get {
                return ResourceManager.GetString("JNBWRAPPER_1", resourceCulture);
            }
        }
        
        internal static string LISTENERWORKER_1 {
            get {
                return ResourceManager.GetString("LISTENERWORKER_1", resourceCulture);
            }
        }
        
        internal static string LISTENERWORKER_2 {
            get {
                return ResourceManager.GetString("LISTENERWORKER_2", resourceCulture);
            }
        }
        
        internal static string OBJECT_1 {
            get {
                return ResourceManager.GetString("OBJECT_1", resourceCulture);
            }
        }
        
        internal static string OBJECT_10 {
            get {
                return ResourceManager.GetString("OBJECT_10", resourceCulture);
            }
        }
        
        internal static string OBJECT_2 {
            get {
                return ResourceManager.GetString("OBJECT_2", resourceCulture);
            }
        }
        
        internal static string OBJECT_3 {
            get {
                return ResourceManager.GetString("OBJECT_3", resourceCulture);
            }
        }
        
        internal static string OBJECT_4 {
            get {
                return ResourceManager.GetString("OBJECT_4", resourceCulture);
            }
        }
        
        internal static string OBJECT_5 {
            get {
                return ResourceManager.GetString("OBJECT_5", resourceCulture);
            }
        }
        
        internal static string OBJECT_6 {
            get {
                return ResourceManager.GetString("OBJECT_6", resourceCulture);
            }
        }
        
        internal static string OBJECT_7 {
            get {
                return ResourceManager.GetString("OBJECT_7", resourceCulture);
            }
        }
        
        internal static string OBJECT_8 {
            get {
                return ResourceManager.GetString("OBJECT_8", resourceCulture);
            }
        }
        
        internal static string OBJECT_9 {
            get {
                return ResourceManager.GetString("OBJECT_9", resourceCulture);
            }
        }
        
        internal static string OBJECTHELPER_1 {
            get {
                return ResourceManager.GetString("OBJECTHELPER_1", resourceCulture);
            }
        }
        
        internal static string OBJECTHELPER_2 {
            get {
                return ResourceManager.GetString("OBJECTHELPER_2", resourceCulture);
            }
        }
        
        internal static string PPROXYMANAGER_1 {
            get {
                return ResourceManager.GetString("PPROXYMANAGER_1", resourceCulture);
            }
        }
        
        internal static string PPROXYMANAGER_10 {
            get {
                return ResourceManager.GetString("PPROXYMANAGER_10", resourceCulture);
            }
        }
        
        internal static string PPROXYMANAGER_11 {
            get {
                return ResourceManager.GetString("PPROXYMANAGER_11", resourceCulture);
            }
        }
        
        internal static string PPROXYMANAGER_12 {
            get {
                return ResourceManager.GetString("PPROXYMANAGER_12", resourceCulture);
            }
        }
        
        internal static string PPROXYMANAGER_13 {
            get {
                return ResourceManager.GetString("PPROXYMANAGER_13", resourceCulture);
            }
        }
        
        internal static string PPROXYMANAGER_14 {
            get {
                return ResourceManager.GetString("PPROXYMANAGER_14", resourceCulture);
            }
        }
        
        internal static string PPROXYMANAGER_15 {
            get {
                return ResourceManager.GetString("PPROXYMANAGER_15", resourceCulture);
            }
        }
        
        internal static string PPROXYMANAGER_16 {
            get {
                return ResourceManager.GetString("PPROXYMANAGER_16", resourceCulture);
            }
        }
        
        internal static string PPROXYMANAGER_17 {
            get {
                return ResourceManager.GetString("PPROXYMANAGER_17", resourceCulture);
            }
        }
        
        internal static string PPROXYMANAGER_18 {
            get {
                return ResourceManager.GetString("PPROXYMANAGER_18", resourceCulture);
            }
        }
        
        internal static string PPROXYMANAGER_2 {
            get {
                return ResourceManager.GetString("PPROXYMANAGER_2", resourceCulture);
            }
        }
        
        internal static string PPROXYMANAGER_3 {
            get {
                return ResourceManager.GetString("PPROXYMANAGER_3", resourceCulture);
            }
        }
        
        internal static string PPROXYMANAGER_4 {
            get {
                return ResourceManager.GetString("PPROXYMANAGER_4", resourceCulture);
            }
        }
        
        internal static string PPROXYMANAGER_5 {
            get {
                return ResourceManager.GetString("PPROXYMANAGER_5", resourceCulture);
            }
        }
        
        internal static string PPROXYMANAGER_6 {
            get {
                return ResourceManager.GetString("PPROXYMANAGER_6", resourceCulture);
            }
        }
        
        internal static string PPROXYMANAGER_7 {
            get {
                return ResourceManager.GetString("PPROXYMANAGER_7", resourceCulture);
            }
        }
        
        internal static string PPROXYMANAGER_8 {
            get {
                return ResourceManager.GetString("PPROXYMANAGER_8", resourceCulture);
            }
        }
        
        internal static string PPROXYMANAGER_9 {
            get {
                return ResourceManager.GetString("PPROXYMANAGER_9", resourceCulture);
            }
        }
        
        internal static string PROXYASSEMBLY_1 {
            get {
                return ResourceManager.GetString("PROXYASSEMBLY_1", resourceCulture);
            }
        }
        
        internal static string PROXYASSEMBLY_2 {
            get {
                return ResourceManager.GetString("PROXYASSEMBLY_2", resourceCulture);
            }
        }
        
        internal static string PROXYASSEMBLY_3 {
            get {
                return ResourceManager.GetString("PROXYASSEMBLY_3", resourceCulture);
            }
        }
        
        internal static string PROXYASSEMBLY_4 {
            get {
                return ResourceManager.GetString("PROXYASSEMBLY_4", resourceCulture);
            }
        }
        
        internal static string PROXYASSEMBLY_5 {
            get {
                return ResourceManager.GetString("PROXYASSEMBLY_5", resourceCulture);
            }
        }
        
        internal static string PROXYASSEMBLY_6 {
            get {
                return ResourceManager.GetString("PROXYASSEMBLY_6", resourceCulture);
            }
        }
        
        internal static string PROXYASSEMBLY_7 {
            get {
                return ResourceManager.GetString("PROXYASSEMBLY_7", resourceCulture);
            }
        }
        
        internal static string PROXYASSEMBLY_8 {
            get {
                return ResourceManager.GetString("PROXYASSEMBLY_8", resourceCulture);
            }
        }
        
        internal static string PROXYASSEMBLY_9 {
            get {
                return ResourceManager.GetString("PROXYASSEMBLY_9", resourceCulture);
            }
        }
        
        internal static string PROXYBUILDEXCEPTION_1 {
            get {
                return ResourceManager.GetString("PROXYBUILDEXCEPTION_1", resourceCulture);
            }
        }
        
        internal static string PROXYMETHOD_1 {
            get {
                return ResourceManager.GetString("PROXYMETHOD_1", resourceCulture);
            }
        }
        
        internal static string REFERENCEVALUEDATA_1 {
            get {
                return ResourceManager.GetString("REFERENCEVALUEDATA_1", resourceCulture);
            }
        }
        
        internal static string REFERENCEVALUEDATA_2 {
            get {
                return ResourceManager.GetString("REFERENCEVALUEDATA_2", resourceCulture);
            }
        }
        
        internal static string REFERENCEVALUEDATA_3 {
            get {
                return ResourceManager.GetString("REFERENCEVALUEDATA_3", resourceCulture);
            }
        }
        
        internal static string REFERENCEVALUEDATA_4 {
            get {
                return ResourceManager.GetString("REFERENCEVALUEDATA_4", resourceCulture);
            }
        }
        
        internal static string RLM_LICENSE_1 {
            get {
                return ResourceManager.GetString("RLM_LICENSE_1", resourceCulture);
            }
        }
        
        internal static string RLM_LICENSE_10 {
            get {
                return ResourceManager.GetString("RLM_LICENSE_10", resourceCulture);
            }
        }
        
        internal static string RLM_LICENSE_10_ABOUT {
            get {
                return ResourceManager.GetString("RLM_LICENSE_10_ABOUT", resourceCulture);
            }
        }
        
        internal static string RLM_LICENSE_11 {
            get {
                return ResourceManager.GetString("RLM_LICENSE_11", resourceCulture);
            }
        }
        
        internal static string RLM_LICENSE_11_ABOUT {
            get {
                return ResourceManager.GetString("RLM_LICENSE_11_ABOUT", resourceCulture);
            }
        }
        
        internal static string RLM_LICENSE_12 {
            get {
                return ResourceManager.GetString("RLM_LICENSE_12", resourceCulture);
            }
        }
        
        internal static string RLM_LICENSE_13 {
            get {
                return ResourceManager.GetString("RLM_LICENSE_13", resourceCulture);
            }
        }
        
        internal static string RLM_LICENSE_14 {
            get {
                return ResourceManager.GetString("RLM_LICENSE_14", resourceCulture);
            }
        }
        
        internal static string RLM_LICENSE_15 {
            get {
                return ResourceManager.GetString("RLM_LICENSE_15", resourceCulture);
            }
        }
        
        internal static string RLM_LICENSE_16 {
            get {
                return ResourceManager.GetString("RLM_LICENSE_16", resourceCulture);
            }
        }
        
        internal static string RLM_LICENSE_2 {
            get {
                return ResourceManager.GetString("RLM_LICENSE_2", resourceCulture);
            }
        }
        
        internal static string RLM_LICENSE_3 {
            get {
                return ResourceManager.GetString("RLM_LICENSE_3", resourceCulture);
            }
        }
        
        internal static string RLM_LICENSE_4 {
            get {
                return ResourceManager.GetString("RLM_LICENSE_4", resourceCulture);
            }
        }
        
        internal static string RLM_LICENSE_5 {
            get {
                return ResourceManager.GetString("RLM_LICENSE_5", resourceCulture);
            }
        }
        
        internal static string RLM_LICENSE_6 {
            get {
                return ResourceManager.GetString("RLM_LICENSE_6", resourceCulture);
            }
        }
        
        internal static string RLM_LICENSE_7 {
            get {
                return ResourceManager.GetString("RLM_LICENSE_7", resourceCulture);
            }
        }
        
        internal static string RLM_LICENSE_8 {
            get {
                return ResourceManager.GetString("RLM_LICENSE_8", resourceCulture);
            }
        }
        
        internal static string RLM_LICENSE_9 {
            get {
                return ResourceManager.GetString("RLM_LICENSE_9", resourceCulture);
            }
        }
        
        internal static string TRANSACTION_1 {
            get {
                return ResourceManager.GetString("TRANSACTION_1", resourceCulture);
            }
        }
        
        internal static string TRANSACTION_2 {
            get {
                return ResourceManager.GetString("TRANSACTION_2", resourceCulture);
            }
        }
        
        internal static string TRANSACTION_3 {
            get {
                return ResourceManager.GetString("TRANSACTION_3", resourceCulture);
            }
        }
        
        internal static string TRANSACTION_4 {
            get {
                return ResourceManager.GetString("TRANSACTION_4", resourceCulture);
            }
        }
    }
}
