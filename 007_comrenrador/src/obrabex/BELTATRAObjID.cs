/*
 * Carries the numeric id of a Java object and its class name across .NET serialization. On the way
 * in, a leading '*' on the class name is removed and sets FirstTime. On the way out, a threadID
 * byte array is added whenever ObjectHelper.isThreadTrue accepts the class name.
 */
using System;
using System.Runtime.Serialization;
using com.renrador.solmeno;


namespace com.renrador.obrabex
{
	[System.Serializable]
	public class BELTATRAObjID : ISerializable
	{
		public long javaObjID;
		public string actualClassName;
		private bool firstTime = false;

		public BELTATRAObjID(long objID, string className)
		{
			javaObjID = objID;
			actualClassName = className;
		}

		// the protected serialization constructor
		protected BELTATRAObjID(SerializationInfo info, StreamingContext context)
		{
			javaObjID = info.GetInt64("javaObjID");
			actualClassName = info.GetString("actualClassName");

			// A name such as "*Foo" is stored as "Foo" with FirstTime true. GetObjectData writes
			// the name back without the marker.
			if (actualClassName[0] == '*')
			{
				actualClassName = actualClassName.Substring(1);
				firstTime = true;
			}
		}

		public bool FirstTime
		{
			get { return firstTime; }
			set { firstTime = value; }
		}

		// the GetObjectData method
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// These key names must match the ones the serialization constructor reads back.
			info.AddValue("javaObjID", javaObjID, typeof(long));
			info.AddValue("actualClassName", actualClassName, typeof(string));
			if (ObjectHelper.isThreadTrue(actualClassName))
			{
				byte[] threadIDBytes = com.renrador.solmeno.ThreadID.getThreadID();
				info.AddValue("threadID", threadIDBytes, typeof(byte[]));
			}
		}
	}
}
