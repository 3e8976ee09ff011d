using System;

namespace com.renrador.solmeno.proxym
{
  /// <summary>
  /// Holds only the public half of an RSA key; every private-key field is set to null, so the key
  /// can verify but never sign.
  /// </summary>
  public class PublicKey
  {
    // Public key (no private key available)
    private static System.Security.Cryptography.RSAParameters rsap;

    public static System.Security.Cryptography.RSAParameters getPublicKey()
    {
      return rsap;
    }

    static PublicKey()
    {
      rsap = new System.Security.Cryptography.RSAParameters();
      rsap.Exponent = new Byte[3];
      rsap.Modulus = new Byte[128];
      rsap.P = null;
      rsap.Q = null;
      rsap.DP = null;
      rsap.DQ = null;
      rsap.InverseQ = null;
      rsap.D = null;
      // The exponent is three bytes, big-endian as RSAParameters expects.
      rsap.Exponent[0] = (Byte)(0x01);
      rsap.Exponent[1] = (Byte)(0x00);
      rsap.Exponent[2] = (Byte)(0x01);
      // The 128 modulus bytes are a placeholder (all zero); fill in the real verification key.
    }
  }
}
