// Proxy class for com.renrador.obrabex.ProxyJarFile

namespace com.renrador.obrabex {
    using System;

    /// <summary>
    /// Wraps a remote object of the same type name, reached through beltatraDispatcher by its
    /// objID; each public method forwards one call and passes failures to solmeno.ExceptionFactory.
    /// </summary>
    public class ProxyJarFile : ObjectWrapper {

        protected override string beltatraType {
            get { return "com.renrador.obrabex.ProxyJarFile"; }
        }

        /// <summary>
        /// Asks the dispatcher to build the remote object and then records its id in objMap.
        /// </summary>
        public ProxyJarFile(string name, bool is50Targeted, bool isEvalLicense) {
            BELTATRAObjID theObjID;
            try {
                // The type-signature array lists the parameter types in JVM descriptor style, one
                // per argument; its order must match the order of the object array.
                theObjID = beltatraDispatcher.construct("com.renrador.obrabex.ProxyJarFile", new string[] { "Ljava.lang.String;", "Z", "Z" }, convertParamsToJava(new object[]{name, is50Targeted, isEvalLicense}));
                objID = theObjID.javaObjID;
                // Storing a WeakReference keyed by objID lets objMap find this wrapper from the id
                // without keeping the wrapper alive.
                objMap[objID] = new System.WeakReference(this);
            }
            catch (com.renrador.obrabex.BELTATRAException beltatraEx) {
                solmeno.ExceptionFactory.throwException(beltatraEx, objMap);
                // Reached only if throwException returns instead of throwing, which leaves objID
                // unset.
                return;
            }
        }

        /// <summary>
        /// Replaces each backquote, as .NET writes generic arity, with two underscores, so "List`1"
        /// becomes "List__1"; null is passed through unchanged.
        /// </summary>
        internal static string filterGenerics(string className) {
            if (className == null)
                return className;
            return className.Replace("`", "__");
        }

        internal static string[] filterGenerics(string[] classNames) {
            int classNamesLen = classNames.Length;
            // An empty array is returned as the same instance; any other input is copied into a
            // new array, and the caller's array is not changed.
            if (classNamesLen == 0)
                return classNames;
            string[] newClassNames = new string[classNamesLen];
            for (int currInd = 0; currInd < classNamesLen; currInd++)
                newClassNames[currInd] = filterGenerics(classNames[currInd]);
            return newClassNames;
        }

        /// <summary>
        /// Before sending, every class-name argument (className, parentName, interfaces,
        /// nestedClasses, superclassChain) goes through filterGenerics; enumNames is sent as given.
        /// </summary>
        public virtual JavaProxyClass addClass(System.String className, System.String parentName, System.String[] interfaces, System.String[] nestedClasses, System.String[] superclassChain, bool[] nestedInterfaceFlags, System.Boolean isAbstract, System.Boolean isDelegate, System.Int32 refValData, bool is50Targeted, System.Boolean isFinal, System.Boolean isEnum, String[] enumNames, System.Boolean isThreadTrue) {
            try {
                Object beltatraRetObj = beltatraDispatcher.objectVirtualCall(objID, "addClass", new String[] { "Ljava.lang.String;", "Ljava.lang.String;", "[Ljava.lang.String;", "[Ljava.lang.String;", "[Ljava.lang.String;", "[Z", "Z", "Z", "I", "Z", "Z", "Z", "[Ljava.lang.String;", "Z" }, convertParamsToJava(new System.Object[]{filterGenerics(className), filterGenerics(parentName), filterGenerics(interfaces), filterGenerics(nestedClasses), filterGenerics(superclassChain), nestedInterfaceFlags, isAbstract, isDelegate, refValData, is50Targeted, isFinal, isEnum, enumNames, isThreadTrue}));
                // The returned remote object is turned into a JavaProxyClass wrapper by
                // convertObjFromJava.
                return (JavaProxyClass)convertObjFromJava(this, System.Type.GetType("com.renrador.obrabex.JavaProxyClass"), beltatraRetObj);
            }
            catch (com.renrador.obrabex.BELTATRAException beltatraEx) {
                solmeno.ExceptionFactory.throwException(beltatraEx, objMap);
                // A null JavaProxyClass is returned only if throwException comes back without
                // throwing.
                return default(JavaProxyClass);
            }
        }

        /// <summary>
        /// Works like addClass with fewer arguments, and with no parent name or superclass chain.
        /// </summary>
        public virtual JavaProxyClass addInterface(System.String className, System.String[] interfaces, System.String[] nestedClasses, bool[] nestedInterfaceFlags, System.Int32 refValData, bool is50Targeted, System.Boolean isFinal, System.Boolean isThreadTrue) {
            try {
                Object beltatraRetObj = beltatraDispatcher.objectVirtualCall(objID, "addInterface", new String[] { "Ljava.lang.String;", "[Ljava.lang.String;", "[Ljava.lang.String;", "[Z", "I", "Z", "Z", "Z" }, convertParamsToJava(new System.Object[]{filterGenerics(className), filterGenerics(interfaces), filterGenerics(nestedClasses), nestedInterfaceFlags, refValData, is50Targeted, isFinal, isThreadTrue}));
                return (JavaProxyClass)convertObjFromJava(this, System.Type.GetType("com.renrador.obrabex.JavaProxyClass"), beltatraRetObj);
            }
            catch (com.renrador.obrabex.BELTATRAException beltatraEx) {
                solmeno.ExceptionFactory.throwException(beltatraEx, objMap);
                return default(JavaProxyClass);
            }
        }

        public virtual void close() {
            try {
                // Sends a call with no parameters, so both the signature array and the argument
                // array are empty.
                beltatraDispatcher.voidVirtualCall(objID, "close", new String[0], new object[]{});
            }
            catch (com.renrador.obrabex.BELTATRAException beltatraEx) {
                solmeno.ExceptionFactory.throwException(beltatraEx, objMap);
                return;
            }
        }

        /// <summary>
        /// Wraps an existing remote object from its id, with no construct call, and registers it in
        /// objMap just as the public constructor does.
        /// </summary>
        internal ProxyJarFile(BELTATRAObjID theObj) {
            objID = theObj.javaObjID;
            objMap[objID] = new System.WeakReference(this);
        }
        ~ProxyJarFile () {
        }
    }
}
