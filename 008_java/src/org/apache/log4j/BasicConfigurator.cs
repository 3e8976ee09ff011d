/*
 * Exposes the Java class org.apache.log4j.BasicConfigurator to .NET code by forwarding each static
 * field read and static method call to a dispatcher, identified by Java class name, member name
 * and Java type signature. Every member follows the same sequence: push the executing assembly
 * onto ProxyAssemblyStack, make the call, convert any result with ObjectWrapper, and pop the
 * assembly in a finally block. A BELTATRAException raised during the call is handed to
 * ExceptionFactory.throwException together with the shared ObjectWrapper.objMap. An instance is
 * tied to a Java object through objID, and both constructors register the instance in objMap under
 * that id.
 */
using System;
namespace org.apache.log4j{
    /// <summary>
    /// The objID, beltatraDispatcher and beltatraType members used below are not declared here, so
    /// they come from the java.lang.Object base; beltatraType is overridden at the end of the
    /// class.
    /// </summary>
    public class BasicConfigurator : java.lang.Object {
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        internal BasicConfigurator(com.renrador.obrabex.BELTATRAObjID param) {
            this.objID = param.javaObjID;
            // The map holds a WeakReference, so being registered does not keep this proxy alive;
            // an entry for the same id is overwritten rather than added twice.
            com.renrador.obrabex.ObjectWrapper.objMap[this.objID] = new System.WeakReference(this);
        }
        
        /// <summary>
        /// Holds the value most recently read by the DISABLE_OVERRIDE_KEY getter; every get reads
        /// the Java field again and replaces it.
        /// </summary>
        private static object m_DISABLE_OVERRIDE_KEY;
        public static string DISABLE_OVERRIDE_KEY {
            get {
                try {
                    // The push must come before the dispatcher call and is matched by the pop in
                    // finally, so the stack stays balanced whether the call returns or throws.
                    com.renrador.obrabex.ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                    object retVal = null;
                    // The third argument is the Java type descriptor of the field, here
                    // java.lang.String, which the dispatcher needs to read the field by name.
                    retVal = com.renrador.obrabex.ObjectWrapper.statBeltatraDispatcher.getObjectStaticField("org.apache.log4j.BasicConfigurator",
                                                                                                       "DISABLE_OVERRIDE_KEY", "Ljava.lang.String;");
                    // The raw value returned by the dispatcher is converted to a .NET string; no
                    // owning object is involved because the field is static, hence the null first
                    // argument.
                    m_DISABLE_OVERRIDE_KEY = (string)com.renrador.obrabex.ObjectWrapper.convertObjFromJava(null, typeof(string), retVal);
                    return (string)m_DISABLE_OVERRIDE_KEY;
                } catch (com.renrador.obrabex.BELTATRAException __jnbexception__){
                    com.renrador.solmeno.ExceptionFactory.throwException(__jnbexception__, com.renrador.obrabex.ObjectWrapper.objMap);
                    // Reached only if throwException returns instead of throwing, in which case
                    // the getter yields null.
                    return default(string);
                } finally {
                    // Runs after both the normal return and the exception path, undoing the push
                    // made at the start of the try.
                    com.renrador.obrabex.ProxyAssemblyStack.popAssembly();
                }
            }
        }
        
        /// <summary>
        /// Same role as m_DISABLE_OVERRIDE_KEY, for the DISABLE_KEY field.
        /// </summary>
        private static object m_DISABLE_KEY;
        public static string DISABLE_KEY {
            get {
                try {
                    com.renrador.obrabex.ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                    object retVal = null;
                    retVal = com.renrador.obrabex.ObjectWrapper.statBeltatraDispatcher.getObjectStaticField("org.apache.log4j.BasicConfigurator",
                                                                                                       "DISABLE_KEY", "Ljava.lang.String;");
                    m_DISABLE_KEY = (string)com.renrador.obrabex.ObjectWrapper.convertObjFromJava(null, typeof(string), retVal);
                    return (string)m_DISABLE_KEY;
                } catch (com.renrador.obrabex.BELTATRAException __jnbexception__){
                    com.renrador.solmeno.ExceptionFactory.throwException(__jnbexception__, com.renrador.obrabex.ObjectWrapper.objMap);
                    return default(string);
                } finally {
                    com.renrador.obrabex.ProxyAssemblyStack.popAssembly();
                }
            }
        }
        
