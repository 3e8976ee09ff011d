namespace com.renrador.embedding {
	using System;
	using System.Reflection;

	using com.renrador.obrabex;
	using com.renrador.solmeno;

	/// <summary>
	/// This ASM is a wrapper class, to be used by a JavaControl (or some other
	/// ASM contained .NET component) to manage a java component (subclass of
	/// java.awt.Component).  This type of wrapper is special because it
	/// must propagate .NET events to the corresponding java component.
	/// 
	/// Compare to a JavaControl, which is the .NET-side container of a 
	/// java object. 
	/// </summary>
	
	internal class NewBELTATRAJavaWrapper : ObjectWrapper{

		/// <summary>
		/// used to determine the constructor type for the java
		/// object that this ASM refers to
		/// </summary>
		/// 
		
		protected override string beltatraType {
			// The constructor compares against this name. A subclass that overrides it skips
			// creating the Java object, so objID is not set here.
			get {	
				return "com.renrador.embedding.NewBELTATRAJavaWrapper";
			}
		}

		//external constructor to be used by the Java counterpart (com.renrador.embedding.NewBELTATRAJavaWrapper)
		public NewBELTATRAJavaWrapper(Object theComponent) {
			// Builds the Java-side counterpart around the component and registers this proxy
			// weakly under its ID, so the map does not keep it alive.
			if (beltatraType == "com.renrador.embedding.NewBELTATRAJavaWrapper") { //generate the constructor
				try {		
					//to remember in when CLR tries to find the proxy for the exception
					ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
					
					//inform the BELTATRADispatcher to construct a java object, remember its ID.
					BELTATRAObjID theObj = beltatraDispatcher.construct(beltatraType, new string[]{"Ljava.lang.Object;"}, ObjectWrapper.convertParamsToJava(new Object[]{theComponent}));
					objID = theObj.javaObjID;

					//add its ID and a weak reference to or hashtable
					ObjectWrapper.objMap[objID] = new WeakReference(this);

				} 
				catch (BELTATRAException e) {
					// Rethrows the Java exception as its .NET proxy type. The proxy assembly must
					// still be on the stack, which is why the pop waits in finally.
					ExceptionFactory.throwException(e, ObjectWrapper.objMap);
				}
				finally {
					ProxyAssemblyStack.popAssembly();
				}
			}
		}

		/// <summary>
		/// Every call follows the same pattern: push this assembly, dispatch by objID with JNI type
		/// signatures ("Z" is boolean, "I" is int), then pop in finally so the stack stays balanced
		/// on error.
		/// </summary>
		public void setVisible (bool isVisible) {
			try {
				//to remember in when CLR tries to find the proxy for the exception
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				//inform the BELTATRADispatcher to use its saved ID for associated java object,
				//and initiate a call to the specified method on the java side.
				beltatraDispatcher.voidVirtualCall(objID, "setVisible", new string[]{"Z"}, ObjectWrapper.convertParamsToJava(new Object[]{isVisible}));
			}
			catch (BELTATRAException e) {
				//Tell the ExceptionFactory to throw exceptions for us
				//this is the case that the exception was raised from java code
				ExceptionFactory.throwException(e, ObjectWrapper.objMap);
			}
			catch (ArgumentNullException) {}
			catch (OverflowException) {}
			finally {
				// Null and overflow errors during argument conversion are swallowed, so this call,
				// like bringToFront, can fail without notice.
				ProxyAssemblyStack.popAssembly();
			}
		}

		public void setFocusable(bool isFocusable) {
			try {
				//to remember in when CLR tries to find the proxy for the exception
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				//inform the BELTATRADispatcher to use its saved ID for associated java object,
				//and initiate a call to the specified method on the java side.
				beltatraDispatcher.voidVirtualCall(objID, "setFocusable", new string[]{"Z"}, ObjectWrapper.convertParamsToJava(new Object[]{isFocusable}));
			}
			catch (BELTATRAException e) {
				//Tell the ExceptionFactory to throw exceptions for us
				//this is the case that the exception was raised from java code
				ExceptionFactory.throwException(e, ObjectWrapper.objMap);
			}
			finally {
				ProxyAssemblyStack.popAssembly();
			}
		}

		/// <summary>
		/// The ten signatures must line up one-to-one and in order with the argument array,
		/// matching the Java method's parameters.
		/// </summary>
		public void mouseWheelEvent (int x, int y, int clickCount, int wheelRotation, bool leftButton, bool rightButton, bool middleButton, bool shiftKey, bool altKey, bool ctrlKey) {
			try {
				//to remember in when CLR tries to find the proxy for the exception
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				//inform the BELTATRADispatcher to use its saved ID for associated java object,
				//and initiate a call to the specified method on the java side.
				beltatraDispatcher.voidVirtualCall(objID, "mouseWheelEvent", new string[]{"I", "I", "I", "I", "Z", "Z", "Z", "Z", "Z", "Z"}, 
					ObjectWrapper.convertParamsToJava(new Object[]{x, y, clickCount, wheelRotation, leftButton, rightButton, middleButton, shiftKey, altKey, ctrlKey}));
			}
			catch (BELTATRAException e) {
				//Tell the ExceptionFactory to throw exceptions for us
				//this is the case that the exception was raised from java code
				ExceptionFactory.throwException(e, ObjectWrapper.objMap);
			}
			finally {
				ProxyAssemblyStack.popAssembly();
			}
		}

		/// <summary>
		/// Java returns a long, and the caller casts it to IntPtr. On a 32-bit process that cast
		/// throws if the value does not fit.
		/// </summary>
		public Int64 fetchHwnd() {
			try {
				//to remember in when CLR tries to find the proxy for the exception
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				//inform the BELTATRADispatcher to use its saved ID for associated java object,
				//and initiate a call to the specified method on the java side.
				return beltatraDispatcher.longVirtualCall(objID, "fetchHwnd", new string[]{}, new Object[]{});
			}
			catch (BELTATRAException e) {
				//Tell the ExceptionFactory to throw exceptions for us
				//this is the case that the exception was raised from java code
				ExceptionFactory.throwException(e, ObjectWrapper.objMap);
				// Reached only if throwException comes back without throwing. The 0 then matches a
				// zero handle, which the control treats as "no child".
				return 0;  //shouldn't get here...
			}
			finally {
				ProxyAssemblyStack.popAssembly();
			}
		}

		public int getWidth() {
			try {
				//to remember in when CLR tries to find the proxy for the exception
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				//inform the BELTATRADispatcher to use its saved ID for associated java object,
				//and initiate a call to the specified method on the java side.
				return beltatraDispatcher.intVirtualCall(objID, "getWidth", new string[]{}, new Object[]{});
			}
			catch (BELTATRAException e) {
				//Tell the ExceptionFactory to throw exceptions for us
				//this is the case that the exception was raised from java code
				ExceptionFactory.throwException(e, ObjectWrapper.objMap);
				return 0;  //shouldn't get here...
			}
			finally {
				ProxyAssemblyStack.popAssembly();
			}
		}

		public int getHeight() {
			try {
				//to remember in when CLR tries to find the proxy for the exception
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				//inform the BELTATRADispatcher to use its saved ID for associated java object,
				//and initiate a call to the specified method on the java side.
				return beltatraDispatcher.intVirtualCall(objID, "getHeight", new string[]{}, new Object[]{});
			}
			catch (BELTATRAException e) {
				//Tell the ExceptionFactory to throw exceptions for us
				//this is the case that the exception was raised from java code
				ExceptionFactory.throwException(e, ObjectWrapper.objMap);
				return 0;  //shouldn't get here...
			}
			finally {
				ProxyAssemblyStack.popAssembly();
			}
		}

		//internal constructor only used by the beltatraDispatcher.  A ASM has already been
		//constructed on the java side.  In this case, use the ID that has
		//been passed in to this constructor from the BELTATRAConstruct and set
		//the objID.  The beltatraDispatcher will have already registered the
		//ASM in the ObjectWrapper.objMap
		internal NewBELTATRAJavaWrapper(BELTATRAObjID theObj) {
			// Wraps an ID that already exists on the Java side and re-registers it in objMap,
			// replacing any earlier entry for that ID.
			objID = theObj.javaObjID;
			//add its ID and a weak reference to or hashtable
			ObjectWrapper.objMap[objID] = new WeakReference(this);
		}

		//finalizer method.  This method may not be called
		//before RenraDor's garbage collector kills off the
		//corresponding object on the Java side.  In that
		//case, when the object is killed, it triggers this method
		~NewBELTATRAJavaWrapper() { }

		internal void closeJavaControl() {
			try {
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				// The Java side is told to close when any hooked form begins closing, even one
				// that then cancels the close.
				beltatraDispatcher.voidVirtualCall(objID, "closeJavaControl", new string[0], ObjectWrapper.convertParamsToJava(new object[0]));
			}
			catch (BELTATRAException e) {
				//Tell the ExceptionFactory to throw exceptions for us
				//this is the case that the exception was raised from java code
				ExceptionFactory.throwException(e, ObjectWrapper.objMap);
			}
			finally {
				ProxyAssemblyStack.popAssembly();
			}
		}

		internal void bringToFront(Boolean alwaysOnTop) {
			try {
				//to remember in when CLR tries to find the proxy for the exception
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				//inform the BELTATRADispatcher to use its saved ID for associated java object,
				//and initiate a call to the specified method on the java side.
				beltatraDispatcher.voidVirtualCall(objID, "bringToFront", new string[]{"Z"}, ObjectWrapper.convertParamsToJava(new Object[]{alwaysOnTop}));
			}
			catch (BELTATRAException e) {
				//Tell the ExceptionFactory to throw exceptions for us
				//this is the case that the exception was raised from java code
				ExceptionFactory.throwException(e, ObjectWrapper.objMap);
			}
			catch (ArgumentNullException) {}
			catch (OverflowException) {}
			finally {
				ProxyAssemblyStack.popAssembly();
			}
		}

		/// <summary>
		/// Coordinates are screen pixels, and width or height may already be reduced by clip.
		/// </summary>
		internal void resizeContainer (int left, int top, int width, int height) {
			try {
				//to remember in when CLR tries to find the proxy for the exception
				ProxyAssemblyStack.pushAssembly(Assembly.GetExecutingAssembly());
				//inform the BELTATRADispatcher to use its saved ID for associated java object,
				//and initiate a call to the specified method on the java side.
				beltatraDispatcher.voidVirtualCall(objID, "resizeContainer", new string[]{"I", "I", "I", "I"}, ObjectWrapper.convertParamsToJava(new Object[]{left, top, width, height}));
			}
			catch (BELTATRAException e) {
				//Tell the ExceptionFactory to throw exceptions for us
				//this is the case that the exception was raised from java code
				ExceptionFactory.throwException(e, ObjectWrapper.objMap);
			}
			finally {
				ProxyAssemblyStack.popAssembly();
			}
		}
	}
	
		/*
			End of ASM
		*/
	
}
