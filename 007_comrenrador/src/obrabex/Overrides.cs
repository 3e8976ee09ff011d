using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Remoting;
using System.Diagnostics;
using com.renrador.solmeno;
using System.Threading;

namespace com.renrador.obrabex
{
    /// <summary>
    /// Provides support for .NET-side overrides of Java objects.
    /// </summary>
    public sealed class Overrides : ObjectWrapper
    {
        // map from (javaSideName, type) onto relevant methods of type
        private static Dictionary<Tuple<string, Type>, OverrideInfo> overrideClasses = new Dictionary<Tuple<string, Type>, OverrideInfo>();

        private class OverrideInfo
        {
            public List<MethodInfo> methods = null;
            public List<PropertyInfo> properties = null;
            public List<EventInfo> events = null;
        }

        
        // check if an object is an override object
        public static bool isOverrideObject(Object theObject)
        {
            // Only the exact runtime type is checked, so a subclass of a registered class is not
            // counted as an override object.
            return overrideClassList.Contains(theObject.GetType());
        }

        // get the override class name corresponding to base class name
        public static string getOverrideClassName(Object theObject, string baseClassName)
        {
            Type objType = theObject.GetType();
            if (overrideClassList.Contains(objType))
            {
                // The Java-side override class is named after the .NET type's full name with this
                // suffix.
                return objType.FullName + "__dotNetOverrides";
            }
            return baseClassName;
        }


        // record which classes are actually override classes
        private static HashSet<Type> overrideClassList = new HashSet<Type>();

        // constructors of proxy classes use this argument list - can be used in an internal style constructor
        private readonly static Type[] internalConstructorParams = { typeof(BELTATRAObjID) };
                
        // private constructor only - don't construct any objects of this type
        private Overrides()
        {
        }

        private static readonly Object registerOverridesLock = new Object();
        /// <summary>
        /// Registers all appropriate overrides in the class from which 
        /// this method is called.
        /// </summary>
        /// <remarks>
        /// This method must be called from a class that inherits 
        /// from a RenraDor-generated proxy class, and it must be 
        /// called from the static constructor of that class.
        /// Override support is currently only available on the 
        /// .NET side.
        /// </remarks>
        public static void registerOverrides()
        {
            // The lock covers the loop that switches the current Java server, so concurrent
            // registrations cannot leave a different server active; the caller's server is
            // restored afterwards. If registerOverrides2 throws, the restore line is skipped.
            lock (registerOverridesLock)
            {
                // Saved so the active server can be put back after every server has been visited.
                String currentJavaSideName = JavaSides.CurrentJavaSideName;
                foreach (String javaSideName in JavaSides.servers())
                {
                    JavaSides.setJavaServer(javaSideName, true);
                    registerOverrides2();
                }
                JavaSides.setJavaServer(currentJavaSideName, true);
            }
        }

        private static void registerOverrides2()
        {
            // first, get the current stack trace to see where we came from
            StackTrace stackTrace = new StackTrace();
            // The stack walk is what identifies the class being registered, so this method must be
            // called directly from registerOverrides, never through a helper.
            MethodBase currentMethod = stackTrace.GetFrame(1).GetMethod();
            Type theClass = currentMethod.DeclaringType;
            // Frame 1 is normally the caller of registerOverrides2; when that caller is
            // registerOverrides in this class, the real static constructor sits one frame deeper.
            // Inlining or a different entry path changes which frame is found.
            if (theClass.FullName == "com.renrador.obrabex.Overrides")
            {
                // using A.registerOverrides() - use a deeper frame
                currentMethod = stackTrace.GetFrame(2).GetMethod();
                theClass = currentMethod.DeclaringType;
            }

            // make sure we were called from a .cctor() method
            if (currentMethod.Name != ".cctor")
                throw new InvalidOperationException("Overrides.registerOverrides() may only be called from a static constructor.");

            Type proxyType = theClass;
            if (!typeof(ObjectExceptionWrapper).IsAssignableFrom(proxyType))
                throw new InvalidOperationException("Overrides.registerOverrides() may only be called from a class that inherits from a proxy class.");

            // make sure we're not a by value type in a class hierarchy
            Type theSuperclass = proxyType;
            Type origType = null;
            for (; theSuperclass != null; theSuperclass = theSuperclass.BaseType)
            {
                object[] attrs = theSuperclass.GetCustomAttributes(typeof(ByValueAttribute), false);
                if (attrs != null && attrs.Length > 0)
                    throw new InvalidOperationException("Overrides.registerOverrides() may not be called from a class that inherits from a by-value proxy class.");

                // find the first non-proxy base class
                if (theSuperclass.GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, internalConstructorParams, null) != null)
                {
                    // origType stays null if no type in the chain has an internal (BELTATRAObjID)
                    // constructor, and the openOverrides call below would then throw on
                    // origType.FullName.
                    origType = theSuperclass;
                    break;
                }

            }

