using System;
using System.Reflection.Emit;

namespace com.renrador.obrabex 
{
	///<summary> 
	///Helper class.  Performs the everyday checked dirty work of figuring out whether or not we are running Mono.
	///</summary>
	internal class MonoDetector 
	{
		private static bool isOnMono;

		private MonoDetector(){} //private the stupid constructor so no one can make one

		static MonoDetector() 
		{
			// Type.GetType returns null rather than throwing when the type is missing.
			// Mono.Runtime is found only on Mono, and the check runs once per AppDomain.
			Type t = Type.GetType("Mono.Runtime");

			if (t != null) 
			{
				isOnMono = true;
			} 
			else 
			{
				isOnMono = false;
			}
		}

		public static bool IsOnMono
		{
			get 
			{
				return isOnMono;
			}
		}
	}
}
