using System;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Lifetime;
using com.renrador.obrabex;

namespace com.renrador.solmeno.proxym
{
    /// <summary>
	///		The constant values for the license manager factory.
	/// </summary>
    public abstract class ProxyMConstants
    {
        // for lm factory
        public const string A_PM = "AProxyManager";
        public const string P_PM = "PProxyManager";
        public const string R_PM = "RProxyManager";
        /// <summary>
        /// Aliases P_PM, so CURRENT_PM holds the string PProxyManager.
        /// </summary>
        public const string CURRENT_PM = P_PM;

        public const int EXPRESS_LIMIT = 10;
        public const int NUM_STD_PROXIES = 2;
        public const int EXPRESS_TOTAL = EXPRESS_LIMIT + NUM_STD_PROXIES;  // 12

        /// <summary>
        /// copyright info
        /// </summary>
        public static DateTime ADT = new DateTime(2004, 7, 15);

        public static DateTime RDT = new DateTime(2002, 6, 15);

        public static readonly string CURRENT_VERSION = Messages.getMessage(Messages.CURRENT_40_VERSION);

        public static readonly string COPYRIGHT = Messages.getMessage(Messages.COPYRIGHT);
        public static readonly string COPYRIGHT_2 = Messages.getMessage(Messages.COPYRIGHT_2);

        /// <summary>
        /// Is64Bit picks between two texts that differ only by the suffix. With adapter name N and
        /// Data4 D, a 64-bit process gets "N, vD (x64)".
        /// </summary>
        public static readonly string JMS_BTS_ADAPTER_CURRENT_VERSION =
            X64Check.Is64Bit()
            ? Messages.getMessage(Messages.BIZTALK_ADPT_NAME) + ", v" + Utilities.Data4 + " (x64)"
            : Messages.getMessage(Messages.BIZTALK_ADPT_NAME) + ", v" + Utilities.Data4;
        public static readonly string JMS_DOTNET_ADAPTER_CURRENT_VERSION =
            X64Check.Is64Bit() 
            ? Messages.getMessage(Messages.DOTNET_ADPT_NAME) + ", v" + Utilities.Data4 + " (x64)"
            : Messages.getMessage(Messages.DOTNET_ADPT_NAME) + ", v" + Utilities.Data4;
    }
}