            // now see how we can create the methods to support these overrides
            overrideClassList.Add(proxyType);
            // hasOverrides reports and caches per (Java side, type), so each Java side in
            // registerOverrides gets its own open, register, close sequence, and a second
            // registration on the same side is skipped through alreadyDone.
            if (hasOverrides(proxyType, JavaSides.CurrentJavaSideName, out alreadyDone,
                out overrideMethodInfo, out overridePropertyInfo, out overrideEventInfo) && !alreadyDone)
            {
                // register the methods
                if (overrideMethodInfo != null)
                {
                    Assembly proxyAssembly = getProxySuperclassAssembly(proxyType);
                    // The order open, register each method, close is required: the Java side
                    // creates its override class on open, adds methods to it, and only builds and
                    // loads it on close.
                    openOverrides(proxyType.FullName, origType.FullName, proxyAssembly);
                    foreach (MethodInfo method in overrideMethodInfo)
                    {
                        ParameterInfo[] methodParams = method.GetParameters();
                        String[] paramTypes = new string[methodParams.Length];
                        for (int i = 0; i < methodParams.Length; i++)
                        {
                            // Parameter types travel to the Java side as full type names.
                            paramTypes[i] = methodParams[i].ParameterType.FullName;
                        }
                        registerOverride(proxyType.FullName, method.Name, paramTypes, method.ReturnType.FullName, method.IsPublic, proxyAssembly);
                    }
                    closeOverrides(proxyType.FullName, proxyAssembly);
                }
            }
        }

        /// <summary>
        /// Returns the nearest assembly in the inheritance chain, starting with theClass itself,
        /// that is a proxy assembly, or null if none is.
        /// </summary>
        internal static Assembly getProxySuperclassAssembly(Type theClass)
        {
            for (Type curr = theClass; curr != null; curr = curr.BaseType)
            {
                Assembly assem = curr.Assembly;
                if (isProxyAssembly(assem))
                {
                    return assem;
                }
            }

            return null;
        }

        /// <summary>
        /// A proxy assembly is recognised only by its AssemblyDescription being exactly
        /// "jnbproxies".
        /// </summary>
        private static bool isProxyAssembly(Assembly assem)
        {
            AssemblyDescriptionAttribute descAttr = (AssemblyDescriptionAttribute)
                Attribute.GetCustomAttribute(assem, typeof(AssemblyDescriptionAttribute));
            if (descAttr == null)
                return false;
            return descAttr.Description == "jnbproxies";
        }

        // does theType contain any methods or properties or events that should 
        // be overriden from Java? if so, return the appropriate MethodInfo, etc.
        private static bool hasOverrides(
            Type theType,
            String javaSideName,
            out bool alreadyDone,
            out List<MethodInfo> overrideMethodInfo,
            out List<PropertyInfo> overridePropertyInfo,
            out List<EventInfo> overrideEventInfo)
        {
            Tuple<string, Type> key = new Tuple<string, Type>(javaSideName, theType);
            OverrideInfo overrideInfo;
            if (overrideClasses.TryGetValue(key, out overrideInfo))
            {
                if (overrideInfo == notOverrideObject)
                {
                    overrideMethodInfo = null;
                    overridePropertyInfo = null;
                    overrideEventInfo = null;
                    alreadyDone = true;
                    return false;
                }

                overrideMethodInfo = overrideInfo.methods;
                overridePropertyInfo = overrideInfo.properties;
                overrideEventInfo = overrideInfo.events;
                alreadyDone = true;
                return true;
            }

            OverrideInfo newOverrideInfo = new OverrideInfo();
            overrideMethodInfo = newOverrideInfo.methods = getOverriddenMethods(theType);
            // Properties and events are never collected; these lists are always null.
            overridePropertyInfo = newOverrideInfo.properties = null;
            overrideEventInfo = newOverrideInfo.events = null;
            alreadyDone = false;

            // A type with zero overriding methods is cached as notOverrideObject and reports
            // false, so no Java-side class is opened for it.
            if (newOverrideInfo.methods.Count == 0)
            {
                overrideClasses[key] = notOverrideObject;
                return false;
            }
            else
            {
                overrideClasses[key] = newOverrideInfo;
                return true;
            }
        }

