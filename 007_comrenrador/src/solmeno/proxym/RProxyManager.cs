using System;

namespace com.renrador.solmeno.proxym
{
  public class RProxyManager : ProxyManager
  {
    private System.DateTime rightNow;

    public RProxyManager()
    {
      rightNow = System.DateTime.Now;
    }

    public bool checkProxy()
    {
      return true;
    }

    public bool checkProxy(bool checkExpressAttribute)
    {
      return checkProxy();
    }


    public string getInfo(InfoStringContext isAboutBox)
    {
      return getInfo();
    }

    public string getInfo()
    {
      String rInfo;
      // The three parts are joined with CR LF, so the text ends with a line break after the note.
      rInfo = ProxyMConstants.CURRENT_VERSION + "(redistributable)\r\n"
                + ProxyMConstants.COPYRIGHT + "\r\n"
                + @"NOTE: This version of SelleBex.dll may only be used in the context of the redistributable license" + "\r\n";

      return rInfo;
    }

    public String getRegistrationKey()
    {
      return "";
    }

    /// <summary>
    /// The key passed in is discarded, so getActivationKey still returns an empty string
    /// afterwards.
    /// </summary>
    public void setActivationKey(String key)
    {
    }

    public String getActivationKey()
    {
      return "";
    }

    public bool isTime()
    {
      return false;
    }

    /// <summary>
    /// Returns 0 together with isTime false and an empty timeLeftInfo.
    /// </summary>
    public int timeLeft()
    {
      return 0;
    }

    public string timeLeftInfo()
    {
      return "";
    }

    public bool isTrial()
    {
      return false;
    }

    public bool canGenerate()
    {
      return false;
    }

    public bool isEE()
    {
      return true;
    }

    public bool isSE()
    {
      return false;
    }

    public bool isExpress()
    {
      throw new NotImplementedException("isExpress() not implemented");
    }

    public bool hasExpressVersionAttribute()
    {
      throw new NotImplementedException("hasExpressVersionAttribute() not implemented");
    }

    public void toggleEESE(bool isEE)
    {
      throw new NotImplementedException("toggleEESE not implemented");
    }

    public void setExpress()
    {
      throw new NotImplementedException("setExpress not implemented");
    }

    public void rollback()
    {
      throw new NotImplementedException("rollback not implemented");
    }

    public bool isServer()
    {
      return false;
    }

  } // end class RProxyManager

}
