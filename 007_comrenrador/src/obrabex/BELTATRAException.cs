/*
 * An ApplicationException that carries an object ID together with another exception's class name
 * and stack trace, and keeps them through serialization. GetObjectData writes objID,
 * innerClassName and innerStackTrace before the base data, and the protected constructor reads the
 * same three names, so the two must stay in step.
 */
using System;
using System.Runtime.Serialization;

namespace com.renrador.obrabex
{
	[Serializable]
	public class BELTATRAException : ApplicationException, ISerializable
    {
        public long objID;
        /// <summary>
        /// Starts empty, so an exception built by the first constructor, which takes no stack
        /// trace, still serializes a non-null string.
        /// </summary>
        public String innerStackTrace = "";
        public String innerClassName;
        
		public BELTATRAException(long objID, String innerClassName):base()
        {
            this.objID = objID;
            this.innerClassName = innerClassName;
        }

		public BELTATRAException(String message, String stackTrace, long objID, String exceptionClassName, 
			String remoteStackTrace, Int32 remoteStackIndex, String exceptionMethod, Int32 hresult, String source):base(message)
		{
			HResult = hresult;

			Source = source;

			this.objID = objID;
        
			innerClassName = exceptionClassName;
        
			innerStackTrace = stackTrace;

		}

		public BELTATRAException(String message, String stackTrace, long objID, String exceptionClassName):base(message)
		{
			this.objID = objID;
        
			innerClassName = exceptionClassName;
        
			innerStackTrace = stackTrace;

		}

		/// <summary>
		/// base(info, context) restores the message and other Exception data before the three extra
		/// fields are read.
		/// </summary>
		protected BELTATRAException(SerializationInfo info, StreamingContext context):base(info, context)
		{
			objID = info.GetInt64("objID");
			innerClassName = info.GetString("innerClassName");
			innerStackTrace = info.GetString("innerStackTrace");
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("objID", objID, typeof(Int64));
			info.AddValue("innerClassName", this.innerClassName, typeof(String));
			info.AddValue("innerStackTrace", this.innerStackTrace, typeof(String));
			base.GetObjectData(info, context);
		}
	}
}
