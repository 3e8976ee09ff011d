using System;
using com.renrador.solmeno;

namespace com.renrador.obrabex
{
    /// <summary>
    /// Proxy for the Java NoClassDefFoundError. The type name carries the beltatra prefix in
    /// J#-compatible mode.
    /// </summary>
    public class NoClassDefFoundError : ObjectWrapper
    {
        protected override String beltatraType
        {
            get
            {
                if (IsJSharpCompatible)
                {
                    return "jnbjava.lang.NoClassDefFoundError";
                }
                else
                {
                    return "java.lang.NoClassDefFoundError";
                }
            }
        }

        public NoClassDefFoundError()
        {
            // Construction only happens when beltatraType is not overridden by a subclass, so a
            // subclass does its own construction.
            if ((IsJSharpCompatible && beltatraType == "jnbjava.lang.NoClassDefFoundError") ||
                        (!IsJSharpCompatible && beltatraType == "java.lang.NoClassDefFoundError"))
            {
                try
                {
                    BELTATRAObjID resultObjID = beltatraDispatcher.construct("java.lang.NoClassDefFoundError",
                        new String[] { }, new object[] { });

                    objID = resultObjID.javaObjID;
                    // Registered through a weak reference, so the map does not keep the proxy
                    // alive.
                    objMap[objID] = new WeakReference(this);
                }
                catch (BELTATRAException j)
                {
                    ExceptionFactory.throwException(j, objMap);
                }
            }
        }

        /// <summary>
        /// Wraps an existing Java object without constructing a new one.
        /// </summary>
        internal NoClassDefFoundError(BELTATRAObjID theObj)
        {
            objID = theObj.javaObjID;
            objMap[objID] = new WeakReference(this);
        }

        ~NoClassDefFoundError() { }
    }
}
