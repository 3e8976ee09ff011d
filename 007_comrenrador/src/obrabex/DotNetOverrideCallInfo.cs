/*
 * Holds one override call's target object id, method name, Java signature strings and arguments,
 * with a result object created alongside it.
 */
namespace com.renrador.obrabex
{
	public sealed class DotNetOverrideCallInfo
	{
		public long getObjID()
		{
			return theObjID;
		}
		public string getMethodName()
		{
			return methodName;
		}

		public string[] getSignature()
		{
			return signature;
		}

		public object[] getArguments()
		{
			return args;
		}

		public DotNetOverrideResultInfo getResult()
		{
			return result;
		}

		public long theObjID;
		public string methodName;
		public string[] signature;
		public object[] args;

		/// <summary>
		/// Created together with the call info, so getResult returns a non-null object unless this
		/// public field is reassigned.
		/// </summary>
		public DotNetOverrideResultInfo result = new DotNetOverrideResultInfo();

		public DotNetOverrideCallInfo(long objID, string methodName, string[] signature, object[] args)
		{
			theObjID = objID;
			this.methodName = methodName;
			this.signature = signature;
			this.args = args;
		}
	}
}