        /// <summary>
        /// Same role as m_DISABLE_OVERRIDE_KEY, for the INHERITED field.
        /// </summary>
        private static object m_INHERITED;
        public static string INHERITED {
            get {
                try {
                    com.renrador.obrabex.ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                    object retVal = null;
                    retVal = com.renrador.obrabex.ObjectWrapper.statBeltatraDispatcher.getObjectStaticField("org.apache.log4j.BasicConfigurator",
                                                                                                       "INHERITED", "Ljava.lang.String;");
                    m_INHERITED = (string)com.renrador.obrabex.ObjectWrapper.convertObjFromJava(null, typeof(string), retVal);
                    return (string)m_INHERITED;
                } catch (com.renrador.obrabex.BELTATRAException __jnbexception__){
                    com.renrador.solmeno.ExceptionFactory.throwException(__jnbexception__, com.renrador.obrabex.ObjectWrapper.objMap);
                    return default(string);
                } finally {
                    com.renrador.obrabex.ProxyAssemblyStack.popAssembly();
                }
            }
        }
        
        /// <summary>
        /// Nothing is cached: each access calls java.lang.Class.forName with this class's Java name
        /// and converts the returned Java Class object.
        /// </summary>
        public static java.lang.Class JavaClass {
            get {
                try {
                    com.renrador.obrabex.ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                    object retVal = com.renrador.obrabex.ObjectWrapper.statBeltatraDispatcher.
                        objectStaticCall("java.lang.Class", "forName", new string[]{"Ljava.lang.String;"}, new object[]{"org.apache.log4j.BasicConfigurator"});
                    return (java.lang.Class)com.renrador.obrabex.ObjectWrapper.convertObjFromJava(null, typeof(java.lang.Class), retVal);
                } catch (com.renrador.obrabex.BELTATRAException __jnbexception__){
                    com.renrador.solmeno.ExceptionFactory.throwException(__jnbexception__, com.renrador.obrabex.ObjectWrapper.objMap);
                    // If throwException returns instead of throwing, the property yields null.
                    return default(java.lang.Class);
                } finally {
                    com.renrador.obrabex.ProxyAssemblyStack.popAssembly();
                }
            }
        }
        
        public static void resetConfiguration() {
            try {
                com.renrador.obrabex.ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                // An empty signature array and an empty converted argument array select the Java
                // overload with no parameters.
                com.renrador.obrabex.ObjectWrapper.statBeltatraDispatcher.voidStaticCall("org.apache.log4j.BasicConfigurator", "resetConfiguration",
                                                                                    new string[]{}, (object[])com.renrador.obrabex.ObjectWrapper.convertParamsToJava(new object[]{}));
            } catch (com.renrador.obrabex.BELTATRAException __jnbexception__){
                com.renrador.solmeno.ExceptionFactory.throwException(__jnbexception__, com.renrador.obrabex.ObjectWrapper.objMap);
            } finally {
                com.renrador.obrabex.ProxyAssemblyStack.popAssembly();
            }
        }
        
        /// <summary>
        /// Like the other parameterless statics, this forwards to the Java static method of the
        /// same name and returns nothing; errors surface only through ExceptionFactory.
        /// </summary>
        public static void disableAll() {
            try {
                com.renrador.obrabex.ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                com.renrador.obrabex.ObjectWrapper.statBeltatraDispatcher.voidStaticCall("org.apache.log4j.BasicConfigurator", "disableAll",
                                                                                    new string[]{}, (object[])com.renrador.obrabex.ObjectWrapper.convertParamsToJava(new object[]{}));
            } catch (com.renrador.obrabex.BELTATRAException __jnbexception__){
                com.renrador.solmeno.ExceptionFactory.throwException(__jnbexception__, com.renrador.obrabex.ObjectWrapper.objMap);
            } finally {
                com.renrador.obrabex.ProxyAssemblyStack.popAssembly();
            }
        }
        
        public static void disableDebug() {
            try {
                com.renrador.obrabex.ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                com.renrador.obrabex.ObjectWrapper.statBeltatraDispatcher.voidStaticCall("org.apache.log4j.BasicConfigurator", "disableDebug",
                                                                                    new string[]{}, (object[])com.renrador.obrabex.ObjectWrapper.convertParamsToJava(new object[]{}));
            } catch (com.renrador.obrabex.BELTATRAException __jnbexception__){
                com.renrador.solmeno.ExceptionFactory.throwException(__jnbexception__, com.renrador.obrabex.ObjectWrapper.objMap);
            } finally {
                com.renrador.obrabex.ProxyAssemblyStack.popAssembly();
            }
        }
        
        public static void disableInfo() {
            try {
                com.renrador.obrabex.ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                com.renrador.obrabex.ObjectWrapper.statBeltatraDispatcher.voidStaticCall("org.apache.log4j.BasicConfigurator", "disableInfo",
                                                                                    new string[]{}, (object[])com.renrador.obrabex.ObjectWrapper.convertParamsToJava(new object[]{}));
            } catch (com.renrador.obrabex.BELTATRAException __jnbexception__){
                com.renrador.solmeno.ExceptionFactory.throwException(__jnbexception__, com.renrador.obrabex.ObjectWrapper.objMap);
            } finally {
                com.renrador.obrabex.ProxyAssemblyStack.popAssembly();
            }
        }
        
