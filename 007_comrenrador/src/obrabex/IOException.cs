namespace com.renrador.obrabex {	

	using System;

	/// <summary>
	/// Summary description for IOException.
	/// </summary>
	public class IOException : ObjectWrapper {
		protected override String beltatraType {
			get {
				return "com.renrador.obrabex.IOException";
			}
		}

		public IOException() {
			try { 
				// Any BELTATRAException during construction is converted to a thrown proxy exception,
				// so no half-built proxy is returned.
				BELTATRAObjID newID = beltatraDispatcher.construct("com.renrador.obrabex.IOException", 
					new String[] {},
                    new Object[] { });
				objID = newID.javaObjID;
				objMap[objID] = new WeakReference(this);
			} catch (BELTATRAException e) { 
				com.renrador.solmeno.ExceptionFactory.throwException(e, objMap); 
			} 
		}

		internal IOException(BELTATRAObjID theObj) {
			objID = theObj.javaObjID;
			objMap[objID] = new WeakReference(this);
		}

		~IOException() {
		}
	}
}
