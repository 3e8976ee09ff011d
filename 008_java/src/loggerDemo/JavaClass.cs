/*
 * Proxies a Java class named loggerDemo.JavaClass. It inherits the forwarding machinery of
 * java.lang.Object and adds doIt, a no-argument void call on the Java object. During construction,
 * java.lang.Object's constructor runs first, sees the overridden beltatraType and skips creation,
 * and then this class's constructor creates and registers the Java object.
 */
namespace loggerDemo
{
    using System;
    using obrabex = com.renrador.obrabex;
    using solmeno = com.renrador.solmeno;
    public class JavaClass : java.lang.Object
    {
        /// <summary>
        /// This constructor implicitly runs the parameterless base constructor first. That
        /// constructor finds beltatraType equal to "loggerDemo.JavaClass" rather than
        /// "java.lang.Object" and creates nothing, so only the given id is wrapped.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        internal JavaClass(com.renrador.obrabex.BELTATRAObjID objIDStruct)
        {
            objID = objIDStruct.javaObjID;
            com.renrador.obrabex.ObjectWrapper.objMap[(System.Object)objID] = new WeakReference(this);
        }
        /// <summary>
        /// C# forbids a member named like its enclosing type, so this static Class accessor is
        /// called JavaClassObject rather than JavaClass as in java.lang.Object.
        /// </summary>
        public static java.lang.Class JavaClassObject
        {
            get
            {
                java.lang.Class returnObj;
                try
                {
                    obrabex.ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                    // The Java class name passed here must match the string returned by beltatraType.
                    System.Object returnVal = statBeltatraDispatcher.objectStaticCall("java.lang.Class", "forName", new string[] {"Ljava.lang.String;"}, new System.Object[] {"loggerDemo.JavaClass"});
                    returnObj = (java.lang.Class)(convertObjFromJava(null, System.Type.GetType("java.lang.Class"), returnVal));
                }
                catch(com.renrador.obrabex.BELTATRAException e)
                {
                    solmeno.ExceptionFactory.throwException(e, objMap);
                    return null;
                }
                finally
                {
                    obrabex.ProxyAssemblyStack.popAssembly();
                }
                return returnObj;
            }
        }
        /// <summary>
        /// Forwards doIt to the Java object with empty descriptor and argument arrays, following
        /// the same push, check, dispatch and pop sequence.
        /// </summary>
        public virtual void doIt()
        {
            try
            {
                obrabex.ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                checkDisposed();
                beltatraDispatcher.voidVirtualCall(objID, "doIt", new string[0] {}, (System.Array)convertParamsToJava(new System.Object[0] {}));
                
            }
            catch(com.renrador.obrabex.BELTATRAException e)
            {
                solmeno.ExceptionFactory.throwException(e, objMap);
                return;
            }
            finally
            {
                obrabex.ProxyAssemblyStack.popAssembly();
            }
        }
    public JavaClass()
        {
            // The base constructor has already run, but it skipped construction because beltatraType is
            // overridden, so the Java object is created exactly once, here.
            if(beltatraType == "loggerDemo.JavaClass") 
            {
                try
                {
                    obrabex.ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                    // getOverrideClassName may return a class name other than
                    // "loggerDemo.JavaClass", and the Java object built is of that returned class.
                    obrabex.BELTATRAObjID objIDStruct = beltatraDispatcher.construct(com.renrador.obrabex.Overrides.getOverrideClassName(this, "loggerDemo.JavaClass"), new string[0] {}, (System.Array)convertParamsToJava(new System.Object[0] {}));
                    objID = objIDStruct.javaObjID;
                    com.renrador.obrabex.ObjectWrapper.objMap[(System.Object)objID] = new WeakReference(this);
                }
                catch(com.renrador.obrabex.BELTATRAException e)
                {
                    // If throwException returns, objID stays unassigned here.
                    solmeno.ExceptionFactory.throwException(e, objMap);
                }
                finally
                {
                    obrabex.ProxyAssemblyStack.popAssembly();
                }
            }
        } //end of JavaClass constructor

        /// <summary>
        /// A further subclass must override this as well. Otherwise this constructor's check would
        /// still match and create a second Java object.
        /// </summary>
        override protected string beltatraType
        {
            get
            {
                return "loggerDemo.JavaClass";
            }
        } //beltatraType property
    }//end of JavaClass class
}//end of loggerDemo namespace
