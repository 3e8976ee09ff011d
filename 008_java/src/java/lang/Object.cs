/*
 * Exposes a Java object to .NET code as a proxy: each instance holds an objID naming a Java-side
 * object, and its instance methods forward to that object through beltatraDispatcher, passing a
 * method name, one type descriptor per parameter and arguments converted by convertParamsToJava.
 * Every call follows one sequence: push the executing assembly onto ProxyAssemblyStack, run
 * checkDisposed, dispatch, turn any result back into a .NET value with convertObjFromJava, and pop
 * the assembly in a finally block. Wrappers are registered in the shared static objMap under their
 * objID, held through a WeakReference. A BELTATRAException from the Java side is handed to
 * ExceptionFactory.throwException together with objMap.
 */
namespace java.lang
{
    using System;
    using obrabex = com.renrador.obrabex;
    using solmeno = com.renrador.solmeno;
    /// <summary>
    /// objID, checkDisposed, the dispatchers and the conversion helpers used below are not declared
    /// here, so they come from ObjectWrapper or its base types.
    /// </summary>
    public class Object : com.renrador.obrabex.ObjectWrapper
    {
        /// <summary>
        /// Wraps a Java object that already exists instead of creating one. It copies the id from
        /// the struct and registers this wrapper, and no construct call reaches the Java side.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        internal Object(com.renrador.obrabex.BELTATRAObjID objIDStruct)
        {
            objID = objIDStruct.javaObjID;
            // The WeakReference stops the map entry alone from keeping the wrapper from being
            // collected.
            com.renrador.obrabex.ObjectWrapper.objMap[(System.Object)objID] = new WeakReference(this);
        }
        /// <summary>
        /// Static, so no proxy instance is involved: it calls Class.forName on the Java side
        /// through the static dispatcher and passes null as the owner to convertObjFromJava.
        /// </summary>
        public static java.lang.Class JavaClass
        {
            get
            {
                java.lang.Class returnObj;
                try
                {
                    // popAssembly in the finally block runs whether the dispatch returns or
                    // throws.
                    obrabex.ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                    // The descriptor array lists one Java type per argument. Here a single String
                    // carries the class name to look up.
                    System.Object returnVal = statBeltatraDispatcher.objectStaticCall("java.lang.Class", "forName", new string[] {"Ljava.lang.String;"}, new System.Object[] {"java.lang.Object"});
                    returnObj = (java.lang.Class)(convertObjFromJava(null, System.Type.GetType("java.lang.Class"), returnVal));
                }
                catch(com.renrador.obrabex.BELTATRAException e)
                {
                    solmeno.ExceptionFactory.throwException(e, objMap);
                    // Reached only if throwException returns instead of throwing, in which case
                    // the property yields null.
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
        /// A method named finalize is an ordinary protected virtual method in C#, not a .NET
        /// finalizer, so it runs only when code calls it explicitly.
        /// </summary>
        protected virtual void finalize()
        {
            try
            {
                obrabex.ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                // If checkDisposed throws, the finally block still pops the assembly pushed just
                // before it.
                checkDisposed();
                // With no parameters, both the descriptor array and the argument array are empty,
                // and the arguments still pass through convertParamsToJava.
                beltatraDispatcher.voidVirtualCall(objID, "finalize", new string[0] {}, (System.Array)convertParamsToJava(new System.Object[0] {}));
                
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
        /// <summary>
        /// No .NET lock is taken here, so any monitor rules that apply are those of the Java object
        /// receiving the call.
        /// </summary>
        public virtual void wait()
        {
            try
            {
                obrabex.ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                checkDisposed();
                beltatraDispatcher.voidVirtualCall(objID, "wait", new string[0] {}, (System.Array)convertParamsToJava(new System.Object[0] {}));
                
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
        public virtual void wait(long arg0, int arg1)
        {
            try
            {
                obrabex.ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                checkDisposed();
                beltatraDispatcher.voidVirtualCall(objID, "wait", new string[2] {"J", "I"}, (System.Array)convertParamsToJava(new System.Object[2] {arg0, arg1}));
                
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
        public virtual void wait(long arg0)
        {
            try
            {
                obrabex.ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                checkDisposed();
                // The single J descriptor, together with the name, separates this overload from
                // wait() and wait(long, int) on the Java side.
                beltatraDispatcher.voidVirtualCall(objID, "wait", new string[1] {"J"}, (System.Array)convertParamsToJava(new System.Object[1] {arg0}));
                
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
        /// <summary>
        /// The comparison happens on the Java side: arg0 is converted and sent as a
        /// java.lang.Object, and booleanVirtualCall returns a bool that needs no further
        /// conversion. This is separate from System.Object.Equals.
        /// </summary>
        public virtual bool equals (java.lang.Object arg0)
        {
            try
            {
                bool inValue;
                obrabex.ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                checkDisposed();
                inValue = beltatraDispatcher.booleanVirtualCall(objID, "equals", new string[1] {"Ljava.lang.Object;"}, (System.Array)convertParamsToJava(new System.Object[1] {arg0}));
                return inValue;
            }
            catch(com.renrador.obrabex.BELTATRAException e)
            {
                solmeno.ExceptionFactory.throwException(e, objMap);
                // The false fallback is reached only if throwException returns.
                return false;
            }
            finally
            {
                obrabex.ProxyAssemblyStack.popAssembly();
            }
        }
        /// <summary>
        /// Lower-case toString is a separate method from System.Object.ToString. The Java result
        /// comes back from objectVirtualCall and is converted into a System.String.
        /// </summary>
        public virtual System.String toString ()
        {
            System.String returnObj; 
            try
            {
                obrabex.ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                checkDisposed();
                System.Object returnVal = beltatraDispatcher.objectVirtualCall(objID, "toString", new string[0] {}, (System.Array)convertParamsToJava(new System.Object[0] {}));
                // The assembly-qualified name selects the .NET type that convertObjFromJava must
                // produce, and this is passed as the owning wrapper.
                returnObj = (System.String)(convertObjFromJava(this, System.Type.GetType("System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"), returnVal));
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
        /// <summary>
        /// Returns the Java object's hash code, which is unrelated to GetHashCode. The fallback of
        /// 0 is reached only if throwException returns.
        /// </summary>
        public virtual int hashCode ()
        {
            try
            {
                int inValue;
                obrabex.ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                checkDisposed();
                inValue = beltatraDispatcher.intVirtualCall(objID, "hashCode", new string[0] {}, (System.Array)convertParamsToJava(new System.Object[0] {}));
                return inValue;
            }
            catch(com.renrador.obrabex.BELTATRAException e)
            {
                solmeno.ExceptionFactory.throwException(e, objMap);
                return 0;
            }
            finally
            {
                obrabex.ProxyAssemblyStack.popAssembly();
            }
        }
        public virtual java.lang.Class getClass ()
        {
            java.lang.Class returnObj; 
            try
            {
                obrabex.ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                checkDisposed();
                System.Object returnVal = beltatraDispatcher.objectVirtualCall(objID, "getClass", new string[0] {}, (System.Array)convertParamsToJava(new System.Object[0] {}));
                // The target type is given by an assembly-qualified name that names the logging
                // assembly, and the result is cast to java.lang.Class.
                returnObj = (java.lang.Class)(convertObjFromJava(this, System.Type.GetType("java.lang.Class, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnVal));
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
        /// <summary>
        /// Protected, matching Java's clone. The copy made on the Java side comes back as a
        /// java.lang.Object wrapper built by convertObjFromJava.
        /// </summary>
        protected virtual java.lang.Object clone ()
        {
            java.lang.Object returnObj; 
            try
            {
                obrabex.ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                checkDisposed();
                System.Object returnVal = beltatraDispatcher.objectVirtualCall(objID, "clone", new string[0] {}, (System.Array)convertParamsToJava(new System.Object[0] {}));
                returnObj = (java.lang.Object)(convertObjFromJava(this, System.Type.GetType("java.lang.Object, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnVal));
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
        /// <summary>
        /// Forwards notify to the Java object with no arguments.
        /// </summary>
        public virtual void notify()
        {
            try
            {
                obrabex.ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                checkDisposed();
                beltatraDispatcher.voidVirtualCall(objID, "notify", new string[0] {}, (System.Array)convertParamsToJava(new System.Object[0] {}));
                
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
        /// <summary>
        /// Forwards notifyAll to the Java object with no arguments.
        /// </summary>
        public virtual void notifyAll()
        {
            try
            {
                obrabex.ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                checkDisposed();
                beltatraDispatcher.voidVirtualCall(objID, "notifyAll", new string[0] {}, (System.Array)convertParamsToJava(new System.Object[0] {}));
                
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
        /// <summary>
        /// Builds a new Java instance only when beltatraType is exactly java.lang.Object. A subclass
        /// overrides beltatraType, so this base constructor skips construction and leaves it to the
        /// subclass constructor.
        /// </summary>
        public Object()
        {
            // beltatraType is virtual, so even inside this base constructor it returns the most
            // derived override's value.
            if(beltatraType == "java.lang.Object") 
            {
                try
                {
                    obrabex.ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                    // getOverrideClassName receives this and the default Java class name, and its
                    // result names the Java class that is actually constructed.
                    obrabex.BELTATRAObjID objIDStruct = beltatraDispatcher.construct(com.renrador.obrabex.Overrides.getOverrideClassName(this, "java.lang.Object"), new string[0] {}, (System.Array)convertParamsToJava(new System.Object[0] {}));
                    // The new Java object's id becomes this proxy's objID and is registered the
                    // same way the wrapping constructor does it.
                    objID = objIDStruct.javaObjID;
                    com.renrador.obrabex.ObjectWrapper.objMap[(System.Object)objID] = new WeakReference(this);
                }
                catch(com.renrador.obrabex.BELTATRAException e)
                {
                    // No statement follows, so if throwException returns, this constructor leaves
                    // objID unassigned.
                    solmeno.ExceptionFactory.throwException(e, objMap);
                }
                finally
                {
                    obrabex.ProxyAssemblyStack.popAssembly();
                }
            }
        } //end of java.lang.Object constructor

        /// <summary>
        /// Each subclass overrides this with its own Java class name. Constructors compare against
        /// it to decide which level builds the Java object.
        /// </summary>
        override protected string beltatraType
        {
            get
            {
                return "java.lang.Object";
            }
        } //beltatraType property
    }//end of java.lang.Object class
}//end of java.lang namespace
