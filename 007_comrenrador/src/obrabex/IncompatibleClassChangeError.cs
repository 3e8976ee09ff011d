namespace com.renrador.obrabex {
	

	
	using System;

	/// <summary>
	/// Summary description for IncompatibleClassChangeError wrapper.
	/// </summary>
	public class IncompatibleClassChangeError : ObjectWrapper {
		protected override String beltatraType {
			get {
                // Error doesn't extend java.lang.Exception
				return ObjectWrapper.IsJSharpCompatible ?
					"jnbjava.lang.IncompatibleClassChangeError" : "java.lang.IncompatibleClassChangeError";
			}
		}

		/// <summary>
		/// The condition always matches the beltatraType getter, so construction always runs; it stays
		/// correct only while the two agree.
		/// </summary>
		public IncompatibleClassChangeError() {

            // Needs to be exposed as exception
            if ((ObjectWrapper.IsJSharpCompatible && 
				beltatraType.Equals("jnbjava.lang.IncompatibleClassChangeError")) ||
                (!ObjectWrapper.IsJSharpCompatible &&
                beltatraType.Equals("java.lang.IncompatibleClassChangeError"))) {
				try {
					// The Java class name is passed without the "beltatra" prefix even in J#-compatible
					// mode, where only beltatraType carries the prefix.
					BELTATRAObjID newID = beltatraDispatcher.construct("java.lang.IncompatibleClassChangeError", 
						new String[] {},
                        new Object[] { });

					objID = newID.javaObjID;
					objMap[objID] = new WeakReference(this);
				} catch (BELTATRAException e) { 
                    com.renrador.solmeno.ExceptionFactory.throwException(e, objMap); 
                } 
			}
		}

		internal IncompatibleClassChangeError(BELTATRAObjID theObj) {
			objID = theObj.javaObjID;
			objMap[objID] = new WeakReference(this);
		}

		~IncompatibleClassChangeError() {
		}
	}
}
