using System;
using System.Runtime.Serialization;

namespace com.renrador.obrabex
{
	/// <summary>
	/// A class for tracking IDs of objects that are not serializable e.g. are not passed by value. No other object
	/// references this object since it is the object behind the handle.
	/// </summary>
	[Serializable]
	public class BELTATRADotNetObjID :  ISerializable
	{
		/// <summary>
		/// A random per-process seed keeps IDs from separate processes from starting at the same
		/// value.
		/// </summary>
		private static Int64 vmid = System.Guid.NewGuid().GetHashCode();
		/// <summary>
		/// The seed is shifted left 31 bits, which leaves the low 31 bits zero, and Math.Abs makes
		/// it non-negative. Math.Abs throws OverflowException if the shift yields Int64.MinValue.
		/// </summary>
		public static Int64 nextID = Math.Abs(vmid<<31);
		public static System.Object nextIDLock = new System.Object();

		public Int64 dotNetObjID;
        /// <summary>
        /// A class name for debugging purposes.
        /// </summary>
		public string actualClassName;

		/// <summary>
		/// Constructor that takes an ID and a class name as arguments.
		/// </summary>
		public BELTATRADotNetObjID(Int64 objID, string className)
		{
			dotNetObjID = objID;
			actualClassName = className;
		}

		/// <summary>
		/// Constructor that takes a class name as an argument and internally tracks a new unique ID for this object. This
		/// is used for tracking objects on the .NET side that are not passed by value.
		/// </summary>

		public BELTATRADotNetObjID(string className)
		{
			actualClassName = className;
			// The lock keeps concurrent constructors from handing out the same ID.
			lock(nextIDLock)
			{
				dotNetObjID = nextID++;
			}
		}

		/// <summary>
		/// This constructor is what is still needed for serialization using the ISerializable interface that is supported
		/// by all platforms. This object is never serialized to Java.
		/// </summary>
		protected BELTATRADotNetObjID(SerializationInfo info, StreamingContext context)
		{
			dotNetObjID = info.GetInt64("dotNetObjID");
			actualClassName = info.GetString("actualClassName");
		}

        	/// <summary>
		/// This is the method from the ISerializable interface that is supported by all platforms. It is the .NET-free
		/// version of serialization and thus must be included for this object to be serializable.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context) 
		{
			info.AddValue("dotNetObjID", dotNetObjID, typeof(System.Int64));
			info.AddValue("actualClassName", actualClassName, typeof(System.String));
		}

		public override bool Equals(object other)
		{
			if(other == null) return false;
			// The exact-type check means a subclass instance never equals this object, even with
			// the same ID.
			if(other.GetType() != typeof(BELTATRADotNetObjID)) return false;
            BELTATRADotNetObjID otherObj = (BELTATRADotNetObjID)other;
			if (dotNetObjID == otherObj.dotNetObjID) return true;
			return false;

		}

		public override int GetHashCode()
		{
			// Truncating to the low 32 bits still keeps equal IDs hashing equally, so it stays
			// consistent with Equals.
			return (int)dotNetObjID;
		}

	}
}
