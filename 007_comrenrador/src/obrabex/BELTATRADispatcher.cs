/*
 * Local face of the Java side's dispatcher behind IJNBDispatcher. It groups the remote operations
 * by kind: polling and closing, constructing objects and managing their references by id, fetching
 * values, static and virtual calls, and getting and setting instance and static fields. Calls and
 * field accessors come in one variant per return or value type. Java char is carried as ushort and
 * Java byte as sbyte, matching their unsigned 16-bit and signed 8-bit ranges. Every body throws
 * the exception built by remoteOnly.
 */
using System;
using System.Runtime.Remoting;

namespace com.renrador.obrabex
{
	/// <summary>
	/// The .NET side's handle on a Java side's dispatcher. It is only ever reached through a
	/// remoting proxy (FailoverProxy, or Activator.GetObject on Mono), whose channel carries each
	/// call to the Java side; its own bodies are never run.
	/// </summary>
	[FailoverProxy]
	public class BELTATRADispatcher : ContextBoundObject, IJNBDispatcher
	{
		/// <summary>
		/// The exception carries the class's full name, so a call that runs a local body shows
		/// which type it reached. It is returned, not thrown, so each member can be a single throw
		/// statement, which C# accepts even where a value is due.
		/// </summary>
		private static Exception remoteOnly()
		{
			return new RemotingException(typeof(BELTATRADispatcher).FullName);
		}

