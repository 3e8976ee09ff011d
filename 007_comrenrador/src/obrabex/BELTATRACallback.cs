using System;

namespace com.renrador.obrabex
{
	/// <summary>
	/// A .NET listener as it travels to Java: its callback id, whether calls wait for a result,
	/// the Java interfaces it serves and its class name.
	/// </summary>
	[Serializable]
	public class BELTATRACallback
	{
		public bool isSync;
		public long callbackID;
		public string[] interfaces;
		public string actualClassName;

		public BELTATRACallback(bool isSync, long callbackID, string[] interfaces, string actualClassName)
		{
			this.isSync = isSync;
			this.callbackID = callbackID;
			this.interfaces = interfaces;
			this.actualClassName = actualClassName;
		}

		public BELTATRACallback(bool isSync, long callbackID, Attribute[] attributes, string actualClassName)
			: this(isSync, callbackID, new string[attributes.Length], actualClassName)
		{
			for (int i = 0; i < attributes.Length; i++)
				interfaces[i] = ((ICallbackAttribute) attributes[i]).ListenerInterface;
		}
	}

	/// <summary>
	/// A Java listener handed to a .NET event or delegate: its callback id, whether calls wait for
	/// a result, the .NET delegate type it stands for and the name of the class made for it.
	/// </summary>
	[Serializable]
	public class BELTATRADotNetCallback
	{
		public bool isSync;
		public long callbackID;
		public string theInterface;
		public string theClassName;

		public BELTATRADotNetCallback(bool isSync, long callbackID, string theInterface, string theClassName)
		{
			this.isSync = isSync;
			this.callbackID = callbackID;
			this.theInterface = theInterface;
			this.theClassName = theClassName;
		}
	}
}
