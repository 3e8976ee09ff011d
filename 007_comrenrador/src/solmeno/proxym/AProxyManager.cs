/*
 * Answers expiry and edition questions from a fixed setup. The clock is read once at construction
 * and compared with ProxyMConstants.ADT. Edition queries return constant values, and several other
 * methods throw NotImplementedException with a message text.
 */
using System;
using com.renrador.obrabex;

namespace com.renrador.solmeno.proxym
{
	public class AProxyManager : ProxyManager
	{
		/// <summary>
		/// Read only in the constructor, so an instance that stays alive keeps judging expiry by
		/// the time it was constructed.
		/// </summary>
		private DateTime rightNow; 

		public AProxyManager()
		{
			rightNow = DateTime.Now; 
		}

		public bool checkProxy()
		{
			// Expiration check
			if (rightNow <= ProxyMConstants.ADT)
			{
				// The comparison is inclusive: an instance constructed exactly at
				// ProxyMConstants.ADT still counts as not expired.
				return true;
			}
			else
				return false; 
		}

		public bool checkProxy(bool checkExpressAttribute)
		{
			// Expiration check
			return checkProxy(); 
		}


		public string getInfo(InfoStringContext isAboutBox)
		{
			return getInfo();
		}

		public string getInfo() 
		{
			// get the about box string
			string aboutString = ProxyMConstants.CURRENT_VERSION + " EE\r\n" + ProxyMConstants.COPYRIGHT + "\r\n";
			
			// Compute days until expiration
			TimeSpan expirDate = ProxyMConstants.ADT - rightNow;

			// TimeSpan.Days drops the partial day, so one is added. For example, 10.5 days
			// remaining gives Days 10, and the text shows 11, the same figure timeLeft returns.
			aboutString = aboutString + Messages.getMessage("APROXYMANAGER_1") + " " + (expirDate.Days + 1) + " " + Messages.getMessage("APROXYMANAGER_2");
			return aboutString; 
		}

		public String getRegistrationKey()
		{
			return ""; 
		}

		public void setActivationKey(String key)
		{
		}

		public String getActivationKey()
		{
			return ""; 
		}

		public bool isTime()
		{
			return true; 
		}

		public int timeLeft()
		{
			return (ProxyMConstants.ADT - rightNow).Days + 1; 
		}

		public String timeLeftInfo()
		{
			return ""; 
		}

		public bool isTrial()
		{
			return true; 
		}

		public bool canGenerate()
		{
			return true; 
		}

		public bool isEE()
		{
			return true; 
		}

		public bool isSE()
		{
			return false; 
		}

		// following methods throw if they are called
		// call is only to be made in a shared run-time library--should not be made directly.
		public bool isExpress()
		{
			throw new NotImplementedException(Messages.getMessage("APROXYMANAGER_3"));
		}

		public bool hasExpressVersionAttribute()
		{
			throw new NotImplementedException(Messages.getMessage("APROXYMANAGER_4"));
		}

		public void toggleEESE(bool isEE)
		{
			throw new NotImplementedException(Messages.getMessage("APROXYMANAGER_5"));
		}

		public void setExpress()
		{
			throw new NotImplementedException(Messages.getMessage("APROXYMANAGER_6"));
		}

		public void rollback()
		{
			throw new NotImplementedException(Messages.getMessage("APROXYMANAGER_7"));
		}

		public bool isServer()
		{
			return false;
		}

	}
}
