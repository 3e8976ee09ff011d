/*
 * Wraps a Java-side class tree object so .NET code can drive it through the IClassTree interface.
 * Each constructor asks beltatraDispatcher to build the remote object, keeps its id in objID, and
 * registers this wrapper in objMap under that id. Each method forwards its call by name with a
 * signature array and converted arguments. Every remote call is bracketed by pushing the executing
 * assembly onto ProxyAssemblyStack and popping it in a finally block, and BELTATRAException is
 * handed to ExceptionFactory together with objMap.
 */
using System;
using System.Reflection;
using com.renrador.obrabex;

namespace com.renrador.solmeno
{
    public class ClassTree : ObjectWrapper, IClassTree
    {
        protected override string beltatraType 
        {
            get { return "com.renrador.solmeno.ClassTree"; }
        }
        
        public ClassTree()
        {
            // Builds the remote object only when beltatraType still names this exact class, so a
            // subclass that overrides beltatraType skips this construction and can build its own
            // object instead.
            if (beltatraType=="com.renrador.solmeno.ClassTree") {
                try 
                {
                    // The push is matched by the pop in the finally block, so the stack stays
                    // balanced even when construct throws.
                    ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                    BELTATRAObjID newObj = beltatraDispatcher.construct("com.renrador.solmeno.ClassTree", new String[] { }, new Object [] { });
                    objID = newObj.javaObjID;
                    // Stores only a weak reference, so the map lets an id be matched back to its
                    // wrapper without keeping the wrapper alive.
                    objMap[objID] = new System.WeakReference(this);
                } 
            
                catch(BELTATRAException e) 
                {
                    ExceptionFactory.throwException(e, objMap);
                }
    
                finally 
                {
                    ProxyAssemblyStack.popAssembly();
                }
            }
        }
    
        public ClassTree(System.String jarFileName, bool  skipMissingClasses) : base()
        {
            if (beltatraType=="com.renrador.solmeno.ClassTree") {
                try 
                {
                    ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                    // The signature strings are JVM type descriptors, object String then boolean
                    // ("Z"), and must match the order of the argument array.
                    BELTATRAObjID newObj = beltatraDispatcher.construct("com.renrador.solmeno.ClassTree", new String[] {"Ljava.lang.String;", "Z"}, (Array) ObjectWrapper.convertParamsToJava( new Object [] {jarFileName, skipMissingClasses}));
                    objID = newObj.javaObjID;
                    objMap[objID] = new System.WeakReference(this);
                }
                catch(BELTATRAException e) 
                {
                    ExceptionFactory.throwException(e, objMap);
                }
    
                finally 
                {
                    ProxyAssemblyStack.popAssembly();
                }
            }
        }
    
        public virtual void addClass(System.String className, bool inclSupported)
        {
            try 
            {
                ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                beltatraDispatcher.voidVirtualCall(objID, "addClass", new String[] {"Ljava.lang.String;", "Z"}, (Array) ObjectWrapper.convertParamsToJava( new Object [] {className, inclSupported}));
            }
            catch(BELTATRAException e) 
            {
                ExceptionFactory.throwException(e, objMap);
            }
    
            finally 
            {
                ProxyAssemblyStack.popAssembly();
            }
        }
    
        public virtual void addClass(System.String className, bool inclSupported, bool inclNested)
        {
            try 
            {
                ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                beltatraDispatcher.voidVirtualCall(objID, "addClass", new String[] {"Ljava.lang.String;", "Z", "Z"}, (Array) ObjectWrapper.convertParamsToJava( new Object [] {className, inclSupported, inclNested}));
            }
            catch(BELTATRAException e) 
            {
                ExceptionFactory.throwException(e, objMap);
            }

            finally 
            {
                ProxyAssemblyStack.popAssembly();
            }
        }
    
        public virtual System.String[] printSupportingClasses()
        {
            try 
            {
                ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                object obj = beltatraDispatcher.objectVirtualCall(objID, "printSupportingClasses", new String[] { }, (Array) ObjectWrapper.convertParamsToJava( new Object [] {}));
                // Converts the returned remote value into a .NET string array by passing the
                // target type to convertObjFromJava.
                return (System.String[]) (ObjectWrapper.convertObjFromJava(this, System.Type.GetType("System.String[]"), obj));
            }
            catch(BELTATRAException e) 
            {
                ExceptionFactory.throwException(e, objMap);
                // Reached only if ExceptionFactory.throwException returns without throwing; the
                // caller then receives null.
                return null;
            }
            finally 
            {
                ProxyAssemblyStack.popAssembly();
            }
        }
	
        /// <summary>
        /// Wraps an object that already exists on the remote side, so it does no construct call and
        /// no assembly push, only the id registration.
        /// </summary>
        internal ClassTree(com.renrador.obrabex.BELTATRAObjID theObj) : base()
        {
            objID = theObj.javaObjID;
            ObjectWrapper.objMap[objID] = new System.WeakReference(this);
        }
    
        // destructor
        ~ClassTree()
        {
	
        }
    }
}
