// Stand-in for the native licence library that RLMProductionLicenseManager wraps. That library
// and its licence server can't be had here: this stand-in finds no licence server and no licence
// file, so every checkout is refused. It holds no key, date or setting that passes a check.
using System;

namespace com.renrador.rlm
{
	internal static class RlmLibrary
	{
		/// <summary>
		/// Status of a refused checkout: no licence server or licence file was found.
		/// </summary>
		internal const int RLM_EH_NOSERVER = -103;

		/// <summary>
		/// Asks for a licence of product at version; 0 grants it, any other status refuses it.
		/// onRefresh would be told of later changes to a granted licence.
		/// </summary>
		internal static int checkout(string product, string version, refreshCallback onRefresh)
		{
			return RLM_EH_NOSERVER;
		}
	}
}