        public static void enableAll() {
            try {
                com.renrador.obrabex.ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                com.renrador.obrabex.ObjectWrapper.statBeltatraDispatcher.voidStaticCall("org.apache.log4j.BasicConfigurator", "enableAll",
                                                                                    new string[]{}, (object[])com.renrador.obrabex.ObjectWrapper.convertParamsToJava(new object[]{}));
            } catch (com.renrador.obrabex.BELTATRAException __jnbexception__){
                com.renrador.solmeno.ExceptionFactory.throwException(__jnbexception__, com.renrador.obrabex.ObjectWrapper.objMap);
            } finally {
                com.renrador.obrabex.ProxyAssemblyStack.popAssembly();
            }
        }
        
        /// <summary>
        /// Forwards to the Java configure overload that takes no arguments.
        /// </summary>
        public static void configure() {
            try {
                com.renrador.obrabex.ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                com.renrador.obrabex.ObjectWrapper.statBeltatraDispatcher.voidStaticCall("org.apache.log4j.BasicConfigurator", "configure",
                                                                                    new string[]{}, (object[])com.renrador.obrabex.ObjectWrapper.convertParamsToJava(new object[]{}));
            } catch (com.renrador.obrabex.BELTATRAException __jnbexception__){
                com.renrador.solmeno.ExceptionFactory.throwException(__jnbexception__, com.renrador.obrabex.ObjectWrapper.objMap);
            } finally {
                com.renrador.obrabex.ProxyAssemblyStack.popAssembly();
            }
        }
        
        public static void disable(string arg0) {
            try {
                com.renrador.obrabex.ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                // The single String descriptor selects the one-argument Java overload, and arg0 is
                // converted to its Java form by convertParamsToJava before the call.
                com.renrador.obrabex.ObjectWrapper.statBeltatraDispatcher.voidStaticCall("org.apache.log4j.BasicConfigurator", "disable",
                                                                                    new string[]{"Ljava.lang.String;"}, (object[])com.renrador.obrabex.ObjectWrapper.convertParamsToJava(new object[]{arg0}));
            } catch (com.renrador.obrabex.BELTATRAException __jnbexception__){
                com.renrador.solmeno.ExceptionFactory.throwException(__jnbexception__, com.renrador.obrabex.ObjectWrapper.objMap);
            } finally {
                com.renrador.obrabex.ProxyAssemblyStack.popAssembly();
            }
        }
        
        /// <summary>
        /// Protected, so it is reached through new on a subclass or through this class's own code;
        /// the internal constructor above is used to wrap existing Java objects instead.
        /// </summary>
        protected BasicConfigurator(){
            // The Java object is created only when the runtime type reports exactly this Java
            // class name. A subclass that overrides beltatraType skips this block, so creating and
            // registering its own Java object is left to that subclass.
            if (beltatraType == "org.apache.log4j.BasicConfigurator"){
                try {
                    com.renrador.obrabex.ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                    // The Java class actually constructed is whatever
                    // Overrides.getOverrideClassName returns for this instance, with the
                    // BasicConfigurator name passed as the default.
                    com.renrador.obrabex.BELTATRAObjID retObj = beltatraDispatcher.construct(com.renrador.obrabex.Overrides.getOverrideClassName(this, "org.apache.log4j.BasicConfigurator"), 
                                                                                   new string[]{}, (object[])com.renrador.obrabex.ObjectWrapper.convertParamsToJava(new object[]{}));
                    // construct returns an id object, and only its javaObjID is kept; later calls
                    // on this instance refer to the Java object through it.
                    objID = retObj.javaObjID;
                    // Registration happens only after a successful construct; if construct throws,
                    // objID is not set here and nothing is added to the map.
                    com.renrador.obrabex.ObjectWrapper.objMap[objID] = new System.WeakReference(this);
                } catch (com.renrador.obrabex.BELTATRAException __jnbexception__){
                    com.renrador.solmeno.ExceptionFactory.throwException(__jnbexception__, com.renrador.obrabex.ObjectWrapper.objMap);
                } finally {
                    com.renrador.obrabex.ProxyAssemblyStack.popAssembly();
                }
            }
        }
        /// <summary>
        /// Returns the exact string the protected constructor compares against, which is what makes
        /// that constructor create a Java object for this class.
        /// </summary>
        protected override string beltatraType {
            get {
                return "org.apache.log4j.BasicConfigurator";
            }
        }
    }
}
