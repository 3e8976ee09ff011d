/*
 * Holds values that callers store through setData to setData5 and decides from them whether full
 * or runtime use is unlocked. There are two routes. When Data2 equals m2Special, setData2 records
 * its caller's method and assembly, and both unlock checks verify an RSA SHA-1 signature over
 * those names. Otherwise the checks test Data2 and Data3 for membership in fixed lists. The
 * setters must run before fullUnlock or runtimeUnlock.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Diagnostics;
using System.Reflection;

namespace com.renrador.solmeno.proxym
{
	public class Utilities
	{	
		const int m2Special = 49745234;
		private static ArrayList m2List, m3List, m3DevList, m3EEList, m3SEList;
		private static int m_Data, m_Data2, m_Data3;
		private static string m_Data4, m_Data5, jcm, cm, ca;

		static Utilities()
		{
			m_Data = 0;
			m_Data2 = 0;
			m_Data3 = 0;
			m_Data4 = null;
			m_Data5 = null;
			jcm = null;
			cm = null;
			ca = null;
			m2List = new ArrayList();
			m2List.Add(98373);
			m3DevList = new ArrayList();
			m3EEList = new ArrayList();
			m3EEList.Add(1384973);
			m3EEList.Add(7727259);
			m3EEList.Add(9669376);
			m3EEList.Add(1822779);
			m3EEList.Add(4983555);
			m3EEList.Add(1422652);
			m3EEList.Add(9831083);
			m3EEList.Add(15924654);
			m3EEList.Add(31867188);
			m3EEList.Add(35480986);
			m3EEList.Add(44773768);
			m3EEList.Add(63968474);
			m3EEList.Add(76268910);
			m3EEList.Add(46824522);
			m3EEList.Add(67669747);
			m3EEList.Add(36974940);
			m3EEList.Add(12309904);
			m3EEList.Add(88850525);
			m3EEList.Add(10490783);
			m3EEList.Add(55090191);
			m3EEList.Add(38559819);
			m3EEList.Add(61696164);
			m3EEList.Add(60482072);
			m3EEList.Add(2616214);
			m3EEList.Add(86741693);
			m3EEList.Add(70164095);
			m3EEList.Add(24572370);
			m3EEList.Add(15512316);
			m3EEList.Add(88752424);
			m3EEList.Add(9539293);
			m3EEList.Add(54462570);
			m3EEList.Add(54124946);
			m3SEList = new ArrayList();
			m3SEList.Add(5347839);
			m3SEList.Add(2447046);
			m3SEList.Add(8059161);
			m3SEList.Add(2906152);
			m3SEList.Add(6720937);
			m3SEList.Add(5203847);
			m3SEList.Add(1029387);
			m3SEList.Add(7362763);
			m3SEList.Add(64356548);
			m3SEList.Add(66539923);
			m3SEList.Add(66783217);
			m3SEList.Add(67316481);
			m3SEList.Add(95920327);
			// m3List is the union of the EE and SE lists. m3DevList gets no entries here.
			m3List = new ArrayList();
			m3List.AddRange(m3EEList);
			m3List.AddRange(m3SEList);
		}

		public static void setData(int data)
		{
			m_Data = data;
		}

		public static void setData2(int data)
		{
			m_Data2 = data;
			if(m_Data2 == m2Special)
			{
				// StackFrame(1) is the immediate caller of setData2. cm becomes its declaring
				// type's full name plus "." plus the method name, and ca becomes that assembly's
				// short name.
				cm = new StackFrame(1).GetMethod().DeclaringType.FullName + "." + 
					new StackFrame(1).GetMethod().Name;
				ca = new StackFrame(1).GetMethod().Module.Assembly.GetName().Name;
			}
		}

		public static void setData3(int data)
		{
			m_Data3 = data;
		}
		
		public static void setData4(string data)
		{
			m_Data4 = data;
		}
		
		public static void setData5(string data)
		{
			// A string longer than 172 characters is split: the last 172 go to m_Data5 and the
			// rest to jcm. For example, 200 characters give a 28-character jcm. Shorter strings
			// are stored whole and leave jcm as it was.
			if (data != null && data.Length > 172)
			{
				m_Data5 = data.Substring(data.Length - 172);
				jcm = data.Substring(0, data.Length - 172);
			}
			else
				m_Data5 = data;
		}
		
		internal static int Data
		{
			get { return m_Data; }
		}
		
		internal static int Data2
		{
			get { return m_Data2; }
		}
		
		internal static int Data3
		{
			get { return m_Data3; }
		}

		internal static string Data4
		{
			get { return m_Data4; }
		}
		
		internal static string Data5
		{
			get { return m_Data5; }
		}
		
		internal static bool fullUnlock()
		{
			if (m_Data2 == m2Special)
				return checkSignedKey(m_Data5, cm, ca,jcm);
			else
				return (m2List.Contains(m_Data2) && m3List.Contains(m_Data3));
		}
		
		internal static bool runtimeUnlock()
		{
			if (m_Data2 == m2Special)
				return checkSignedKey(m_Data5, cm, ca,jcm);
			else
				return (m2List.Contains(m_Data2) && !m3DevList.Contains(m_Data3));
		}

		private static bool checkSignedKey(string m_Data5, 
										   string cm, 
										   string ca, 
										   string jcm)
		{
			CspParameters param = new CspParameters();
			param.Flags = CspProviderFlags.UseMachineKeyStore;
			
			RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(param);
			rsa.ImportParameters(PublicKey.getPublicKey());

			string fullClassName;

			// With no jcm, the signed text is cm + "//" + ca. Otherwise the caller's assembly must
			// be one of the two named ones, and the text uses jcm with a fixed assembly name.
			if (jcm == null || jcm.Equals(string.Empty))
				fullClassName = cm + "//" + ca;
			else
			{
                if (ca != "BELTATRAJavaEntry2_x86" && ca != "BELTATRAJavaEntry2_x64")
                    return false;
				fullClassName = jcm + "//" + "BELTATRAJavaEntry2";
			}

			byte[] k = System.Convert.FromBase64String(m_Data5);
			RSAPKCS1SignatureDeformatter rsaD = new 
				RSAPKCS1SignatureDeformatter(rsa);
			rsaD.SetHashAlgorithm("SHA1");
			
			HashAlgorithm hAlg = new SHA1CryptoServiceProvider();
			// The text's UTF-16 little-endian bytes are hashed with SHA-1. The PKCS#1 v1.5
			// signature decoded from base64 in m_Data5 is checked against that hash with the key
			// from PublicKey.getPublicKey.
			byte[] h = System.Text.Encoding.Unicode.
							GetBytes(fullClassName.ToCharArray());
			byte[] h2 = hAlg.ComputeHash(h);
			
			return rsaD.VerifySignature(h2, k);
		}
	}
}