        /// <summary>
        /// Sentinel stored for types with no overriding methods, compared by reference so the
        /// method list need not be rebuilt next time.
        /// </summary>
        private static readonly OverrideInfo notOverrideObject = new OverrideInfo();

        private static List<MethodInfo> getOverriddenMethods(Type theType)
        {
            List<MethodInfo> overrideMethods = new List<MethodInfo>();

            BindingFlags thisTypeMethodFlags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            MethodInfo[] methods = theType.GetMethods(thisTypeMethodFlags);
            foreach (MethodInfo method in methods)
            {
                // Private, abstract and static methods cannot be reached as overrides from the
                // Java side, so they are skipped.
                if (method.IsPrivate || method.IsAbstract || method.IsStatic)
                    continue;

                // A method whose base definition lives in another type overrides an inherited
                // virtual method; methods first declared here are not sent to the Java side.
                MethodInfo baseMethod = method.GetBaseDefinition();
                if (baseMethod.DeclaringType != method.DeclaringType)
                {
                    overrideMethods.Add(method);
                }
            }

            return overrideMethods;
        }

        private static void registerOverride(String className, String methodName, String[] paramTypes, string returnType, bool isPublic, Assembly proxyAssembly)
        {
            try
            {
                // The proxy assembly is pushed for the duration of the call and popped in finally,
                // so the per-thread stack stays balanced even when the call throws.
                ProxyAssemblyStack.pushAssembly(proxyAssembly);
                // The signature strings give the Java parameter types in order: String, String,
                // String[], String and boolean.
                statBeltatraDispatcher.voidStaticCall("com.renrador.obrabex.OverridesInternal", "registerOverride",
                    new String[] { "Ljava.lang.String;", "Ljava.lang.String;", "[Ljava.lang.String;", "Ljava.lang.String;", "Z" },
                    convertParamsToJava(new object[] { className, methodName, paramTypes, returnType, isPublic }));
            }
            catch (BELTATRAException jnbe)
            {
                // throwException is expected to rethrow a converted exception; if it returns, the
                // method ends normally.
                ExceptionFactory.throwException(jnbe, objMap);
            }
            finally
            {
                ProxyAssemblyStack.popAssembly();
            }
        }

        /// <summary>
        /// begins Java-setup for class overrides
        /// </summary>
        private static void openOverrides(String className, String proxyBaseClassName, Assembly theProxyAssembly)
        {
            try
            {
                ProxyAssemblyStack.pushAssembly(theProxyAssembly);
                statBeltatraDispatcher.voidStaticCall("com.renrador.obrabex.OverridesInternal", "openOverrides",
                    new String[] { "Ljava.lang.String;", "Ljava.lang.String;" },
                    convertParamsToJava(new object[] { className, proxyBaseClassName }));
            }
            catch (BELTATRAException jnbe)
            {
                ExceptionFactory.throwException(jnbe, objMap);
            }
            finally
            {
                ProxyAssemblyStack.popAssembly();
            }
        }

