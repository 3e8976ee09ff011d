/*
 * Wraps a Java java.lang.VerifyError as a .NET object whose Java counterpart is found by objID.
 * The public constructor builds a new Java instance through beltatraDispatcher, and the internal
 * constructor adopts an existing ID. Each registers itself in objMap through a WeakReference.
 */
using System;
using System.Security;



namespace com.renrador.obrabex
{
    public class VerifyError : ObjectWrapper
    {
        /// <summary>
        /// The returned name gains the "jnb" prefix only when IsJSharpCompatible is set.
        /// </summary>
        protected override String beltatraType
        {
            get
            {
                if (IsJSharpCompatible)
                    return "jnbjava.lang.VerifyError";
                else
                    return "java.lang.VerifyError";
            }
        }

        public VerifyError()
            : base()
        {

            // Builds a Java object only when beltatraType is this class's own name, so an overriding
            // subclass is not constructed twice.
            if (
                (IsJSharpCompatible && beltatraType == "jnbjava.lang.VerifyError") ||
                (!IsJSharpCompatible && (beltatraType == "java.lang.VerifyError"))
                )
            {
                try
                {
                    // No parameter types and no arguments are sent, and the name is the unprefixed
                    // Java class name whichever mode is active.
                    BELTATRAObjID theObj = beltatraDispatcher.construct(
                        "java.lang.VerifyError",
                        new String[0],
                        new object[0]);
                    objID = theObj.javaObjID;
                    objMap[objID] = new WeakReference(this);

                }
                catch (BELTATRAException jex)
                {
                    com.renrador.solmeno.ExceptionFactory.throwException(jex, objMap);
                }
            }
        }

        /// <summary>
        /// Adopts an object already created on the Java side; no dispatcher call is made.
        /// </summary>
        internal VerifyError(BELTATRAObjID theObj)
            : base()
        {
            objID = theObj.javaObjID;
            objMap[objID] = new WeakReference(this);
        }

        ~VerifyError()
        {
            
        }

    }
}
