/*
 * Supplies localized message text by key: each constant's value equals its own name and is used as
 * a resource key, and getMessage looks that key up in one shared ResourceManager.
 */
using System.Resources;
using System.Reflection;

namespace com.renrador.obrabex
{
	internal class Messages
	{
		public const string ERRORLOGGER_1            = "ERRORLOGGER_1";
		public const string NOTGENERATEDINFO_1       = "NOTGENERATEDINFO_1";
        public const string NOTGENERATEDINFO_2       = "NOTGENERATEDINFO_2";
        public const string NOTGENERATEDINFO_3       = "NOTGENERATEDINFO_3";
        public const string NOTGENERATEDINFO_4       = "NOTGENERATEDINFO_4";
        public const string NOTGENERATEDINFO_5       = "NOTGENERATEDINFO_5";
        public const string NOTGENERATEDINFO_6       = "NOTGENERATEDINFO_6";
        public const string NOTGENERATEDINFO_7       = "NOTGENERATEDINFO_7";
        public const string OPTIONS_1                = "OPTIONS_1";
		public const string OPTIONS_2                = "OPTIONS_2";
		public const string OPTIONS_3                = "OPTIONS_3";
		public const string OPTIONS_4                = "OPTIONS_4"; 
		public const string OPTIONS_5                = "OPTIONS_5"; 
		public const string OPTIONS_6                = "OPTIONS_6"; 
        public const string OPTIONS_7                = "OPTIONS_7"; 

		/// <summary>
		/// Reads the resource set "ixvevio.IxveVioMessages" from the executing assembly, so the
		/// resources must be embedded in that assembly under that base name.
		/// </summary>
		private static ResourceManager messages = new ResourceManager("ixvevio.IxveVioMessages", Assembly.GetExecutingAssembly());

		private Messages() {}

		public static string getMessage(string messageName)
		{
			// ResourceManager.GetString returns null when the key is absent, so callers that pass
			// the result to String.Format get no text to format.
			return messages.GetString(messageName);
		}
	}
}
