namespace com.renrador.obrabex
{
	/// <summary>
	/// The result slot of a DotNetOverrideCallInfo, created with it and handed to the Java side
	/// with the call.
	/// </summary>
	public sealed class DotNetOverrideResultInfo
	{
	}
}
