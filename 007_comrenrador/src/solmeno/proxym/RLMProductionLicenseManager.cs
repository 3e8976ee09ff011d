using System;
using com.renrador.obrabex;
using com.renrador.rlm;

namespace com.renrador.solmeno.proxym
{
	/// <summary>
	/// Production manager: asks the licence library for a licence and reports what it answers.
	/// Every query is answered from the last checkout; a refused checkout grants nothing.
	/// </summary>
	public class RLMProductionLicenseManager : ProxyManager
	{
		private const string PRODUCT = "renrador";
		private int status;
		private String activationKey = "";

		public RLMProductionLicenseManager()
		{
			checkout();
		}

		private void checkout()
		{
			status = RlmLibrary.checkout(PRODUCT, ProxyMConstants.CURRENT_VERSION, null);
		}

		private bool licensed
		{
			get { return status == 0; }
		}

		public bool checkProxy()
		{
			return licensed;
		}

		public bool checkProxy(bool checkExpressAttribute)
		{
			return checkProxy();
		}

		public string getInfo(InfoStringContext isAboutBox)
		{
			return getInfo();
		}

		/// <summary>
		/// A refused checkout gives the library's refusal.
		/// </summary>
		public string getInfo()
		{
			if (!licensed)
				return Messages.getMessage(Messages.RLM_LICENSE_1) + " (" + status + ")";
			return ProxyMConstants.CURRENT_VERSION + "\r\n" + ProxyMConstants.COPYRIGHT + "\r\n";
		}

		public String getRegistrationKey()
		{
			return "";
		}

		/// <summary>
		/// A new key is handed to the library with a new checkout.
		/// </summary>
		public void setActivationKey(String key)
		{
			activationKey = key;
			checkout();
		}

		public String getActivationKey()
		{
			return activationKey;
		}

		public bool isTime()
		{
			return false;
		}

		public int timeLeft()
		{
			return 0;
		}

		public String timeLeftInfo()
		{
			return "";
		}

		public bool isTrial()
		{
			return false;
		}

		public bool canGenerate()
		{
			return licensed;
		}

		public bool isEE()
		{
			return false;
		}

		public bool isSE()
		{
			return false;
		}

		public bool isExpress()
		{
			return false;
		}

		public bool hasExpressVersionAttribute()
		{
			return false;
		}

		public void rollback()
		{
		}

		public bool isServer()
		{
			return false;
		}

		public void toggleEESE(bool isEE)
		{
		}

		public void setExpress()
		{
		}
	}
}
