/*
 * Exposes a Java-side wrapper object to C# callers: each public method forwards to the Java method
 * of the same name through beltatraDispatcher, using the Java object id held in objID. The public
 * constructor asks the dispatcher to build a new Java wrapper around the given component. The
 * internal constructor adopts a Java object that already exists. Both register this instance in
 * objMap under its id. Every dispatcher failure arrives as a BELTATRAException and is passed to
 * ExceptionFactory.throwException together with objMap.
 */
using System;
using com.renrador.obrabex;
using com.renrador.solmeno;

namespace com.renrador.embedding
{
	internal class BELTATRAJavaWrapper : ObjectWrapper
	{
		/// <summary>
		/// The public constructor compares this value against its own class name, so a subclass
		/// that returns another name skips the Java construction step.
		/// </summary>
		protected override string beltatraType
		{
			get { return "com.renrador.embedding.BELTATRAJavaWrapper"; }
		}
		
		/// <summary>C#-side constructor
		/// </summary>
		public BELTATRAJavaWrapper(System.Object theComponent) 
		{
			// The check keeps this constructor from creating the Java object when a subclass
			// overrides beltatraType; only the exact wrapper type constructs it here.
			if (beltatraType == "com.renrador.embedding.BELTATRAJavaWrapper") 
			{
				try 
				{
					// The signature array gives one JVM type descriptor for each argument, in
					// order; here that is a single java.lang.Object for the wrapped component.
					BELTATRAObjID theObj = beltatraDispatcher.construct("com.renrador.embedding.BELTATRAJavaWrapper", new String[]{"Ljava.lang.Object;"}, convertParamsToJava(new Object[]{theComponent}));
					objID = theObj.javaObjID;
					// The map holds only a WeakReference, so this entry does not by itself keep
					// the wrapper alive.
					objMap[objID] = new WeakReference(this);
				} 
				catch (BELTATRAException e) 
				{
					ExceptionFactory.throwException(e, objMap);
				}
			}
		}
		
		/// <summary>
		/// Java setVisible method
		/// </summary>
		public void setVisible(bool isVisible)
		{
			try 
			{
				// "Z" is the JVM descriptor for boolean and matches the single bool argument.
				beltatraDispatcher.voidVirtualCall(objID, "setVisible", new String[]{"Z"}, convertParamsToJava(new Object[]{isVisible}));
			}
			catch (BELTATRAException e) 
			{
				ExceptionFactory.throwException(e, objMap);
			}
		}

		/// <summary>
		/// Java setFocusable method
		/// </summary>
		public void setFocusable(bool isFocusable)
		{
			try 
			{
				beltatraDispatcher.voidVirtualCall(objID, "setFocusable", new String[]{"Z"}, convertParamsToJava(new Object[]{isFocusable}));
			}
			catch (BELTATRAException e) 
			{
				ExceptionFactory.throwException(e, objMap);
			}
		}

		public void mouseWheelEvent(int x, int y, int clickCount, int wheelRotation, bool leftButton, bool rightButton, bool middleButton, bool shiftKey, bool altKey,bool ctrlKey)
		{
			try 
			{
				// The ten descriptors line up one to one with the ten arguments: four ints ("I")
				// followed by six booleans ("Z").
				beltatraDispatcher.voidVirtualCall(objID, "mouseWheelEvent", new String[]{"I", "I", "I", "I", "Z", "Z", "Z" ,"Z", "Z", "Z"}, convertParamsToJava(new Object[]{x, y, clickCount, wheelRotation, leftButton, rightButton, middleButton, shiftKey, altKey, ctrlKey}));
			}
			catch (BELTATRAException e) 
			{
				ExceptionFactory.throwException(e, objMap);
			}
		}

		public long fetchHwnd()
		{
			try
			{
				// A call with no arguments passes empty signature and argument arrays directly,
				// without going through convertParamsToJava.
				long ret = beltatraDispatcher.longVirtualCall(objID, "fetchHwnd", new String[]{}, new Object[]{});
				return ret;
			}
			catch (BELTATRAException e) 
			{
				ExceptionFactory.throwException(e, objMap);
			}
			// This return is reached only if ExceptionFactory.throwException returns without
			// throwing.
			return 0;
		}

		public int getWidth()
		{
			try
			{
				int ret = beltatraDispatcher.intVirtualCall(objID, "getWidth", new String[]{}, new Object[]{});
				return ret;
			}
			catch (BELTATRAException e) 
			{
				ExceptionFactory.throwException(e, objMap);
			}
			return 0;
		}
		
		public int getHeight()
		{
			try
			{
				int ret = beltatraDispatcher.intVirtualCall(objID, "getHeight", new String[]{}, new Object[]{});
				return ret;
			}
			catch (BELTATRAException e) 
			{
				ExceptionFactory.throwException(e, objMap);
			}
			return 0;
		}

		
		// the BELTATRAJavaWrapper constructor
		internal BELTATRAJavaWrapper(BELTATRAObjID theObj) 
		{
			// Unlike the public constructor, this one creates nothing on the Java side; it wraps
			// the object the id already names.
			objID = theObj.javaObjID;
			objMap[objID] = new WeakReference(this);
	    }		
		//the destructor
		~BELTATRAJavaWrapper()
		{
		}
	}
}