        /// <summary>
        /// ends Java-setup for class overrides
        /// </summary>
        private static void closeOverrides(String className, Assembly theProxyAssembly)
        {
            try
            {
                ProxyAssemblyStack.pushAssembly(theProxyAssembly);
                statBeltatraDispatcher.voidStaticCall("com.renrador.obrabex.OverridesInternal", "closeOverrides",
                    new String[] { "Ljava.lang.String;" },
                    convertParamsToJava(new object[] { className }));
            }
            catch (BELTATRAException jnbe)
            {
                ExceptionFactory.throwException(jnbe, objMap);
            }
            finally
            {
                ProxyAssemblyStack.popAssembly();
            }
        }

        /// <summary>
        /// These static fields are the out targets of hasOverrides, so they are shared by all
        /// callers; registerOverrides2 reads them under registerOverridesLock only.
        /// </summary>
        private static List<MethodInfo> overrideMethodInfo = null;
        private static List<PropertyInfo> overridePropertyInfo = null;
        private static List<EventInfo> overrideEventInfo = null;
        private static bool alreadyDone = false;

        protected override string beltatraType { get { return "com.renrador.obrabex.Overrides"; } }

        private static HashSet<Object> registeredOverrideObjects = new HashSet<Object>();

        // used to check if an object is registered as an override object on either side
        internal static void registerOverrideObject(Object theObject)
        {
            lock (registeredOverrideObjects)
            {
                // Wrapping gives the set reference identity, so objects with custom Equals or
                // GetHashCode are still told apart and found again.
                HashSetWrapper hashWrapper = new HashSetWrapper(theObject);
                if (!registeredOverrideObjects.Contains(hashWrapper))
                    registeredOverrideObjects.Add(hashWrapper);
            }
        }

        public static void unregisterOverrideObject(Object theObject)
        {
            lock (registeredOverrideObjects)
            {
                HashSetWrapper hashWrapper = new HashSetWrapper(theObject);
                registeredOverrideObjects.Remove(hashWrapper);
            }
        }

        private class HashSetWrapper
        {
            private object wrappedObject;

            public HashSetWrapper(object theObject)
            {
                wrappedObject = theObject;
            }
            public override int GetHashCode()
            {
                // RuntimeHelpers.GetHashCode ignores any override of GetHashCode, matching the
                // reference comparison in Equals.
                return RuntimeHelpers.GetHashCode(wrappedObject);
            }

