using System;

namespace com.renrador.obrabex
{
	/// <summary>
	/// Thrown when assemblies cannot be loaded (e.g., when loading is requested twice).
	/// </summary>
	[Serializable]
	public class AssemblyLoadException : Exception
	{
		/// <summary>
		/// Carries only a message, and is thrown when a second load is attempted without a reset.
		/// </summary>
		public AssemblyLoadException(string message) : base(message)
		{
		}
	}
}
