/*
 * Carries one queued callback: the invoked method's name, its parameter type names, the boxed
 * arguments and the result-context key that a reply must quote. It is serialized through
 * ISerializable under four named keys.
 */
using System;
using System.Runtime.Serialization;

namespace com.renrador.obrabex
{
	[Serializable()]
	public class DotNetCallbackInfo: ISerializable
	{
		public String methodName;
		public String[] signature;
		public Object[] arguments;
		public long resultContext;

		public String getMethodName() 
		{
			return methodName;
		}

		public String[] getSignature()
		{
			return signature;
		}

		public Object[] getArguments()
		{
			return arguments;
		}

		public long getResultContext()
		{
			return resultContext;
		}

		/// <summary>
		/// Leaves every field empty or zero; the serialization constructor or direct field writes
		/// fill it in.
		/// </summary>
		public DotNetCallbackInfo() 
		{
			// I'm public just to make it easy to serialize.

			methodName = null;
			signature = null;
			arguments = null;
			resultContext = 0;
		}

		public DotNetCallbackInfo(String methodName, String[] signature, Object[] arguments, long resultContext) 
		{
			this.methodName = methodName;
			this.signature = signature;
			this.arguments = arguments;
			this.resultContext = resultContext;
		}

		/// <summary>
		/// Reads back the same four keys that GetObjectData writes; renaming a key on only one side
		/// breaks round-tripping.
		/// </summary>
		protected DotNetCallbackInfo(SerializationInfo info, StreamingContext context)
		{
			methodName = info.GetString("methodName");
			signature = (String[]) info.GetValue("signature", typeof (string[]));
			arguments = (Object[]) info.GetValue("arguments", typeof(object[]));
			resultContext = info.GetInt64("resultContext");
		}

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("methodName", methodName, typeof(String));
			info.AddValue("signature", signature, typeof(String[]));
			info.AddValue("arguments", arguments, typeof(Object[]));
			info.AddValue("resultContext", resultContext, typeof(Int64));
		}
	}
}
