/*
 * Wraps a Java ClassNotFoundException as a .NET object. The public constructor creates the Java
 * object through the dispatcher and records its ID. The internal constructor adopts an ID that
 * already exists. Both register the wrapper in objMap, keyed by the Java object ID and held
 * through a WeakReference.
 */
namespace com.renrador.obrabex
{
	using System;
	
	using com.renrador.solmeno;

	public class ClassNotFoundException : ObjectWrapper
	{

		protected override string beltatraType
		{
			get
			{
				// The Java class name carries a "beltatra" prefix in J#-compatible mode. The
				// constructor below checks against this same name.
				return ObjectWrapper.IsJSharpCompatible ? "jnbjava.lang.ClassNotFoundException" : "java.lang.ClassNotFoundException";
			}
		}

		public ClassNotFoundException() : base()
		{
			// Passes only while beltatraType returns this class's own name for the current mode. A
			// subclass that reports another name skips creating this Java object. The Java class
			// passed to construct is the same in both modes.
			if ((ObjectWrapper.IsJSharpCompatible && (beltatraType == "jnbjava.lang.ClassNotFoundException"))
					|| (!ObjectWrapper.IsJSharpCompatible && (beltatraType == "java.lang.ClassNotFoundException")))
			{
				try
				{
					BELTATRAObjID ret = beltatraDispatcher.construct("java.lang.ClassNotFoundException", new string[] { }, new object[] { });
					objID = ret.javaObjID;
					objMap[objID] = new WeakReference(this);
				}
				catch (BELTATRAException je)
				{
					ExceptionFactory.throwException(je, objMap);
				}
			}
		}

		// deserialize from objectmapper
		internal ClassNotFoundException(BELTATRAObjID theObj) : base()
		{
			objID = theObj.javaObjID;
			objMap[objID] = new WeakReference(this);
		}

		~ClassNotFoundException()
		{
			// noop
		}

	}


}
