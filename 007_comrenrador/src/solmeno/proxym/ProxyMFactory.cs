using System;

namespace com.renrador.solmeno.proxym
{
	/// <summary>
	///		Factory class to instantiate the license manager
	/// </summary>
    public abstract class ProxyMFactory
    {
        /// <summary>
        /// Cached instance for P_PM. Without a lock, two threads calling at the same moment could
        /// each create one.
        /// </summary>
        static ProxyManager ppm;

        /// <summary>
        /// Instatiate the license manager based on certian types
        /// </summary>
        /// <param name="lmType">The license manager type</param>
        /// <returns>The license manager, or null for an unknown type</returns>
        public static ProxyManager getInstance(System.String lmType)
        {
            // The == comparison here is string value equality, not reference equality.
            if (lmType == ProxyMConstants.A_PM)
            {
                // The A and R managers are created fresh on every call. Only the P manager is
                // cached.
                return new AProxyManager();
            }

            if (lmType == ProxyMConstants.R_PM)
            {
                return new RProxyManager();
            }

            if (lmType == ProxyMConstants.P_PM)
            {
                if (ppm == null)
                {
                    ppm = new RLMProductionLicenseManager();
                }
                return ppm;
            }
            // Null is returned for any unknown type, including a null lmType.
            return null;
        }
    }
}
