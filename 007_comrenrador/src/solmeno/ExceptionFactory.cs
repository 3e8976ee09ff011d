namespace com.renrador.solmeno {
	

	using System;
	using System.Collections;
	using System.Reflection;
	using com.renrador.obrabex;

	/// <summary>
	/// Summary description for ExceptionFactory.
	/// </summary>
	public class ExceptionFactory {
		private static Type javaObjectType;

		public ExceptionFactory() {
		}

		/// <summary>
		/// Falls back to ObjectWrapper when the configured base object type cannot be resolved, so
		/// substitute proxies always have a base type.
		/// </summary>
		static ExceptionFactory() {
			javaObjectType = ObjectHelper.getType(ObjectHelper.BaseObjectName);
			if(javaObjectType == null) {
				javaObjectType = typeof(global::com.renrador.obrabex.ObjectWrapper);
			}
		}

		public static void throwException(com.renrador.obrabex.BELTATRAException e, Hashtable objMap) {
			// An entry here means a .NET proxy for this Java object already exists; rethrowing it
			// keeps object identity between the two sides.
			if (objMap[e.objID] == null) {
				// If the object doesn't exist in objMap, we didn't see it in arguments

				// from the java side.  This happens if we get a raw exception that
				// doesn't wrap anything, or an exception refers to an object, but
				// doesn't encode the object itself.

				Type createType = ObjectHelper.getType(e.innerClassName);

				if (createType == null) {
					// A substitute proxy must have another name.
					String subName;

					// In J#-compatible mode, java.* and javax.* names are prefixed with "beltatra" to
					// find the substitute proxy, matching the prefixed names the proxies use in
					// that mode.
					if (ObjectHelper.IsJSharpCompatible &&
						(e.innerClassName.StartsWith("java.") ||
						e.innerClassName.StartsWith("javax."))) {
						subName = "beltatra" + e.innerClassName;
					}
					else {
						subName = e.innerClassName;
					}

					createType = ObjectHelper.getSubstituteProxy(subName, javaObjectType);
				}

				Type t = createType;

				// Every proxy type is expected to have a non-public instance constructor taking a
				// BELTATRAObjID; without one, GetConstructor returns null and Invoke fails.
				object newObj = t.GetConstructor(System.Reflection.BindingFlags.NonPublic |
					System.Reflection.BindingFlags.Instance, null, new Type[] { typeof(BELTATRAObjID) }, null).Invoke(
					new object[] { new BELTATRAObjID(e.objID, e.innerClassName) });

				((com.renrador.obrabex.ObjectExceptionWrapper) newObj).javaExceptionClass = e.innerClassName;
				((com.renrador.obrabex.ObjectExceptionWrapper) newObj).javaExceptionMessage = e.Message;
				((com.renrador.obrabex.ObjectExceptionWrapper) newObj).javaStackTrace = e.innerStackTrace;
				((com.renrador.obrabex.ObjectExceptionWrapper) newObj).exceptionInfoSet = true;
				// The created type must derive from ObjectExceptionWrapper or the cast throws
				// InvalidCastException before anything is thrown to the caller.
				throw (com.renrador.obrabex.ObjectExceptionWrapper) newObj;
			}
			else {
				// If the weak reference's target has been collected, Target is null and throwing
				// it raises NullReferenceException instead.
				throw (ApplicationException) (((WeakReference) objMap[e.objID]).Target);
			}
		}
	}
}