            public override bool Equals(Object obj)
            {
                if (obj == null)
                    return false;
                HashSetWrapper otherObject = obj as HashSetWrapper;
                if (otherObject == null)
                    return false;

                Object valueToCompare = otherObject.wrappedObject;
                // Both operands are typed object, so == compares references.
                return (wrappedObject == valueToCompare);
            }
        }

    }

    /// <summary>
    /// Perform Override setup and teardown on the JVM side.
    /// </summary>
    /// <remarks>
    /// One major issue is the ability to override the constructors of an 
    /// instantiable class C. Standard Java calling conventions necessitate that 
    /// null is passed into any super-constructors that don't take java.lang.String
    /// or a primitive datatype as an argument. So we can automatically override a 
    /// constructor for C if the constructor looks something like:
    /// <code>public C(String s, boolean b, int i)</code>, but if the constructor looks like
    /// <code>public C(String s, int i, Integer myInt)</code> then it becomes important to 
    /// determine the type of <code>myInt</code> (think of the problem resolving in 
    /// the call <code>superclassconstructor(null)</code>.  We can't possibly deal with all
    /// such constructors automatically.  This is the reason for specially marked 
    /// constructors of the form <code>C(String s, int i, ProxyOverrideConstructorMarker unused)</code>.
    /// When this constructor runs, it picks up the correct philosophy for interpreting <code>null</code>
    /// as it passes them into the superclassconstructor.
    /// </remarks>
    internal sealed class OverridesInternal
    {
        private OverridesInternal() { }

        private static bool isOverrideClass(String className)
        {
            // A Hashtable indexer returns null for a missing key, so absent class names count as
            // not being override classes.
            if (overrideCache[className] == null)
                return false;
            return true;
        }


        public static void registerOverride(String className,
            String methodName, String[] paramTypes, String returnType,
            bool isPublic)
        {
            Object overrideClass = overrideCache[className];
            // After closeOverrides the cache entry holds the loaded Type, so methods can only be
            // added between open and close.
            if (overrideClass == null || overrideClass is Type)
            {
                throw new InvalidOperationException("Cannot add override method " + methodName +
                    " on class " + className);
            }
            ((DotNetOverrideClass)overrideClass).addMethod(methodName, paramTypes, returnType, isPublic);
        }

        public static void openOverrides(String className, String proxyBaseClassName)
        {
            DotNetOverrideClass overrideClass = new DotNetOverrideClass(className, proxyBaseClassName);
            // Opening again replaces any earlier entry for the same name, including an already
            // loaded Type.
            overrideCache[className] = overrideClass;
        }

        public static void closeOverrides(String className)
        {
            Object overrideClass = overrideCache[className];
            if (overrideClass == null || overrideClass is Type)
            {
                throw new InvalidOperationException("Cannot create and load class " + className);
            }
            Type loadedClass = ((DotNetOverrideClass)overrideClass).bakeAndLoad();
            // The builder is replaced by the loaded Type, which marks the class as closed.
            overrideCache[className] = loadedClass;
        }

        private static Hashtable overrideCache = new Hashtable();

    }

    /// <summary>
    /// Provides a per-thread stack of proxy assemblies
    /// </summary>
    public sealed class ProxyAssemblyStack
    {
        /// <summary>
        /// Each thread gets its own empty stack on first access, so pushes on one thread are never
        /// seen by another.
        /// </summary>
        private static ThreadLocal<Stack<Assembly>> proxyAssemblyStack = new ThreadLocal<Stack<Assembly>>(() => { return new Stack<Assembly>(); });

        private ProxyAssemblyStack()
        {
            // don't create any instances of this class
        }

        public static void pushAssembly(Assembly newAssembly)
        {
            proxyAssemblyStack.Value.Push(newAssembly);
        }
        public static void popAssembly()
        {
            // Pop throws InvalidOperationException on an empty stack; every pop must match an
            // earlier push on the same thread.
            proxyAssemblyStack.Value.Pop();
        }
        /// <summary>
        /// the active assembly determines which metadata type names we use
        /// </summary>
        public static Assembly activeAssembly
        {
            get
            {
                if (isEmpty)
                {
                    return null;
                }

                Assembly foundProxyAssembly = null;
                Assembly foundBELTATRAAssembly = null;
                // Stack enumeration runs from the most recently pushed assembly downward, so the
                // innermost proxy assembly wins.
                foreach (Assembly assem in proxyAssemblyStack.Value)
                {
                    String name = assem.FullName.ToLower();
                    // The runtime's own assembly is remembered only as a fallback, and transient
                    // proxy assemblies are passed over; both comparisons use the lower-cased full
                    // name.
                    if (name.StartsWith("sellebex,"))
                    {
                        foundBELTATRAAssembly = assem;
                        continue;
                    }

                    if (name.StartsWith("transientproxies,"))
                        continue;

                    foundProxyAssembly = assem;
                    break;

                }
                // If only the runtime and transient assemblies are on the stack, the runtime
                // assembly is returned, or null if that is absent as well.
                if (foundProxyAssembly == null)
                    return foundBELTATRAAssembly;
                return foundProxyAssembly;
            }
        }
        public static Boolean isEmpty { get { return proxyAssemblyStack.Value.Count == 0; } }
        public static int count { get { return proxyAssemblyStack.Value.Count; } }
        public static Stack<Assembly> theStack { get { return proxyAssemblyStack.Value; } internal set { proxyAssemblyStack.Value = value; } }

    }

    /// <summary>
    /// creates a new class C' that is the implementation for abstract class C in the proxy DLL.
    /// </summary>
    /// <remarks>
    /// This entity allows C to be instantiated by the .NET client through C'.
    /// </remarks>
    internal class ReifiedAbstractClass
    {
        private static Hashtable reifiedClassCache;
        private static ModuleBuilder reifiedClassModule;

        private ReifiedAbstractClass() { }
        static ReifiedAbstractClass()
        {
            // Synchronized makes individual reads and writes thread-safe, but getClass's check
            // then create is not atomic, so two threads may each build the type; the second
            // DefineType with the same name would fail.
            reifiedClassCache = Hashtable.Synchronized(new Hashtable());
            AppDomain cAppDomain = AppDomain.CurrentDomain;
            AssemblyName assemblyName = new AssemblyName();
            assemblyName.Name = "ReifiedClassAssembly";
            AssemblyBuilder assemBuilder;
            // Run-only access: the generated types live in memory for the app domain and are never
            // saved.
            assemBuilder = cAppDomain.DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.Run);
            reifiedClassModule = assemBuilder.DefineDynamicModule("reifiedClassModule");
        }

        internal static Type getClass(Type abstractClass)
        {
            // Cached by full name, so two abstract types sharing a full name across assemblies
            // would get the same reified type.
            Type reifiedClass = (Type)reifiedClassCache[abstractClass.FullName];
            if (reifiedClass == null)
            {
                reifiedClass = createClass(abstractClass);
                reifiedClassCache[abstractClass.FullName] = reifiedClass;
            }
            return reifiedClass;
        }

        private static Type createClass(Type abstractClass)
        {
            // The new type derives from the abstract class and is named with a "__reified" suffix,
            // for example A.B becomes A.B__reified.
            TypeBuilder reifiedClass = reifiedClassModule.DefineType(abstractClass.FullName + "__reified", TypeAttributes.Public, abstractClass);

            // do all constructors
            ConstructorInfo[] cInfo = abstractClass.GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            foreach (ConstructorInfo c in cInfo)
            {
                // Private base constructors cannot be called from a derived type, so they are not
                // mirrored.
                if (c.IsPrivate) continue;
                ParameterInfo[] cParams = c.GetParameters();
                Type[] paramTypes = new Type[cParams.Length];
                for (int i = 0; i < paramTypes.Length; ++i)
                {
                    paramTypes[i] = cParams[i].ParameterType;
                }
                ConstructorBuilder constructorBuilder = reifiedClass.DefineConstructor(c.Attributes, c.CallingConvention, paramTypes);
                ILGenerator constructorIL = constructorBuilder.GetILGenerator();
                // Loads this and then each argument; argument slots start at 1 because slot 0 is
                // this, so a two-parameter constructor emits Ldarg 1 and Ldarg 2.
                constructorIL.Emit(OpCodes.Ldarg_0);
                for (int i = 1; i <= paramTypes.Length; ++i)
                {
                    constructorIL.Emit(OpCodes.Ldarg, (short)i);
                }
                constructorIL.Emit(OpCodes.Call, c);
                constructorIL.Emit(OpCodes.Ret);
            }

            // do all methods
            foreach (MethodInfo method in abstractClass.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
            {
                // Only abstract methods need a body; concrete inherited ones are kept as they are.
                if (method.IsPrivate || !method.IsAbstract) continue;
                ParameterInfo[] methodParams = method.GetParameters();
                Type[] paramTypes = new Type[methodParams.Length];
                for (int i = 0; i < paramTypes.Length; ++i)
                {
                    paramTypes[i] = methodParams[i].ParameterType;
                }

                // remove attributes that don't make sense to convert: slot numbers/vtables/abstract markers
                MethodAttributes newAttrs = method.Attributes & (~(MethodAttributes.Abstract | MethodAttributes.VtableLayoutMask | MethodAttributes.NewSlot));

                MethodBuilder methodBuilder = reifiedClass.DefineMethod(method.Name, newAttrs, method.CallingConvention, method.ReturnType, paramTypes);

                if (method.IsGenericMethod)
                {
                    Type[] genericParams = method.GetGenericArguments();
                    String[] genericParamNames = new String[genericParams.Length];
                    for (int i = 0; i < genericParamNames.Length; ++i) genericParamNames[i] = genericParams[i].Name;
                    methodBuilder.DefineGenericParameters(genericParamNames);
                }
                ILGenerator methodIL = methodBuilder.GetILGenerator();
                // Every generated body just throws NotImplementedException, so the type can be
                // instantiated but calling any of these methods fails.
                methodIL.Emit(OpCodes.Newobj, typeof(System.NotImplementedException).GetConstructor(Type.EmptyTypes));
                methodIL.Emit(OpCodes.Throw);
            }
            return reifiedClass.CreateType();
        }
    }
}
