/*
 * Builds a class definition on the Java side through a remote object. A public constructor asks
 * the dispatcher to construct the Java object, records its ID and registers this wrapper; after
 * that, each add method sends one boolean call against that ID. Every call passes an array of Java
 * type codes whose order must match the argument array handed to convertParamsToJava. Failures
 * arrive as BELTATRAException and go to ExceptionFactory together with objMap.
 */
using System;
using com.renrador.solmeno;

namespace com.renrador.obrabex
{
    /// <summary>
    /// Wraps a Java-side JavaProxyClass object; each instance holds only the Java object ID and
    /// forwards every call through beltatraDispatcher.
    /// </summary>
    public class JavaProxyClass : ObjectWrapper
    {
        protected override String beltatraType
        {
            get { return "com.renrador.obrabex.JavaProxyClass"; }
        }

        public JavaProxyClass(String className, String parentName,
                               String[] interfaces, bool isAbstract)
        {

            try
            {
                // The type codes use the JVM descriptor letters: L...; names a class, a leading [
                // marks an array and Z is boolean. This list therefore matches the arguments
                // (String, String, String[], bool) in order.
                var theObj = beltatraDispatcher.construct(
                        "com.renrador.obrabex.JavaProxyClass", new String[] {
                            "Ljava.lang.String;", "Ljava.lang.String;",
                            "[Ljava.lang.String;", "Z" },
                        convertParamsToJava(new Object[] { className, parentName,
                            interfaces, isAbstract }));
                // objID must be set before any add method runs, because each of them targets the
                // Java object through it.
                objID = theObj.javaObjID;
                // objMap maps the ID back to this wrapper through a WeakReference, so the wrapper
                // can be found from its ID without the map keeping it alive.
                objMap[objID] = new WeakReference(this);
            }
            catch (BELTATRAException theException)
            {
                ExceptionFactory.throwException(theException, objMap);
            }
        }

        public JavaProxyClass(String className, String[] interfaces)
        {
            try
            {
                var theObj = beltatraDispatcher.construct(
                        "com.renrador.obrabex.JavaProxyClass", new String[] {
                            "Ljava.lang.String;", "[Ljava.lang.String;" },
                        convertParamsToJava(new Object[] { className, interfaces }));
                objID = theObj.javaObjID;
                objMap[objID] = new WeakReference(this);
            }
            catch (BELTATRAException theException)
            {
                ExceptionFactory.throwException(theException, objMap);
            }
        }

        public virtual bool addConstructor(String[] paramTypes, String[] paramNames)
        {
            // Shorthand for a constructor that takes no varargs and is public.
            return addConstructor(paramTypes, paramNames, false, true);
        }

        public virtual bool addConstructor(String[] paramTypes, String[] paramNames,
                       bool isVarArgs, bool isPublic)
        {
            try
            {
                // booleanVirtualCall invokes addConstructor on the Java object named by objID, and
                // its boolean result is returned unchanged.
                var theVal = beltatraDispatcher.booleanVirtualCall(objID,
                           "addConstructor", new String[] {
                            "[Ljava.lang.String;", "[Ljava.lang.String;", "Z", "Z" },
                           convertParamsToJava(new Object[] { paramTypes,  paramNames,
                           isVarArgs, isPublic}));

                return theVal;
            }
            catch (BELTATRAException theException)
            {
                ExceptionFactory.throwException(theException, objMap);
                // Reached only if throwException returns instead of throwing. The method still
                // needs a value on that path, and every add method yields false there.
                return false;
            }
        }

        public virtual bool addField(String name, String className,
                    String[] modifiers, String literalValue, int numGenericClassParams)
        {
            try
            {
                // "I" sends numGenericClassParams as a Java int. The five codes line up one to one
                // with the five arguments below.
                var theVal = beltatraDispatcher.booleanVirtualCall(objID,
                           "addField", new String[] {
                            "Ljava.lang.String;", "Ljava.lang.String;",
                            "[Ljava.lang.String;", "Ljava.lang.String;", "I" },
                           convertParamsToJava(new Object[] { name, className,
                           modifiers, literalValue, numGenericClassParams}));

                return theVal;
            }
            catch (BELTATRAException theException)
            {
                ExceptionFactory.throwException(theException, objMap);
                return false;
            }
        }

