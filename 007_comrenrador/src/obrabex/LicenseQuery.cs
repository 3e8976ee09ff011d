using System;
using com.renrador.solmeno;
using com.renrador.solmeno.proxym;

namespace com.renrador.obrabex
{

	/// <summary>
	/// The LicenseQuery class allows .NET clients of RenraDorPro to perform
	/// license-related queries. If the license is invalid, any proxy call will
	/// throw an exception.
	/// </summary>
	public abstract class LicenseQuery
	{
		/// <summary>
		/// Abstract together with a private constructor means the type has no instances and no
		/// outside subclasses. All members are static.
		/// </summary>
		private LicenseQuery() {} // prevents anyone from creating a LicenseQuery
		/// <summary>
		/// Created once on first use of the class. If getInstance throws, every later use of the
		/// class fails.
		/// </summary>
		private static ProxyManager lm = ProxyMFactory.getInstance("PProxyManager"); 
		/// <summary>
		/// Returns a boolean indicating whether the license is valid.
		/// </summary>
		public static bool isValidLicense () {
			return lm.checkProxy();
		}

		/// <summary>
		/// Returns a boolean indicating whether the license is valid but time-limited
		/// </summary>
		public static bool isTimeLimitedLicense () {
			return lm.isTime();
		}



		/// <summary>
		/// Returns the time-left in the license (in seconds, if time-limited)
		/// </summary>
		public static int timeLeft () {
			return lm.timeLeft();
		}

		/// <summary>
		/// Returns misc info string of the license (XML)
		/// </summary>
		public static String getInfo () {
			return lm.getInfo();
		}
	}
}
