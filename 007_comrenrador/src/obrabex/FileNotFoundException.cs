/*
 * Proxy for a Java-side exception object of type com.renrador.obrabex.FileNotFoundException. The
 * public constructor asks the dispatcher to build a new Java object with no arguments, and the
 * internal one wraps an object ID that already exists. Both store the ID and put a weak reference
 * to this proxy in objMap.
 */
namespace com.renrador.obrabex {	

	using System;

	/// <summary>
	/// Summary description for FileNotFoundException.
	/// </summary>
	public class FileNotFoundException : ObjectWrapper {
		protected override String beltatraType {
			get {
				return "com.renrador.obrabex.FileNotFoundException";
			}
		}

		public FileNotFoundException() {
			try { 
				BELTATRAObjID newID = beltatraDispatcher.construct("com.renrador.obrabex.FileNotFoundException", 
					new String[] {},
                    new Object[] { });
				objID = newID.javaObjID;
				objMap[objID] = new WeakReference(this);
			} catch (BELTATRAException e) { 
				// ExceptionFactory.throwException throws in every case, so a failed construction
				// never returns a half-built proxy.
				com.renrador.solmeno.ExceptionFactory.throwException(e, objMap); 
			} 
		}

		internal FileNotFoundException(BELTATRAObjID theObj) {
			objID = theObj.javaObjID;
			objMap[objID] = new WeakReference(this);
		}

		~FileNotFoundException() {
		}
	}
}