		/// <summary>
		/// poll and close take no object id; they act on the dispatcher as a whole.
		/// </summary>
		public void poll() { throw remoteOnly(); }
		public void close() { throw remoteOnly(); }
		/// <summary>
		/// Unlike the typed virtual calls below, this variant returns nothing; its return type is
		/// void.
		/// </summary>
		public void synchronizedCall(long objID, String methodName, String[] signature, Array args) { throw remoteOnly(); }
		/// <summary>
		/// Construction returns the new Java object's id wrapped as BELTATRAObjID, not a proxy.
		/// </summary>
		public BELTATRAObjID construct(String className, String[] signature, Array args) { throw remoteOnly(); }
		/// <summary>
		/// release and addReference work on a Java object by its id alone.
		/// </summary>
		public void release(long objID) { throw remoteOnly(); }
		public void addReference(long objID) { throw remoteOnly(); }
		/// <summary>
		/// isJavaBean selects the form of the value returned; getValueArray does the same for many
		/// ids in one call.
		/// </summary>
		public Object getValue(long objID, bool isJavaBean) { throw remoteOnly(); }
		public Object[] getValueArray(long[] objIDs, bool isJavaBean) { throw remoteOnly(); }
		/// <summary>
		/// Static calls name the class; the return type picks the method, one per Java primitive
		/// plus void and Object.
		/// </summary>
		public void voidStaticCall(String className, String methodName, String[] signature, Array args) { throw remoteOnly(); }
		public int intStaticCall(String className, String methodName, String[] signature, Array args) { throw remoteOnly(); }
		public short shortStaticCall(String className, String methodName, String[] signature, Array args) { throw remoteOnly(); }
		public long longStaticCall(String className, String methodName, String[] signature, Array args) { throw remoteOnly(); }
		public float floatStaticCall(String className, String methodName, String[] signature, Array args) { throw remoteOnly(); }
		public double doubleStaticCall(String className, String methodName, String[] signature, Array args) { throw remoteOnly(); }
		/// <summary>
		/// Java char comes back as ushort.
		/// </summary>
		public ushort charStaticCall(String className, String methodName, String[] signature, Array args) { throw remoteOnly(); }
		/// <summary>
		/// Java byte comes back as sbyte.
		/// </summary>
		public sbyte byteStaticCall(String className, String methodName, String[] signature, Array args) { throw remoteOnly(); }
		public bool booleanStaticCall(String className, String methodName, String[] signature, Array args) { throw remoteOnly(); }
		public Object objectStaticCall(String className, String methodName, String[] signature, Array args) { throw remoteOnly(); }
		/// <summary>
		/// Virtual calls address the target by object id instead of class name.
		/// </summary>
		public void voidVirtualCall(long objID, String methodName, String[] signature, Array args) { throw remoteOnly(); }
		public int intVirtualCall(long objID, String methodName, String[] signature, Array args) { throw remoteOnly(); }
		public short shortVirtualCall(long objID, String methodName, String[] signature, Array args) { throw remoteOnly(); }
		public long longVirtualCall(long objID, String methodName, String[] signature, Array args) { throw remoteOnly(); }
		public float floatVirtualCall(long objID, String methodName, String[] signature, Array args) { throw remoteOnly(); }
		public double doubleVirtualCall(long objID, String methodName, String[] signature, Array args) { throw remoteOnly(); }
		public ushort charVirtualCall(long objID, String methodName, String[] signature, Array args) { throw remoteOnly(); }
		public sbyte byteVirtualCall(long objID, String methodName, String[] signature, Array args) { throw remoteOnly(); }
		public bool booleanVirtualCall(long objID, String methodName, String[] signature, Array args) { throw remoteOnly(); }
		public Object objectVirtualCall(long objID, String methodName, String[] signature, Array args) { throw remoteOnly(); }
		/// <summary>
		/// Primitive instance-field getters take no signature; the field's type follows from the
		/// method chosen.
		/// </summary>
		public int getIntInstanceField(long objID, String fieldName) { throw remoteOnly(); }
		public short getShortInstanceField(long objID, String fieldName) { throw remoteOnly(); }
		public long getLongInstanceField(long objID, String fieldName) { throw remoteOnly(); }
		public float getFloatInstanceField(long objID, String fieldName) { throw remoteOnly(); }
		public double getDoubleInstanceField(long objID, String fieldName) { throw remoteOnly(); }
		public ushort getCharInstanceField(long objID, String fieldName) { throw remoteOnly(); }
		public sbyte getByteInstanceField(long objID, String fieldName) { throw remoteOnly(); }
		public bool getBooleanInstanceField(long objID, String fieldName) { throw remoteOnly(); }
		/// <summary>
		/// The Object getter alone among the getters takes a signature, since the field's reference
		/// type can't be read off the method.
		/// </summary>
		public Object getObjectInstanceField(long objID, String fieldName, String signature) { throw remoteOnly(); }
		/// <summary>
		/// Every setter, primitive or not, takes a signature as well as the value.
		/// </summary>
		public void setIntInstanceField(long objID, String fieldName, String signature, int val) { throw remoteOnly(); }
		public void setShortInstanceField(long objID, String fieldName, String signature, short val) { throw remoteOnly(); }
		public void setLongInstanceField(long objID, String fieldName, String signature, long val) { throw remoteOnly(); }
		public void setFloatInstanceField(long objID, String fieldName, String signature, float val) { throw remoteOnly(); }
		public void setDoubleInstanceField(long objID, String fieldName, String signature, double val) { throw remoteOnly(); }
		public void setCharInstanceField(long objID, String fieldName, String signature, ushort val) { throw remoteOnly(); }
		public void setByteInstanceField(long objID, String fieldName, String signature, sbyte val) { throw remoteOnly(); }
		public void setBooleanInstanceField(long objID, String fieldName, String signature, bool val) { throw remoteOnly(); }
		public void setObjectInstanceField(long objID, String fieldName, String signature, Object val) { throw remoteOnly(); }
		/// <summary>
		/// Static-field getters mirror the instance ones, with the class name in place of the
		/// object id.
		/// </summary>
		public int getIntStaticField(String className, String fieldName) { throw remoteOnly(); }
		public short getShortStaticField(String className, String fieldName) { throw remoteOnly(); }
		public long getLongStaticField(String className, String fieldName) { throw remoteOnly(); }
		public float getFloatStaticField(String className, String fieldName) { throw remoteOnly(); }
		public double getDoubleStaticField(String className, String fieldName) { throw remoteOnly(); }
		public ushort getCharStaticField(String className, String fieldName) { throw remoteOnly(); }
		public sbyte getByteStaticField(String className, String fieldName) { throw remoteOnly(); }
		public bool getBooleanStaticField(String className, String fieldName) { throw remoteOnly(); }
		/// <summary>
		/// As with instance fields, only the Object getter takes a signature.
		/// </summary>
		public Object getObjectStaticField(String className, String fieldName, String signature) { throw remoteOnly(); }
		/// <summary>
		/// Static-field setters mirror the instance setters, keyed by class name.
		/// </summary>
		public void setIntStaticField(String className, String fieldName, String signature, int val) { throw remoteOnly(); }
		public void setShortStaticField(String className, String fieldName, String signature, short val) { throw remoteOnly(); }
		public void setLongStaticField(String className, String fieldName, String signature, long val) { throw remoteOnly(); }
		public void setFloatStaticField(String className, String fieldName, String signature, float val) { throw remoteOnly(); }
		public void setDoubleStaticField(String className, String fieldName, String signature, double val) { throw remoteOnly(); }
		public void setCharStaticField(String className, String fieldName, String signature, ushort val) { throw remoteOnly(); }
		public void setByteStaticField(String className, String fieldName, String signature, sbyte val) { throw remoteOnly(); }
		public void setBooleanStaticField(String className, String fieldName, String signature, bool val) { throw remoteOnly(); }
		public void setObjectStaticField(String className, String fieldName, String signature, Object val) { throw remoteOnly(); }
	}
}
