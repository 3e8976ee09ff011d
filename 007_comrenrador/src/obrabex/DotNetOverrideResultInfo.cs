namespace com.renrador.obrabex
{
	/// <summary>
	/// The result slot of a DotNetOverrideCallInfo, created with it and handed to the Java side
	/// with the call. DotNetOverrideManager fills it in the form the Java side reads: a Java object
	/// as its id (BELTATRAObjID), anything else as itself.
	/// </summary>
	public sealed class DotNetOverrideResultInfo
	{
		/// <summary>
		/// The overriding method's return value; null for a void method or when it threw.
		/// </summary>
		public object result;

		/// <summary>
		/// What the overriding method threw, or null: a Java exception's proxy as the Java
		/// exception's id, a .NET exception as itself.
		/// </summary>
		public object exception;
	}
}
