/*
 * Proxy for the Java-side com.renrador.obrabex.JarFileLoadException object. A new instance is
 * built through the dispatcher, or an existing Java object is wrapped by its ID, and the proxy is
 * registered in objMap either way.
 */
namespace com.renrador.obrabex {	

	using System;

	/// <summary>
	/// Summary description for JarFileLoadException.
	/// </summary>
	public class JarFileLoadException : ObjectWrapper {
		protected override String beltatraType {
			get {
				return "com.renrador.obrabex.JarFileLoadException";
			}
		}

		public JarFileLoadException() {
			try { 
				BELTATRAObjID newID = beltatraDispatcher.construct("com.renrador.obrabex.JarFileLoadException", 
					new String[] {},
                    new Object[] { });
				objID = newID.javaObjID;
				// The entry is only a weak reference, so it does not keep this proxy alive.
				// ExceptionFactory looks it up by objID to rethrow this same instance when a later
				// BELTATRAException names that ID.
				objMap[objID] = new WeakReference(this);
			} catch (BELTATRAException e) { 
				com.renrador.solmeno.ExceptionFactory.throwException(e, objMap); 
			} 
		}

		internal JarFileLoadException(BELTATRAObjID theObj) {
			objID = theObj.javaObjID;
			objMap[objID] = new WeakReference(this);
		}

		~JarFileLoadException() {
		}
	}
}
