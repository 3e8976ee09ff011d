/*
 * Wraps a Java java.lang.UnsupportedClassVersionError as a .NET object. The public constructor
 * asks beltatraDispatcher to build the Java object and keeps its ID, while the internal
 * constructor wraps an ID that already exists. Both register the wrapper in objMap under that ID
 * through a WeakReference, so the map entry does not keep the wrapper alive.
 */
using System;
using System.Security;



namespace com.renrador.obrabex
{
    public class UnsupportedClassVersionError : ObjectWrapper
    {
        /// <summary>
        /// With IsJSharpCompatible the reported name carries the "jnb" prefix; the constructor's
        /// guard compares against whichever form applies.
        /// </summary>
        protected override String beltatraType
        {
            get
            {
                if (IsJSharpCompatible)
                    return "jnbjava.lang.UnsupportedClassVersionError";
                else
                    return "java.lang.UnsupportedClassVersionError";
            }
        }

        public UnsupportedClassVersionError()
            : base()
        {

            // Builds a Java object only when beltatraType is this class's own name, so a subclass that
            // overrides beltatraType is not also constructed here.
            if (
                (IsJSharpCompatible && beltatraType == "jnbjava.lang.UnsupportedClassVersionError") ||
                (!IsJSharpCompatible && (beltatraType == "java.lang.UnsupportedClassVersionError"))
                )
            {
                try
                {
                    // The Java class name is passed without the prefix in both modes; the empty
                    // arrays select a constructor with no parameters.
                    BELTATRAObjID theObj = beltatraDispatcher.construct(
                        "java.lang.UnsupportedClassVersionError",
                        new String[0],
                        new object[0]);
                    objID = theObj.javaObjID;
                    objMap[objID] = new WeakReference(this);

                }
                catch (BELTATRAException jex)
                {
                    // A BELTATRAException from the Java side is passed to
                    // ExceptionFactory.throwException together with objMap.
                    com.renrador.solmeno.ExceptionFactory.throwException(jex, objMap);
                }
            }
        }

        internal UnsupportedClassVersionError(BELTATRAObjID theObj)
            : base()
        {
            objID = theObj.javaObjID;
            objMap[objID] = new WeakReference(this);
        }

        ~UnsupportedClassVersionError()
        {
            
        }

    }
}
