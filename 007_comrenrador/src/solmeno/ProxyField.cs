/*
 * Emits .NET properties onto proxy types under construction so that they mirror the fields of Java
 * classes, using Reflection.Emit. For each field description, generate defines a get accessor,
 * plus a set accessor for non-final fields of classes. In the live modes that IL calls an
 * IJNBDispatcher accessor chosen by primitive type, converts object values with ObjectWrapper
 * helpers, and caches them in a private object-typed m_ field. ReferenceValueOptions selects
 * between live dispatch, reading and writing the m_ field alone, or a body that throws
 * NotImplementedException. Helper methods translate Java keywords and descriptors into .NET type
 * names and Java signature strings, and genClassLiteral adds a static JavaClass property.
 */
using System;
using System.Reflection.Emit;
using System.Reflection;

using com.renrador.obrabex;

namespace com.renrador.solmeno
{
    /// <summary>
    /// Abstract with a private constructor, so no instance and no outside subclass can be created;
    /// every entry point is static.
    /// </summary>
    public abstract class ProxyField
    {
        /// <summary>
        /// Reflection handles into ObjectWrapper members, most of them non-public, are resolved
        /// once when the type initializer runs. The emitted IL references these FieldInfo and
        /// MethodInfo objects directly, so each name string must match an ObjectWrapper member or
        /// the handle is null.
        /// </summary>
        private static FieldInfo beltatraDispatcher = typeof(ObjectWrapper).GetField("beltatraDispatcher", BindingFlags.NonPublic | BindingFlags.Instance);
        private static PropertyInfo statBeltatraDispatcher = typeof(ObjectWrapper).GetProperty("statBeltatraDispatcher", BindingFlags.NonPublic | BindingFlags.Static);
        /// <summary>
        /// Static field initializers run in textual order, so this line must stay after
        /// statBeltatraDispatcher. GetGetMethod(true) also returns a non-public getter, and the
        /// static branches call it to obtain the dispatcher.
        /// </summary>
        private static MethodInfo getStatBeltatraDispatcher = statBeltatraDispatcher.GetGetMethod(true);
        private static FieldInfo objID = typeof(ObjectWrapper).GetField("objID");
        /// <summary>
        /// Type.GetType(string) is emitted into accessors so that an assembly-qualified name
        /// string, fixed at generation time, is turned back into a Type at run time.
        /// </summary>
        private static MethodInfo getType = typeof(Type).GetMethod("GetType", new Type[] { typeof(string) });
        private static MethodInfo throwException = typeof(ExceptionFactory).GetMethod("throwException");
        /// <summary>
        /// The explicit parameter list (ObjectWrapper, Type, object) selects a single overload.
        /// Emitted code pushes the owner (or null), then the target Type, then the raw Java-side
        /// value, in that order.
        /// </summary>
        private static MethodInfo convertObjFromJava = typeof(ObjectWrapper).GetMethod("convertObjFromJava", BindingFlags.NonPublic | BindingFlags.Static,null, new Type[] { typeof(ObjectWrapper), typeof(Type), typeof(object) }, null);
        private static MethodInfo convertObjToJava = typeof(ObjectWrapper).GetMethod("convertObjToJava", BindingFlags.NonPublic | BindingFlags.Static);
        private static MethodInfo checkDisposed = typeof(ObjectWrapper).GetMethod("checkDisposed", BindingFlags.NonPublic | BindingFlags.Instance);
        private static FieldInfo objMap = typeof(ObjectWrapper).GetField("objMap", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>
        /// Set to true for the whole of generate and cleared in its finally block, so it is false
        /// again after every exit, including the early returns and any exception.
        /// </summary>
        public static bool generatingField = false;

        /// <summary>
        /// Typed dispatcher accessors, one static and one instance variant for each Java primitive
        /// and for object. dispatchGetCall chooses among them. Static variants receive a Java class
        /// name as their first argument, while instance variants receive the wrapper's objID.
        /// </summary>
        private static MethodInfo getIntInstanceField = typeof(IJNBDispatcher).GetMethod("getIntInstanceField");
        private static MethodInfo getIntStaticField = typeof(IJNBDispatcher).GetMethod("getIntStaticField");
        private static MethodInfo getShortInstanceField = typeof(IJNBDispatcher).GetMethod("getShortInstanceField");
        private static MethodInfo getShortStaticField = typeof(IJNBDispatcher).GetMethod("getShortStaticField");
        private static MethodInfo getLongInstanceField = typeof(IJNBDispatcher).GetMethod("getLongInstanceField");
        private static MethodInfo getLongStaticField = typeof(IJNBDispatcher).GetMethod("getLongStaticField");
        private static MethodInfo getFloatInstanceField = typeof(IJNBDispatcher).GetMethod("getFloatInstanceField");
        private static MethodInfo getFloatStaticField = typeof(IJNBDispatcher).GetMethod("getFloatStaticField");
        private static MethodInfo getDoubleInstanceField = typeof(IJNBDispatcher).GetMethod("getDoubleInstanceField");
        private static MethodInfo getDoubleStaticField = typeof(IJNBDispatcher).GetMethod("getDoubleStaticField");
        private static MethodInfo getByteInstanceField = typeof(IJNBDispatcher).GetMethod("getByteInstanceField");
        private static MethodInfo getByteStaticField = typeof(IJNBDispatcher).GetMethod("getByteStaticField");
        private static MethodInfo getCharInstanceField = typeof(IJNBDispatcher).GetMethod("getCharInstanceField");
        private static MethodInfo getCharStaticField = typeof(IJNBDispatcher).GetMethod("getCharStaticField");
        private static MethodInfo getBooleanInstanceField = typeof(IJNBDispatcher).GetMethod("getBooleanInstanceField");
        private static MethodInfo getBooleanStaticField = typeof(IJNBDispatcher).GetMethod("getBooleanStaticField");
        private static MethodInfo getObjectInstanceField = typeof(IJNBDispatcher).GetMethod("getObjectInstanceField");
        private static MethodInfo getObjectStaticField = typeof(IJNBDispatcher).GetMethod("getObjectStaticField");
        /// <summary>
        /// Called only by genClassLiteral. It invokes a static Java method given a class name, a
        /// method name, a signature array and an argument array.
        /// </summary>
        private static MethodInfo objectStaticCall = typeof(IJNBDispatcher).GetMethod("objectStaticCall");

        /// <summary>
        /// Set counterparts of the get accessors above, chosen by dispatchSetCall and by the object
        /// branch of the setter.
        /// </summary>
        private static MethodInfo setIntInstanceField = typeof(IJNBDispatcher).GetMethod("setIntInstanceField");
        private static MethodInfo setIntStaticField = typeof(IJNBDispatcher).GetMethod("setIntStaticField");
        private static MethodInfo setShortInstanceField = typeof(IJNBDispatcher).GetMethod("setShortInstanceField");
        private static MethodInfo setShortStaticField = typeof(IJNBDispatcher).GetMethod("setShortStaticField");
        private static MethodInfo setLongInstanceField = typeof(IJNBDispatcher).GetMethod("setLongInstanceField");
        private static MethodInfo setLongStaticField = typeof(IJNBDispatcher).GetMethod("setLongStaticField");
        private static MethodInfo setFloatInstanceField = typeof(IJNBDispatcher).GetMethod("setFloatInstanceField");
        private static MethodInfo setFloatStaticField = typeof(IJNBDispatcher).GetMethod("setFloatStaticField");
        private static MethodInfo setDoubleInstanceField = typeof(IJNBDispatcher).GetMethod("setDoubleInstanceField");
        private static MethodInfo setDoubleStaticField = typeof(IJNBDispatcher).GetMethod("setDoubleStaticField");
        private static MethodInfo setByteInstanceField = typeof(IJNBDispatcher).GetMethod("setByteInstanceField");
        private static MethodInfo setByteStaticField = typeof(IJNBDispatcher).GetMethod("setByteStaticField");
        private static MethodInfo setCharInstanceField = typeof(IJNBDispatcher).GetMethod("setCharInstanceField");
        private static MethodInfo setCharStaticField = typeof(IJNBDispatcher).GetMethod("setCharStaticField");
        private static MethodInfo setBooleanInstanceField = typeof(IJNBDispatcher).GetMethod("setBooleanInstanceField");
        private static MethodInfo setBooleanStaticField = typeof(IJNBDispatcher).GetMethod("setBooleanStaticField");
        private static MethodInfo setObjectInstanceField = typeof(IJNBDispatcher).GetMethod("setObjectInstanceField");
        private static MethodInfo setObjectStaticField = typeof(IJNBDispatcher).GetMethod("setObjectStaticField");

        /// <summary>
        /// Holds the java.lang.Class proxy type that genClassLiteral resolves and uses as the
        /// JavaClass property type. javaLangType records which naming scheme (java or jnbjava) that
        /// resolution went by.
        /// </summary>
        private static Type javaLangClass = null;
        private enum JavaLangType { unknown, java, jnbjava }
        private static JavaLangType javaLangType = JavaLangType.unknown;
        /// <summary>
        /// Emitted with Newobj in modes that have no implementation, so the generated accessor
        /// throws NotImplementedException when it is called.
        /// </summary>
        private static ConstructorInfo notImplementedExceptionCtor = typeof(System.NotImplementedException).GetConstructor(new Type[0]);

        private ProxyField()
        {
        }

        /// <summary>
        /// Defines a property named after the Java field, on theClass or, for interfaces, on its
        /// Constants companion builder. Fields whose names contain '$', and instance fields under
        /// ByValueJavaBeans, produce nothing. With noSupporting set, a field whose type cannot be
        /// resolved is excluded and reported when verbose is on. Only the class branch can add a
        /// setter.
        /// </summary>
        public static void generate(TypeBuilder theClass, BELTATRAFieldInfo fi, bool verbose, bool noSupporting, bool isJSharpCompatible, ReferenceValueOptions rvo) 
        {
            generatingField = true;
            try
            {
                // This check runs before any type lookup, so skipped instance fields never touch
                // ProxyClass.
                if (rvo == ReferenceValueOptions.ByValueJavaBeans && !fi.isStatic)
                    return;
                if (fi.fieldName.IndexOf('$') != -1)
                    return;
                // The Java name is first converted to a .NET name by convertType and then
                // resolved. With noSupporting the result can be null, and both branches below
                // treat a null result as an exclusion.
                Type fType = ProxyClass.getType(convertType(fi.className,isJSharpCompatible), noSupporting);
                // Interface fields go onto a separate builder, found in ProxyClass.typeBuilders
                // under the interface's Java name plus "Constants". Only a getter is generated for
                // them.
                if (theClass.IsInterface)
                {
                    string consts = NestedClassConverter.javaFullName(theClass.FullName, true) + "Constants";
                    TypeBuilder constBuilder = (TypeBuilder)ProxyClass.typeBuilders[consts];
                    MethodAttributes attributes = genMethodAttributes(fi.modifiers);
                    // isStatic, taken from the modifier strings, chooses between class-name and
                    // objID dispatch and between static and instance m_ storage.
                    bool isStatic = ((attributes & MethodAttributes.Static) != 0);
                    if (noSupporting && fType == null)
                    {
                        if (verbose)
                            StandardIO.Out.WriteLine("\t***Excluding property: " + summaryStr(fi.fieldName, fi.className, attributes));
                        return;
                    }
                    else
                    {
                        if (verbose)
                            StandardIO.Out.WriteLine("\tproperty: " + summaryStr(fi.fieldName, NestedClassConverter.javaFullName(fType.FullName), attributes));

                        FieldBuilder fieldBuilder = null;
                        // Only non-primitive types get the object-typed m_ field here. Primitive
                        // values are returned straight from the dispatcher without being cached.
                        if (!fType.IsPrimitiveNotPtr())
                        {
                            FieldAttributes fieldAttributes = FieldAttributes.Private;
                            if (isStatic)
                                fieldAttributes |= FieldAttributes.Static;
                            fieldBuilder = constBuilder.DefineField("m_" + fi.fieldName, typeof(object), fieldAttributes);
                        }

                        PropertyBuilder propBuilder = constBuilder.DefineProperty(fi.fieldName, PropertyAttributes.None, fType, Type.EmptyTypes);

                        string getMethodName = "get_" + fi.fieldName;
                        // VtableLayoutMask has the same value as MethodAttributes.NewSlot. An
                        // instance getter that ProxyClass.isPresent does not report on this
                        // builder therefore starts a new vtable slot rather than overriding an
                        // inherited one.
                        if (!fi.isStatic && !ProxyClass.isPresent(getMethodName, Type.EmptyTypes, constBuilder, !fi.isStatic, fi.isPublic))
                            attributes |= MethodAttributes.VtableLayoutMask;
                        // Together with the get_ prefix, HideBySig and SpecialName give the method
                        // the usual shape of a property accessor. SetGetMethod attaches it at the
                        // end.
                        MethodBuilder getMethodBuilder = constBuilder.DefineMethod(getMethodName, attributes | MethodAttributes.HideBySig | MethodAttributes.SpecialName, fType, new Type[0]);
                        ProxyClass.addMethods(getMethodName, Type.EmptyTypes, constBuilder);

                        ILGenerator getGenerator = getMethodBuilder.GetILGenerator();

                        // The locals are the raw dispatcher result (object types only), the caught
                        // exception and the typed return value. The result is stored in
                        // retExHolder inside the try and loaded again after EndExceptionBlock,
                        // because leaving a protected region empties the IL evaluation stack.
                        LocalBuilder localObjHolder = null;
                        if (!fType.IsPrimitiveNotPtr())
                            localObjHolder = getGenerator.DeclareLocal(typeof(object));
                        LocalBuilder catchExHolder = getGenerator.DeclareLocal(typeof(BELTATRAException));
                        LocalBuilder retExHolder = getGenerator.DeclareLocal(fType);


                        getGenerator.BeginExceptionBlock();

                        // Static fields push the static dispatcher and the interface's Java name.
                        // Instance fields push this wrapper's dispatcher field and objID, so the
                        // IL assumes that the instance is an ObjectWrapper.
                        if (isStatic)
                        {
                            getGenerator.Emit(OpCodes.Call, getStatBeltatraDispatcher);
                            getGenerator.Emit(OpCodes.Ldstr, NestedClassConverter.javaFullName(theClass.FullName, true));
                        }
                        else
                        {
                            getGenerator.Emit(OpCodes.Ldarg_0);
                            getGenerator.Emit(OpCodes.Ldfld, beltatraDispatcher);
                            getGenerator.Emit(OpCodes.Ldarg_0);
                            getGenerator.Emit(OpCodes.Ldfld, objID);
                        }


                        getGenerator.Emit(OpCodes.Ldstr, fi.fieldName);


                        // Object fields also pass the Java signature from genJavaType, for example
                        // "Ljava.util.Map;" for java.util.Map. Primitive get accessors take only
                        // the target and the field name.
                        if (!fType.IsPrimitiveNotPtr())
                            getGenerator.Emit(OpCodes.Ldstr, genJavaType(fi.className));

                        // Object types use the generic object accessors. Primitive types go
                        // through dispatchGetCall, so System.Int32 with isStatic true selects
                        // getIntStaticField.
                        if (!fType.IsPrimitiveNotPtr())
                        {
                            if (isStatic)
                                getGenerator.EmitCall(OpCodes.Callvirt, getObjectStaticField, null);
                            else
                                getGenerator.EmitCall(OpCodes.Callvirt, getObjectInstanceField, null);
                        }
                        else
                            getGenerator.EmitCall(OpCodes.Callvirt, dispatchGetCall(fType, isStatic), null);

                        // turn to .NET type
                        if (!fType.IsPrimitiveNotPtr())
                        {

                            // The raw value is parked in a local so that the owner (null for
                            // static, this for instance) and the target Type can be pushed ahead
                            // of it, matching the argument order of convertObjFromJava.
                            getGenerator.Emit(OpCodes.Stloc, localObjHolder);
                            if (isStatic)
                                getGenerator.Emit(OpCodes.Ldnull);
                            else
                                getGenerator.Emit(OpCodes.Ldarg_0);
                            // On runtimes whose major version is below 2, the name gets an
                            // explicit ", Culture=neutral" suffix. Otherwise the assembly's full
                            // name is appended as it is.
                            if (System.Environment.Version.Major < 2)
                                getGenerator.Emit(OpCodes.Ldstr, fType.FullName + ", " + fType.Assembly.GetName().FullName + ", Culture=neutral");
                            else
                                getGenerator.Emit(OpCodes.Ldstr, fType.FullName + ", " + fType.Assembly.GetName().FullName);
                            getGenerator.EmitCall(OpCodes.Call, getType, null);
                            getGenerator.Emit(OpCodes.Ldloc, localObjHolder);
                            getGenerator.EmitCall(OpCodes.Call, convertObjFromJava, null);
                            // Enums come back boxed and are unboxed with Unbox_Any. Other types
                            // are checked with Castclass.
                            if (fType.IsEnum)
                                getGenerator.Emit(OpCodes.Unbox_Any, fType);
                            else
                                getGenerator.Emit(OpCodes.Castclass, fType);
                        }

                        getGenerator.Emit(OpCodes.Stloc, retExHolder);

                        // cache value
                        if (!fType.IsPrimitiveNotPtr())
                        {
                            // The cached value is boxed for value types because m_ is typed
                            // object. Static storage uses Stsfld, while instance storage needs
                            // this on the stack first for Stfld.
                            if (isStatic)
                            {
                                getGenerator.Emit(OpCodes.Ldloc, retExHolder);
                                if (fType.IsValueType)
                                    getGenerator.Emit(OpCodes.Box, fType);
                                getGenerator.Emit(OpCodes.Stsfld, fieldBuilder);
                            }
                            else
                            {
                                getGenerator.Emit(OpCodes.Ldarg_0);
                                getGenerator.Emit(OpCodes.Ldloc, retExHolder);
                                if (fType.IsValueType)
                                    getGenerator.Emit(OpCodes.Box, fType);
                                getGenerator.Emit(OpCodes.Stfld, fieldBuilder);
                            }
                        }

                        // A BELTATRAException is passed with objMap to ExceptionFactory.throwException.
                        // If that call returns, a placeholder value from genFiller or null is
                        // returned instead.
                        getGenerator.BeginCatchBlock(typeof(BELTATRAException));
                        getGenerator.Emit(OpCodes.Stloc, catchExHolder);
                        getGenerator.Emit(OpCodes.Ldloc, catchExHolder);
                        getGenerator.Emit(OpCodes.Ldsfld, objMap);
                        getGenerator.EmitCall(OpCodes.Call, throwException, null);
                        // The placeholder depends on the type: reference types get null, while
                        // primitives and enums get a zero-like constant from genFiller, for
                        // example 0L for long. Either way retExHolder holds a value of fType.
                        if (!fType.IsPrimitiveNotPtr() && !fType.IsEnum)
                            getGenerator.Emit(OpCodes.Ldnull);
                        else
                            genFiller(getGenerator, fType);
                        getGenerator.Emit(OpCodes.Stloc, retExHolder);
                        getGenerator.EndExceptionBlock();

                        getGenerator.Emit(OpCodes.Ldloc, retExHolder);
                        getGenerator.Emit(OpCodes.Ret);

                        // Only a getter is attached in this branch, so the property on the
                        // Constants builder is read-only.
                        propBuilder.SetGetMethod(getMethodBuilder);
                    }
                }
                else
                {
                    // In the class branch the property goes on theClass itself and may also get a
                    // setter; the attribute and exclusion handling mirror the interface branch.
                    MethodAttributes attributes = genMethodAttributes(fi.modifiers);
                    bool isStatic = ((attributes & MethodAttributes.Static) != 0);
                    if (theClass.IsInterface && !isStatic)
                        attributes |= MethodAttributes.Abstract | MethodAttributes.Virtual;
                    if (noSupporting && fType == null)
                    {
                        if (verbose)
                            StandardIO.Out.WriteLine("\t***Excluding property: " + summaryStr(fi.fieldName, fi.className, attributes));
                        return;
                    }
                    else
                    {
                        if (verbose)
                            StandardIO.Out.WriteLine("\tproperty: " + summaryStr(fi.fieldName, NestedClassConverter.javaFullName(fType.FullName), attributes));

                        FieldBuilder fieldBuilder = null;
                        // Object types get an m_ field in every mode, and primitives get one too
                        // when rvo is not ByReference, because the ByValuePublicFields accessors
                        // keep the value itself in m_.
                        if (!fType.IsPrimitiveNotPtr() || rvo != ReferenceValueOptions.ByReference)
                        {
                            FieldAttributes fieldAttributes = FieldAttributes.Private;
                            if (isStatic)
                                fieldAttributes |= FieldAttributes.Static;
                            fieldBuilder = theClass.DefineField("m_" + fi.fieldName, typeof(object), fieldAttributes);
                        }

                        PropertyBuilder propBuilder = theClass.DefineProperty(fi.fieldName, PropertyAttributes.None, fType, Type.EmptyTypes);

                        string getMethodName = "get_" + fi.fieldName;
                        if (!fi.isStatic && !ProxyClass.isPresent(getMethodName, Type.EmptyTypes, theClass, !fi.isStatic, fi.isPublic))
                            attributes |= MethodAttributes.VtableLayoutMask;
                        MethodBuilder getMethodBuilder = theClass.DefineMethod(getMethodName, attributes | MethodAttributes.HideBySig | MethodAttributes.SpecialName, fType, new Type[0]);
                        ProxyClass.addMethods(getMethodName, Type.EmptyTypes, theClass);

                        ILGenerator getGenerator = getMethodBuilder.GetILGenerator();

                        // ByReference, and any static field whatever the mode, read live through
                        // the dispatcher. ByValuePublicFields reads m_, and
                        // ByValueMappedCollection throws. ByValueJavaBeans reaches this point only
                        // for static fields, so it takes the first branch.
                        if (rvo == ReferenceValueOptions.ByReference || fi.isStatic)
                        {
                            LocalBuilder localObjHolder = null;
                            if (!fType.IsPrimitiveNotPtr())
                                localObjHolder = getGenerator.DeclareLocal(typeof(object));
                            LocalBuilder catchExHolder = getGenerator.DeclareLocal(typeof(BELTATRAException));
                            LocalBuilder retExHolder = getGenerator.DeclareLocal(fType);


                            getGenerator.BeginExceptionBlock();

                            // Unlike the interface getter, the instance form first calls
                            // checkDisposed on this and only then loads the dispatcher field and
                            // objID.
                            if (isStatic)
                            {
                                getGenerator.Emit(OpCodes.Call, getStatBeltatraDispatcher);
                                getGenerator.Emit(OpCodes.Ldstr, NestedClassConverter.javaFullName(theClass.FullName));
                            }
                            else
                            {
                                getGenerator.Emit(OpCodes.Ldarg_0);
                                getGenerator.Emit(OpCodes.Call, checkDisposed);
                                getGenerator.Emit(OpCodes.Ldarg_0);
                                getGenerator.Emit(OpCodes.Ldfld, beltatraDispatcher);
                                getGenerator.Emit(OpCodes.Ldarg_0);
                                getGenerator.Emit(OpCodes.Ldfld, objID);
                            }
                            getGenerator.Emit(OpCodes.Ldstr, fi.fieldName);

                            if (!fType.IsPrimitiveNotPtr())
                                getGenerator.Emit(OpCodes.Ldstr, genJavaType(fi.className)); 

                            // Accessor choice, conversion, caching and the catch below follow the
                            // same pattern as the interface getter.
                            if (!fType.IsPrimitiveNotPtr())
                            {
                                if (isStatic)
                                    getGenerator.EmitCall(OpCodes.Callvirt, getObjectStaticField, null);
                                else
                                    getGenerator.EmitCall(OpCodes.Callvirt, getObjectInstanceField, null);
                            }
                            else
                                getGenerator.EmitCall(OpCodes.Callvirt, dispatchGetCall(fType, isStatic), null);

                            // turn to .NET type
                            if (!fType.IsPrimitiveNotPtr())
                            {
                                // The owner argument of convertObjFromJava is null for static
                                // fields and this for instance fields.
                                getGenerator.Emit(OpCodes.Stloc, localObjHolder);
                                if (isStatic)
                                    getGenerator.Emit(OpCodes.Ldnull);
                                else
                                    getGenerator.Emit(OpCodes.Ldarg_0);
                                if (System.Environment.Version.Major < 2)
                                    getGenerator.Emit(OpCodes.Ldstr, fType.FullName + ", " + fType.Assembly.GetName().FullName + ", Culture=neutral");
                                else
                                    getGenerator.Emit(OpCodes.Ldstr, fType.FullName + ", " + fType.Assembly.GetName().FullName);
                                getGenerator.EmitCall(OpCodes.Call, getType, null);
                                getGenerator.Emit(OpCodes.Ldloc, localObjHolder);
                                getGenerator.EmitCall(OpCodes.Call, convertObjFromJava, null);
                                if (fType.IsEnum)
                                    getGenerator.Emit(OpCodes.Unbox_Any, fType);
                                else
                                    getGenerator.Emit(OpCodes.Castclass, fType);
                            }

                            getGenerator.Emit(OpCodes.Stloc, retExHolder);

                            // cache value
                            if (!fType.IsPrimitiveNotPtr())
                            {
                                if (isStatic)
                                {
                                    getGenerator.Emit(OpCodes.Ldloc, retExHolder);
                                    if (fType.IsValueType)
                                        getGenerator.Emit(OpCodes.Box, fType);
                                    getGenerator.Emit(OpCodes.Stsfld, fieldBuilder);
                                }
                                else
                                {
                                    getGenerator.Emit(OpCodes.Ldarg_0);
                                    getGenerator.Emit(OpCodes.Ldloc, retExHolder);
                                    if (fType.IsValueType)
                                        getGenerator.Emit(OpCodes.Box, fType);
                                    getGenerator.Emit(OpCodes.Stfld, fieldBuilder);
                                }
                            }

                            // The exception and objMap go to throwException. If that call returns,
                            // a null or genFiller placeholder is stored, so the load after the
                            // block always has a value.
                            getGenerator.BeginCatchBlock(typeof(BELTATRAException));
                            getGenerator.Emit(OpCodes.Stloc, catchExHolder);
                            getGenerator.Emit(OpCodes.Ldloc, catchExHolder);
                            getGenerator.Emit(OpCodes.Ldsfld, objMap);
                            getGenerator.EmitCall(OpCodes.Call, throwException, null);
                            if (!fType.IsPrimitiveNotPtr() && !fType.IsEnum)
                                getGenerator.Emit(OpCodes.Ldnull);
                            else
                                genFiller(getGenerator, fType);
                            getGenerator.Emit(OpCodes.Stloc, retExHolder);
                            getGenerator.EndExceptionBlock();

                            getGenerator.Emit(OpCodes.Ldloc, retExHolder);
                            getGenerator.Emit(OpCodes.Ret);
                        }
                        else if (rvo == ReferenceValueOptions.ByValuePublicFields)
                        {
                            // In ByValuePublicFields mode the getter makes no dispatcher call. For
                            // a value type whose m_ is still null, the getter returns
                            // ProxyMethod.loadDefaultValue; otherwise it unboxes the stored
                            // object. Reference types are cast straight from m_, so an unset field
                            // reads as null.
                            if (isStatic)
                            {
                                getGenerator.Emit(OpCodes.Ldsfld, fieldBuilder);
                                if (fType.IsValueType)
                                {
                                    // The first load is consumed by Brfalse_S as a null test, so
                                    // the field is loaded again for Unbox_Any. Both paths meet at
                                    // galbl with exactly one fType value on the stack.
                                    Label lbl = getGenerator.DefineLabel();
                                    getGenerator.Emit(OpCodes.Brfalse_S, lbl);
                                    getGenerator.Emit(OpCodes.Ldsfld, fieldBuilder);
                                    getGenerator.Emit(OpCodes.Unbox_Any, fType);
                                    Label galbl = getGenerator.DefineLabel();
                                    getGenerator.Emit(OpCodes.Br_S, galbl);
                                    getGenerator.MarkLabel(lbl);
                                    ProxyMethod.loadDefaultValue(getGenerator, fType);
                                    getGenerator.MarkLabel(galbl);
                                }
                                else
                                    getGenerator.Emit(OpCodes.Castclass, fType);
                            }
                            else
                            {
                                // The instance form makes the same null test, pushing this before
                                // each Ldfld.
                                getGenerator.Emit(OpCodes.Ldarg_0);
                                getGenerator.Emit(OpCodes.Ldfld, fieldBuilder);
                                if (fType.IsValueType)
                                {
                                    Label lbl = getGenerator.DefineLabel();
                                    getGenerator.Emit(OpCodes.Brfalse_S, lbl);
                                    getGenerator.Emit(OpCodes.Ldarg_0);
                                    getGenerator.Emit(OpCodes.Ldfld, fieldBuilder);
                                    getGenerator.Emit(OpCodes.Unbox_Any, fType);
                                    Label galbl = getGenerator.DefineLabel();
                                    getGenerator.Emit(OpCodes.Br_S, galbl);
                                    getGenerator.MarkLabel(lbl);
                                    ProxyMethod.loadDefaultValue(getGenerator, fType);
                                    getGenerator.MarkLabel(galbl);
                                }
                                else
                                    getGenerator.Emit(OpCodes.Castclass, fType);
                            }

                            getGenerator.Emit(OpCodes.Ret);
                        }
                        else if (rvo == ReferenceValueOptions.ByValueMappedCollection) // throw
                        {
                            // In this mode the getter throws NotImplementedException whenever it
                            // is called.
                            getGenerator.Emit(OpCodes.Newobj, notImplementedExceptionCtor);
                            getGenerator.Emit(OpCodes.Throw);
                        }

                        propBuilder.SetGetMethod(getMethodBuilder);

                        // Final fields get only a getter, which makes the property read-only.
                        if (!fi.isFinal)
                        {
                            //
                            // generate setter
                            //
                            string setMethodName = "set_" + fi.fieldName;

                            // The attributes are rebuilt from the modifiers, so the getter's
                            // NewSlot bit does not carry over. The setter makes its own isPresent
                            // check against the one-parameter signature.
                            attributes = genMethodAttributes(fi.modifiers);
                            if (!fi.isStatic)
                            {
                                if (!ProxyClass.isPresent(setMethodName, new Type[] { fType }, theClass, !fi.isStatic, fi.isPublic))
                                    attributes |= MethodAttributes.VtableLayoutMask;
                            }
                            // The setter signature is void set_Name(fType).
                            MethodBuilder setMethodBuilder = theClass.DefineMethod(setMethodName, attributes | MethodAttributes.HideBySig | MethodAttributes.SpecialName, typeof(void), new Type[] { fType });
                            setMethodBuilder.DefineParameter(1, ParameterAttributes.None, "p1");
                            ProxyClass.addMethods(setMethodName, new Type[] { fType }, theClass);

                            // The getGenerator variable is reused for the setter body.
                            getGenerator = setMethodBuilder.GetILGenerator();

                            // For a static setter the value is argument 0. For an instance setter
                            // it is argument 1, after this, which is why each value load below
                            // switches between Ldarg_0 and Ldarg_1.
                            if (rvo == ReferenceValueOptions.ByReference || fi.isStatic)
                            {
                                LocalBuilder catchExHolder = getGenerator.DeclareLocal(typeof(BELTATRAException));

                                getGenerator.BeginExceptionBlock();

                                if (isStatic)
                                {
                                    getGenerator.Emit(OpCodes.Call, getStatBeltatraDispatcher);
                                    getGenerator.Emit(OpCodes.Ldstr, NestedClassConverter.javaFullName(theClass.FullName, true));
                                }
                                else
                                {
                                    getGenerator.Emit(OpCodes.Ldarg_0);
                                    getGenerator.Emit(OpCodes.Call, checkDisposed);
                                    getGenerator.Emit(OpCodes.Ldarg_0);
                                    getGenerator.Emit(OpCodes.Ldfld, beltatraDispatcher);
                                    getGenerator.Emit(OpCodes.Ldarg_0);
                                    getGenerator.Emit(OpCodes.Ldfld, objID);
                                }
                                getGenerator.Emit(OpCodes.Ldstr, fi.fieldName);

                                // Unlike the getter, the setter pushes the Java signature for
                                // primitives as well. Every set accessor therefore receives
                                // target, field name, signature and value.
                                getGenerator.Emit(OpCodes.Ldstr, genJavaType(fi.className)); 

                                if (!fType.IsPrimitiveNotPtr())
                                {
                                    // The Type is resolved by name at run time and passed,
                                    // together with the value, to convertObjToJava. Enums are
                                    // boxed first because that call takes the value as object.
                                    if (System.Environment.Version.Major < 2)
                                        getGenerator.Emit(OpCodes.Ldstr, fType.FullName + "," + fType.Assembly.FullName + ", Culture=neutral");
                                    else
                                        getGenerator.Emit(OpCodes.Ldstr, fType.FullName + "," + fType.Assembly.FullName);

                                    getGenerator.EmitCall(OpCodes.Call, getType, null);
                                    if (isStatic)
                                        getGenerator.Emit(OpCodes.Ldarg_0);
                                    else
                                        getGenerator.Emit(OpCodes.Ldarg_1);
                                    if (fType.IsEnum)
                                        getGenerator.Emit(OpCodes.Box, fType);
                                    getGenerator.EmitCall(OpCodes.Call, convertObjToJava, null);
                                    // The converted object is the last argument to the object set
                                    // accessor.
                                    if (isStatic)
                                        getGenerator.EmitCall(OpCodes.Callvirt, setObjectStaticField, null);
                                    else
                                        getGenerator.EmitCall(OpCodes.Callvirt, setObjectInstanceField, null);

                                    // After a successful dispatch the new value is also cached in
                                    // m_, boxed for value types, so the getter's cache reflects
                                    // the last value written.
                                    if (isStatic)
                                    {
                                        getGenerator.Emit(OpCodes.Ldarg_0);
                                        if (fType.IsValueType)
                                            getGenerator.Emit(OpCodes.Box, fType);
                                        getGenerator.Emit(OpCodes.Stsfld, fieldBuilder);
                                    }
                                    else
                                    {
                                        getGenerator.Emit(OpCodes.Ldarg_0);
                                        getGenerator.Emit(OpCodes.Ldarg_1);
                                        if (fType.IsValueType)
                                            getGenerator.Emit(OpCodes.Box, fType);
                                        getGenerator.Emit(OpCodes.Stfld, fieldBuilder);
                                    }
                                }
                                else
                                {
                                    if (isStatic)
                                        getGenerator.Emit(OpCodes.Ldarg_0);
                                    else
                                        getGenerator.Emit(OpCodes.Ldarg_1);
                                    // char values are narrowed with Conv_I2 before the char set
                                    // accessor is called.
                                    if (fType == typeof(char))
                                        getGenerator.Emit(OpCodes.Conv_I2);
                                    getGenerator.EmitCall(OpCodes.Callvirt, dispatchSetCall(fType, isStatic), null);
                                }

                                // The setter's catch only forwards the exception to
                                // throwException; there is no result to fill in.
                                getGenerator.BeginCatchBlock(typeof(BELTATRAException));
                                getGenerator.Emit(OpCodes.Stloc, catchExHolder);
                                getGenerator.Emit(OpCodes.Ldloc, catchExHolder);
                                getGenerator.Emit(OpCodes.Ldsfld, objMap);
                                getGenerator.EmitCall(OpCodes.Call, throwException, null);
                                getGenerator.EndExceptionBlock();

                                getGenerator.Emit(OpCodes.Ret);
                            }
                            else if (rvo == ReferenceValueOptions.ByValuePublicFields)
                            {
                                // In ByValuePublicFields mode the setter boxes the value if needed
                                // and stores it in m_ without any dispatcher call, which matches
                                // the getter that reads m_.
                                if (isStatic)
                                {
                                    getGenerator.Emit(OpCodes.Ldarg_0);
                                    if (fType.IsValueType)
                                        getGenerator.Emit(OpCodes.Box, fType);
                                    getGenerator.Emit(OpCodes.Stsfld, fieldBuilder);
                                }
                                else
                                {
                                    getGenerator.Emit(OpCodes.Ldarg_0);
                                    getGenerator.Emit(OpCodes.Ldarg_1);
                                    if (fType.IsValueType)
                                        getGenerator.Emit(OpCodes.Box, fType);
                                    getGenerator.Emit(OpCodes.Stfld, fieldBuilder);
                                }

                                getGenerator.Emit(OpCodes.Ret);
                            }
                            else if (rvo == ReferenceValueOptions.ByValueMappedCollection)
                            {
                                // In this mode the setter throws NotImplementedException, like its
                                // getter.
                                getGenerator.Emit(OpCodes.Newobj, notImplementedExceptionCtor);
                                getGenerator.Emit(OpCodes.Throw);
                            }

                            propBuilder.SetSetMethod(setMethodBuilder);
                        }
                    }
                }
            }
            finally
            {
                generatingField = false;
            }
        }

        /// <summary>
        /// Maps a Java type name to a .NET type name string. It accepts Java keywords, one-letter
        /// descriptors, "L...;" class descriptors, '['-prefixed arrays and plain dotted names.
        /// typeName must be non-empty, because its first character is read unconditionally.
        /// </summary>
        public static string convertType(string typeName, bool isJSharpCompatible)
        {
            string responseType;
            // For arrays, the leading '[' characters are counted, the rest is converted
            // recursively, and one "[]" is appended per dimension. For example, "[[I" gives
            // numDims 2, and the base "I" becomes "System.Int32", so the result is
            // "System.Int32[][]".
            if (typeName[0] == '[')
            {
                int numDims = 0;
                for (; typeName[numDims] == '['; numDims++);
                string baseType = convertType(typeName.Substring(numDims), isJSharpCompatible);
                responseType = baseType;
                for (int dim = 0; dim < numDims; dim++)
                    responseType += "[]";
                return responseType;
            }
            else if (typeName[typeName.Length - 1] == ';' && typeName[0] == 'L')
            {
                if (typeName == "Ljava.lang.String;")
                    return "System.String";
                else
                    return NestedClassConverter.dotNetFullName(typeName.Substring(1, typeName.Length - 2), false);
            }
            else
            {
                // Java keywords and descriptor letters share their cases. byte maps to
                // System.SByte because Java bytes are signed, and the dotted java.lang.String maps
                // to System.String here.
                switch (typeName)
                {
                    case "void":
                        return "System.Void";
                    case "int":
                    case "I":
                        return "System.Int32";
                    case "short":
                    case "S":
                        return "System.Int16";
                    case "long":
                    case "J":
                        return "System.Int64";
                    case "float":
                    case "F":
                        return "System.Single";
                    case "double":
                    case "D":
                        return "System.Double";
                    case "byte":
                    case "B":
                        return "System.SByte";
                    case "char":
                    case "C":
                        return "System.Char";
                    case "boolean":
                    case "Z":
                        return "System.Boolean";
                    case "java.lang.String":
                        return "System.String";
                }
                // In J#-compatible mode, proxies for java.* and javax.* live under a "beltatra" prefix.
                // For example, "java.util.Map" becomes "jnbjava.util.Map". Other names pass
                // through unchanged.
                if (isJSharpCompatible)
                {
                    if (typeName.StartsWith("java.") || typeName.StartsWith("javax."))
                        return "beltatra" + typeName;
                }

                return typeName;
            }
        }

        /// <summary>
        /// Produces the Java signature string passed to the dispatcher. Keywords and letters become
        /// the single descriptor letter, and array descriptors pass through unchanged. Any other
        /// name is wrapped as "L" + name + ";" with its dots kept, so "int" gives "I" and
        /// "java.lang.String" gives "Ljava.lang.String;".
        /// </summary>
        private static string genJavaType(string typeName)
        {
            switch (typeName)
            {
                case "int":
                case "I":
                    return "I";
                case "short":
                case "S":
                    return "S";
                case "long":
                case "J":
                    return "J";
                case "float":
                case "F":
                    return "F";
                case "double":
                case "D":
                    return "D";
                case "byte":
                case "B":
                    return "B";
                case "char":
                case "C":
                    return "C";
                case "boolean":
                case "Z":
                    return "Z";
                default:
                    if (typeName[0] == '[')
                        return typeName;
                    break;
            }
               
            return "L" + typeName + ";";
        }

        /// <summary>
        /// Translates Java modifier strings into MethodAttributes, ignoring strings it does not
        /// recognise. With no access keyword, Assembly is added. Non-static methods get Virtual.
        /// For example, {"public","static","final"} yields Public | Static | Final, and {"final"}
        /// yields Assembly | Final | Virtual.
        /// </summary>
        private static MethodAttributes genMethodAttributes(string[] modifiers)
        {
            // PrivateScope is zero, so the result is built entirely from the matched modifiers and
            // the two defaults applied after the loop.
            MethodAttributes attributes = MethodAttributes.PrivateScope;
            bool default_access = true;
            bool is_static = false;
            for (int i = 0; i < modifiers.Length; i++)
            {
                switch (modifiers[i])
                {
                    case "public":
                        attributes |= MethodAttributes.Public;
                        default_access = false;
                        break;					
                    case "private":
                        attributes |= MethodAttributes.Private;
                        default_access = false;
                        break;
                    case "protected":
                        attributes |= MethodAttributes.Family;
                        default_access = false;
                        break;
                    case "abstract":
                        attributes |= MethodAttributes.Abstract;
                        break;
                    case "final":
                        attributes |= MethodAttributes.Final;
                        break;
                    case "static":
                        attributes |= MethodAttributes.Static;
                        is_static = true;
                        break;
                }
            }

            if (default_access)
                attributes |= MethodAttributes.Assembly;

            if (!is_static)
                attributes |= MethodAttributes.Virtual;
            else
                attributes &= ~MethodAttributes.Virtual;

            return attributes;
        }

        /// <summary>
        /// Field counterpart of genMethodAttributes, with the same access handling and Assembly as
        /// the default. final becomes Literal, static becomes Static, and there is no Virtual step.
        /// For example, {"public","static","final"} yields Public | Static | Literal.
        /// </summary>
        private static FieldAttributes genFieldAttributes(string[] modifiers)
        {
            FieldAttributes attributes = FieldAttributes.PrivateScope;
            bool default_access = true;
            for (int i = 0; i < modifiers.Length; i++)
            {
                switch (modifiers[i])
                {
                    case "public":
                        attributes |= FieldAttributes.Public;
                        default_access = false;
                        break;					
                    case "private":
                        attributes |= FieldAttributes.Private;
                        default_access = false;
                        break;
                    case "protected":
                        attributes |= FieldAttributes.Family;
                        default_access = false;
                        break;
                    case "final":
                        attributes |= FieldAttributes.Literal;
                        break;
                    case "static":
                        attributes |= FieldAttributes.Static;
                        break;
                }
            }

            if (default_access)
                attributes |= FieldAttributes.Assembly;

            return attributes;
        }

        /// <summary>
        /// Selects the typed get accessor by the .NET type's full name after javaFullName. Each
        /// primitive name maps to its static or instance accessor, and any other name falls back to
        /// the object accessors. For example, typeof(double) with isStatic false gives
        /// getDoubleInstanceField.
        /// </summary>
        private static MethodInfo dispatchGetCall(Type returnType, bool isStatic)
        {
            switch (NestedClassConverter.javaFullName(returnType.FullName))
            {
                case "System.Int32":
                    if (isStatic)
                        return getIntStaticField;
                    else
                        return getIntInstanceField;
                case "System.Int16":
                    if (isStatic)
                        return getShortStaticField;
                    else
                        return getShortInstanceField;
                case "System.Int64":
                    if (isStatic)
                        return getLongStaticField;
                    else
                        return getLongInstanceField;
                case "System.Single":
                    if (isStatic)
                        return getFloatStaticField;
                    else
                        return getFloatInstanceField;
                case "System.Double":
                    if (isStatic)
                        return getDoubleStaticField;
                    else
                        return getDoubleInstanceField;
                case "System.SByte":
                    if (isStatic)
                        return getByteStaticField;
                    else
                        return getByteInstanceField;
                case "System.Char":
                    if (isStatic)
                        return getCharStaticField;
                    else
                        return getCharInstanceField;
                case "System.Boolean":
                    if (isStatic)
                        return getBooleanStaticField;
                    else
                        return getBooleanInstanceField;
                default:
                    if (isStatic)
                        return getObjectStaticField;
                    else
                        return getObjectInstanceField;
            }
        }

        /// <summary>
        /// Applies the same mapping as dispatchGetCall to the set accessors, keyed on the
        /// property's value type.
        /// </summary>
        private static MethodInfo dispatchSetCall(Type returnType, bool isStatic)
        {
            switch (NestedClassConverter.javaFullName(returnType.FullName))
            {
                case "System.Int32":
                    if (isStatic)
                        return setIntStaticField;
                    else
                        return setIntInstanceField;
                case "System.Int16":
                    if (isStatic)
                        return setShortStaticField;
                    else
                        return setShortInstanceField;
                case "System.Int64":
                    if (isStatic)
                        return setLongStaticField;
                    else
                        return setLongInstanceField;
                case "System.Single":
                    if (isStatic)
                        return setFloatStaticField;
                    else
                        return setFloatInstanceField;
                case "System.Double":
                    if (isStatic)
                        return setDoubleStaticField;
                    else
                        return setDoubleInstanceField;
                case "System.SByte":
                    if (isStatic)
                        return setByteStaticField;
                    else
                        return setByteInstanceField;
                case "System.Char":
                    if (isStatic)
                        return setCharStaticField;
                    else
                        return setCharInstanceField;
                case "System.Boolean":
                    if (isStatic)
                        return setBooleanStaticField;
                    else
                        return setBooleanInstanceField;
                default:
                    if (isStatic)
                        return setObjectStaticField;
                    else
                        return setObjectInstanceField;
            }
        }

        /// <summary>
        /// Pushes the value returned after a caught BELTATRAException. Numeric types and bool get a
        /// zero of the matching width, enums get 0, and anything else gets null. Long needs Conv_I8
        /// after Ldc_I4_0 so that the stack holds an int64.
        /// </summary>
        private static void genFiller(ILGenerator generator, Type returnType)
        {
            switch (NestedClassConverter.javaFullName(returnType.FullName))
            {
                case "System.Int32":
                    generator.Emit(OpCodes.Ldc_I4_0);
                    break;
                case "System.Int16":
                    generator.Emit(OpCodes.Ldc_I4_0);
                    break;
                case "System.Int64":
                    generator.Emit(OpCodes.Ldc_I4_0);
                    generator.Emit(OpCodes.Conv_I8);
                    break;
                case "System.Single":
                    generator.Emit(OpCodes.Ldc_R4, 0F);
                    break;
                case "System.Double":
                    generator.Emit(OpCodes.Ldc_R8, 0D);
                    break;
                case "System.SByte":
                    generator.Emit(OpCodes.Ldc_I4_0);
                    break;
                case "System.Char":
                    // char uses the constant 32, the code of a space character, rather than zero.
                    generator.Emit(OpCodes.Ldc_I4_S, (byte)32);
                    break;
                case "System.Boolean":
                    generator.Emit(OpCodes.Ldc_I4_0);
                    break;
                default:
                    if (returnType.IsEnum)
                        generator.Emit(OpCodes.Ldc_I4_0);
                    else
                        generator.Emit(OpCodes.Ldnull);
                    break;
            }
        }

        /// <summary>
        /// Builds the verbose log text: name, class and the formatted attribute set on separate
        /// tab-indented lines. The attribute value is passed to ProxyClass.attributeStr as an int.
        /// </summary>
        private static string summaryStr(string name, string type, MethodAttributes modifiers)
        {
            return "name = " + name + "\r\n\t\tclass = " + type + "\r\n\t\tattrbutes = " + ProxyClass.attributeStr(typeof(MethodAttributes), (int)modifiers);
        }
        
        /// <summary>
        /// Parses a literal string for a Java primitive keyword into the boxed .NET value. byte
        /// parses as sbyte, and char parses a numeric code and casts it, so "65" gives 'A'. Any
        /// other class name returns null, and malformed input throws from the Parse call.
        /// </summary>
        private static object convertInitializer(string className, string valueStr)
        {
            switch (className)
            {
                case "int":
                    return int.Parse(valueStr);
                case "short":
                    return short.Parse(valueStr);
                case "long":
                    return long.Parse(valueStr);
                case "float":
                    return float.Parse(valueStr);
                case "double":
                    return double.Parse(valueStr);
                case "char":
                    int charVal = int.Parse(valueStr);
                    return (char)charVal;
                case "byte":
                    return sbyte.Parse(valueStr);
                case "boolean":
                    return bool.Parse(valueStr);
            }

            return null;

        }

        /// <summary>
        /// Returns true when javaLangType names the opposite scheme to
        /// ObjectHelper.IsJSharpCompatible: jnbjava in non-J# mode, or java in J# mode. An unknown
        /// kind returns false, and the caller tests for unknown separately.
        /// </summary>
        private static bool langTypesDontAgree()
        {
            if ((!ObjectHelper.IsJSharpCompatible && (javaLangType == JavaLangType.jnbjava)) || 
                (ObjectHelper.IsJSharpCompatible && (javaLangType == JavaLangType.java)))
                return true;

            return false;
        }

        /// <summary>
        /// Adds a static JavaClass property. Its getter asks the Java side for
        /// java.lang.Class.forName on this type's Java name and converts the result to the
        /// java.lang.Class proxy type. Interfaces get the property on their Constants builder. Only
        /// ByReference produces a working body.
        /// </summary>
        public static void genClassLiteral(TypeBuilder theClass, ReferenceValueOptions rvo)
        {
            string typeName = theClass.FullName;
            // javaLangClass is resolved under the jnbjava or the java name, depending on the
            // current J# compatibility mode.
            if (javaLangType == ProxyField.JavaLangType.unknown || langTypesDontAgree())
            {
                if (ObjectHelper.IsJSharpCompatible)
                    javaLangClass = ProxyClass.getType("jnbjava.lang.Class");
                else
                    javaLangClass = ProxyClass.getType("java.lang.Class");
            }

            if (theClass.IsInterface)
            {
                string consts = NestedClassConverter.javaFullName(theClass.FullName, true) + "Constants";
                theClass = (TypeBuilder)ProxyClass.typeBuilders[consts];
            }

            PropertyBuilder props = theClass.DefineProperty("JavaClass", PropertyAttributes.None, javaLangClass, Type.EmptyTypes);

            string getMethodName = "get_JavaClass";
            // FamANDAssem (2) and Family (4) together set the access bits to 6, which is the value
            // of MethodAttributes.Public.
            MethodBuilder getMethod = theClass.DefineMethod(getMethodName, MethodAttributes.FamANDAssem | MethodAttributes.Family | MethodAttributes.Static | MethodAttributes.HideBySig | MethodAttributes.SpecialName, javaLangClass, Type.EmptyTypes);
            ProxyClass.addMethods(getMethodName, Type.EmptyTypes, theClass);

            ILGenerator ilg = getMethod.GetILGenerator();

            if (rvo == ReferenceValueOptions.ByReference)
            {
                // The declaration order fixes the local indices used by the short opcodes below: 0
                // raw result, 1 caught exception, 2 return value, 3 string[] signature, 4 object[]
                // arguments. Reordering these declarations changes what Stloc_0 to Stloc_3 refer
                // to.
                ilg.DeclareLocal(typeof(object));
                ilg.DeclareLocal(typeof(BELTATRAException));
                ilg.DeclareLocal(javaLangClass);
                ilg.DeclareLocal(typeof(string[]));
                LocalBuilder objArrLoc = ilg.DeclareLocal(typeof(object[]));

                ilg.BeginExceptionBlock();

                // The stack for objectStaticCall is: dispatcher, "java.lang.Class", "forName", a
                // one-element signature array holding "Ljava.lang.String;", and a one-element
                // argument array holding this type's Java name.
                ilg.Emit(OpCodes.Call, getStatBeltatraDispatcher);
                ilg.Emit(OpCodes.Ldstr, "java.lang.Class");
                ilg.Emit(OpCodes.Ldstr, "forName");
                ilg.Emit(OpCodes.Ldc_I4_1);
                ilg.Emit(OpCodes.Newarr, typeof(string));
                ilg.Emit(OpCodes.Stloc_3);
                ilg.Emit(OpCodes.Ldloc_3);
                ilg.Emit(OpCodes.Ldc_I4_0);
                ilg.Emit(OpCodes.Ldstr, "Ljava.lang.String;");
                ilg.Emit(OpCodes.Stelem_Ref);
                ilg.Emit(OpCodes.Ldloc_3);
                ilg.Emit(OpCodes.Ldc_I4_1);
                ilg.Emit(OpCodes.Newarr, typeof(object));
                ilg.Emit(OpCodes.Stloc_S, objArrLoc);
                ilg.Emit(OpCodes.Ldloc_S, objArrLoc);
                ilg.Emit(OpCodes.Ldc_I4_0);
                ilg.Emit(OpCodes.Ldstr, NestedClassConverter.javaFullName(typeName, false));
                ilg.Emit(OpCodes.Stelem_Ref);
                ilg.Emit(OpCodes.Ldloc_S, objArrLoc);
                ilg.Emit(OpCodes.Callvirt, objectStaticCall);
                ilg.Emit(OpCodes.Stloc_0);

                // convertObjFromJava gets a null owner because the call is static, then the Type
                // looked up from javaLangClass.FullName, then the raw result from local 0.
                ilg.Emit(OpCodes.Ldnull);
                ilg.Emit(OpCodes.Ldstr, javaLangClass.FullName);
                ilg.EmitCall(OpCodes.Call, getType, null);
                ilg.Emit(OpCodes.Ldloc_0);
                ilg.EmitCall(OpCodes.Call, convertObjFromJava, null);
                ilg.Emit(OpCodes.Castclass, javaLangClass);

                ilg.Emit(OpCodes.Stloc_2);

                // On a BELTATRAException the getter forwards it with objMap to throwException and
                // returns null if that call returns.
                ilg.BeginCatchBlock(typeof(BELTATRAException));
                ilg.Emit(OpCodes.Stloc_1);
                ilg.Emit(OpCodes.Ldloc_1);
                ilg.Emit(OpCodes.Ldsfld, objMap);
                ilg.EmitCall(OpCodes.Call, throwException, null);

                ilg.Emit(OpCodes.Ldnull);
                ilg.Emit(OpCodes.Stloc_2);

                ilg.EndExceptionBlock();

                ilg.Emit(OpCodes.Ldloc_2);
                ilg.Emit(OpCodes.Ret);
            }
            else
            {
                // Modes other than ByReference get a throwing body, and the method returns before
                // SetGetMethod is reached.
                ilg.Emit(OpCodes.Newobj, notImplementedExceptionCtor);
                ilg.Emit(OpCodes.Throw);
                return;
            }

            props.SetGetMethod(getMethod);
        }

        /// <summary>
        /// Emits the Ldind opcode that reads a value of the given primitive type through an address
        /// on the stack. Signed integers use I1 to I8, unsigned U1 to U4, float R4, double R8, char
        /// U2 and bool I1. Any other type emits nothing.
        /// </summary>
        private static void generateLoadIndexed(ILGenerator generator, Type type)
        {
            if (type == typeof(sbyte))
            {
                generator.Emit(OpCodes.Ldind_I1);
                return;
            }
            if (type == typeof(short))
            {
                generator.Emit(OpCodes.Ldind_I2);
                return;
            }
            if (type == typeof(int))
            {
                generator.Emit(OpCodes.Ldind_I4);
                return;
            }
            if (type == typeof(long))
            {
                generator.Emit(OpCodes.Ldind_I8);
                return;
            }
            if (type == typeof(byte))
            {
                generator.Emit(OpCodes.Ldind_U1);
                return;
            }
            if (type == typeof(ushort))
            {
                generator.Emit(OpCodes.Ldind_U2);
                return;
            }
            if (type == typeof(uint))
            {
                generator.Emit(OpCodes.Ldind_U4);
                return;
            }
            if (type == typeof(float))
            {
                generator.Emit(OpCodes.Ldind_R4);
                return;
            }
            if (type == typeof(double))
            {
                generator.Emit(OpCodes.Ldind_R8);
                return;
            }
            if (type == typeof(char))
            {
                generator.Emit(OpCodes.Ldind_U2);
                return;
            }
            if (type == typeof(bool))
            {
                generator.Emit(OpCodes.Ldind_I1);
                return;
            }
        }
    }
}