        public virtual bool addMethod(String[] modifiers, String methodName,
                    String[] paramClasses, String[] paramNames, String returnClass,
                    bool isVarArgs, bool isPublic, bool hasRefOrOutParams,
                    bool[] refOrOutParams)
        {

            try
            {
                // Nine codes for the nine arguments; "[Z" sends refOrOutParams as a Java boolean
                // array alongside the single hasRefOrOutParams flag.
                var theVal = beltatraDispatcher.booleanVirtualCall(objID,
                           "addMethod", new String[] {
                            "[Ljava.lang.String;", "Ljava.lang.String;",
                            "[Ljava.lang.String;", "[Ljava.lang.String;",
                            "Ljava.lang.String;", "Z", "Z", "Z", "[Z"},
                           convertParamsToJava(new Object[] { modifiers, methodName,
                            paramClasses,  paramNames, returnClass,
                            isVarArgs, isPublic, hasRefOrOutParams, refOrOutParams}));

                return theVal;
            }
            catch (BELTATRAException theException)
            {
                ExceptionFactory.throwException(theException, objMap);
                return false;
            }
        }

        public virtual bool addBridgeMethod(String methodName,
                    String[] paramClasses, String[] paramNames,
                    String originalReturnClass, String bridgeReturnClass,
                    bool isVarArgs, bool hasRefOrOutParams, bool[] refOrOutParams)
        {

            try
            {
                // Follows the same pattern as addMethod but sends no modifiers and no isPublic
                // flag. Both the original and the bridge return class go as strings, in that
                // order.
                var theVal = beltatraDispatcher.booleanVirtualCall(objID,
                           "addBridgeMethod", new String[] {
                            "Ljava.lang.String;", "[Ljava.lang.String;",
                            "[Ljava.lang.String;", "Ljava.lang.String;",
                            "Ljava.lang.String;", "Z", "Z", "[Z"},
                           convertParamsToJava(new Object[] { methodName,
                            paramClasses, paramNames, originalReturnClass,
                            bridgeReturnClass, isVarArgs, hasRefOrOutParams,
                            refOrOutParams}));

                return theVal;
            }
            catch (BELTATRAException theException)
            {
                ExceptionFactory.throwException(theException, objMap);
                return false;
            }
        }

        public virtual bool addProperty(String[] modifiers, String propertyName,
                    String propertyClass, bool hasGet, bool hasSet,
                    String[] indexerClasses, String[] indexerNames,
                    int numClassGenericParams, bool isVarArgs)
        {

            try
            {
                // indexerClasses and indexerNames are sent as two separate string arrays, in that
                // order, between the hasSet flag and the "I" count.
                var theVal = beltatraDispatcher.booleanVirtualCall(objID,
                           "addProperty", new String[] {
                            "[Ljava.lang.String;", "Ljava.lang.String;",
                            "Ljava.lang.String;", "Z", "Z",
                            "[Ljava.lang.String;", "[Ljava.lang.String;", "I", "Z" },
                           convertParamsToJava(new Object[] { modifiers, propertyName,
                            propertyClass, hasGet, hasSet, indexerClasses,
                            indexerNames, numClassGenericParams, isVarArgs }));

                return theVal;
            }
            catch (BELTATRAException theException)
            {
                ExceptionFactory.throwException(theException, objMap);
                return false;
            }
        }

        public virtual bool addEvent(String[] modifiers, String eventName,
                                     String eventClass, bool hasAdd, bool hasRemove, int numClassGenericParams)
        {
            try
            {
                // hasAdd and hasRemove go as the two "Z" codes, and numClassGenericParams goes as
                // the trailing "I".
                var theVal = beltatraDispatcher.booleanVirtualCall(objID,
                           "addEvent", new String[] {
                            "[Ljava.lang.String;", "Ljava.lang.String;",
                            "Ljava.lang.String;", "Z", "Z", "I" },
                          convertParamsToJava(new Object[] { modifiers, eventName,
                            eventClass, hasAdd, hasRemove, numClassGenericParams}));

                return theVal;
            }
            catch (BELTATRAException theException)
            {
                ExceptionFactory.throwException(theException, objMap);
                return false;
            }
        }

        /// <summary>
        /// Adopts an object that already exists on the Java side. No remote construct call is made;
        /// the given ID is stored and registered in objMap the same way the public constructors do
        /// it.
        /// </summary>
        internal JavaProxyClass(BELTATRAObjID theObj)
        {
            objID = theObj.javaObjID;
            objMap[objID] = new WeakReference(this);
        }

        ~JavaProxyClass()
        {
        }
    }
}
