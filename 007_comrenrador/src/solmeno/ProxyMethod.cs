/*
 * Emits .NET proxy methods, through Reflection.Emit, for Java methods described by
 * BELTATRAMethodInfo records. generate converts the Java parameter and return type names to .NET
 * types, maps the Java modifiers to MethodAttributes, and defines the method on the TypeBuilder,
 * or on a companion "Constants" builder for static interface members. It then registers the method
 * with ProxyClass.addMethods. Depending on ReferenceValueOptions and the kind of method, the body
 * is a JavaBeans-style accessor pair over a private object field, a stub that throws
 * NotImplementedException, no body at all, or IL that packs the arguments into arrays, calls a
 * typed IJNBDispatcher method and converts the result back. The reflection handles used by the
 * emitted IL are resolved once in static fields, and the public generatingMethod flag is true only
 * while generate is running.
 */
#region Using Directives

using System;
using System.Collections;
using System.Reflection;
using System.Reflection.Emit;
using com.renrador.obrabex;

#endregion

namespace com.renrador.solmeno {
	/// <summary>
	/// Has only static members; the abstract modifier and the private constructor together keep
	/// other code from creating an instance.
	/// </summary>
	public abstract class ProxyMethod {
		
		//************
		// statics
		//************


        private static System.Type stringArrType = typeof(string[]);
        /// <summary>
        /// Together with stringArrType above, these are the cached array types for the two locals
        /// in each dispatching body: one holds the Java signature strings and the other the boxed
        /// arguments.
        /// </summary>
        private static System.Type objectArrType = typeof(object[]);
        /// <summary>
        /// Non-public instance field of ObjectWrapper that holds the target of the dispatch call.
        /// An instance body calls checkDisposed first, then loads this field from this.
        /// </summary>
        private static System.Reflection.FieldInfo beltatraDispatcher = 
            typeof(com.renrador.obrabex.ObjectWrapper).GetField(
                    "beltatraDispatcher", 
                    BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// Static dispatcher property used by static method bodies. Static initializers run in
        /// textual order, so this field must stay above getStatBeltatraDispatcher, which reads it;
        /// if the order were reversed, the type initializer would fail.
        /// </summary>
        private static System.Reflection.PropertyInfo statBeltatraDispatcher = 
            typeof(com.renrador.obrabex.ObjectWrapper).GetProperty(
                    "statBeltatraDispatcher", 
                    BindingFlags.Static | BindingFlags.NonPublic);
        /// <summary>
        /// GetGetMethod(true) also returns a non-public getter. The call opcode emitted for static
        /// bodies needs this MethodInfo, not the PropertyInfo.
        /// </summary>
        private static System.Reflection.MethodInfo getStatBeltatraDispatcher = 
            statBeltatraDispatcher.GetGetMethod(true);

        /// <summary>
        /// Converts the boxed argument array just before dispatch; its result becomes the last
        /// argument of the IJNBDispatcher call.
        /// </summary>
        private static System.Reflection.MethodInfo convertParamsToJava = 
            typeof(com.renrador.obrabex.ObjectWrapper).GetMethod(
                                "convertParamsToJava",
                                BindingFlags.Static | BindingFlags.NonPublic);
        /// <summary>
        /// Exception type caught by the handler around every dispatch, looked up by name through
        /// ProxyClass.getType.
        /// </summary>
        private static System.Type beltatraException = 
            ProxyClass.getType("com.renrador.obrabex.BELTATRAException");
        /// <summary>
        /// Called from the catch block with the caught exception and objMap.
        /// </summary>
        private static System.Reflection.MethodInfo throwException = 
            typeof(ExceptionFactory).GetMethod("throwException");
        /// <summary>
        /// Static map of ObjectWrapper, pushed as the second argument of throwException.
        /// </summary>
        private static System.Reflection.FieldInfo objMap = 
            typeof(com.renrador.obrabex.ObjectWrapper).GetField(
                "objMap", BindingFlags.Static | BindingFlags.NonPublic);
        /// <summary>
        /// Type.GetType(string), called at run time on the assembly-qualified name of a
        /// non-primitive return type so that convertObjFromJava receives a Type object.
        /// </summary>
        private static System.Reflection.MethodInfo getType = 
            typeof(System.Type).GetMethod("GetType", new System.Type[]{typeof(System.String)});

        /// <summary>
        /// The (ObjectWrapper, Type, object) overload is selected explicitly by signature. generate
        /// passes this (or null for static methods), the resolved return Type and the raw
        /// dispatcher result.
        /// </summary>
        private static System.Reflection.MethodInfo convertObjFromJava = 
            typeof(com.renrador.obrabex.ObjectWrapper).
            GetMethod("convertObjFromJava", 
                  System.Reflection.BindingFlags.Static 
                | System.Reflection.BindingFlags.NonPublic, 
                  null,
                  new Type[] { 
                        typeof(com.renrador.obrabex.ObjectWrapper), 
                        typeof(System.Type), 
                        typeof(object) }, 
                  null);
        /// <summary>
        /// Public field that an instance body passes as the dispatcher's second argument, in the
        /// slot where a static body passes the class name.
        /// </summary>
        private static System.Reflection.FieldInfo objID = 
            typeof(com.renrador.obrabex.ObjectWrapper).GetField("objID");




        /// <summary>
        /// Called on this before the dispatcher field is read, so every instance dispatch first
        /// runs ObjectWrapper's disposal check.
        /// </summary>
        private static System.Reflection.MethodInfo checkDisposed = 
            typeof(com.renrador.obrabex.ObjectWrapper).GetMethod(
                    "checkDisposed", 
                    BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// Parameterless constructor used by the stub bodies that throw NotImplementedException.
        /// </summary>
        private static System.Reflection.ConstructorInfo notImplementedExceptionCtor = 
            typeof(NotImplementedException).GetConstructor(new System.Type[0]);
		/// <summary>
		/// Must stay above obsoleteAttribute, because that field's initializer passes this
		/// constructor to CustomAttributeBuilder and reads it in textual order.
		/// </summary>
		private static System.Reflection.ConstructorInfo obsoleteAttributeCtor = 
			typeof(ObsoleteAttribute).GetConstructor(new System.Type[]{typeof(string)});
		/// <summary>
		/// A single attribute builder shared by every stub method; its message text is the Messages
		/// entry PROXYMETHOD_1.
		/// </summary>
		private static System.Reflection.Emit.CustomAttributeBuilder obsoleteAttribute = 
            new CustomAttributeBuilder(
                obsoleteAttributeCtor, 
                new object[] { 
                    com.renrador.obrabex.Messages.getMessage("PROXYMETHOD_1") });

        // useful for affecting the behavior of methods 
        // that need to execute stuff before the invocation of beltatraDispatcher for the sake of increased speed.
        public static bool generatingMethod = false;


        /// <summary>
        /// IJNBDispatcher entry points, one static and one virtual for each return kind: void, int,
        /// short, long, float, double, byte, char, boolean and object. dispatchCall chooses among
        /// them. The object pair also serves every return type that is neither primitive nor void.
        /// </summary>
        private static System.Reflection.MethodInfo voidVirtualCall = 
            typeof(IJNBDispatcher).GetMethod("voidVirtualCall");
        private static System.Reflection.MethodInfo voidStaticCall = 
            typeof(IJNBDispatcher).GetMethod("voidStaticCall");
        private static System.Reflection.MethodInfo intVirtualCall =   
            typeof(IJNBDispatcher).GetMethod("intVirtualCall");
        private static System.Reflection.MethodInfo intStaticCall =    
            typeof(IJNBDispatcher).GetMethod("intStaticCall");
        private static System.Reflection.MethodInfo shortVirtualCall = 
            typeof(IJNBDispatcher).GetMethod("shortVirtualCall");
        private static System.Reflection.MethodInfo shortStaticCall =  
            typeof(IJNBDispatcher).GetMethod("shortStaticCall");
        private static System.Reflection.MethodInfo longVirtualCall =  
            typeof(IJNBDispatcher).GetMethod("longVirtualCall");
        private static System.Reflection.MethodInfo longStaticCall =   
            typeof(IJNBDispatcher).GetMethod("longStaticCall");
        private static System.Reflection.MethodInfo floatVirtualCall =  
            typeof(IJNBDispatcher).GetMethod("floatVirtualCall");
        private static System.Reflection.MethodInfo floatStaticCall =   
            typeof(IJNBDispatcher).GetMethod("floatStaticCall");
        private static System.Reflection.MethodInfo doubleVirtualCall =  
            typeof(IJNBDispatcher).GetMethod("doubleVirtualCall");
        private static System.Reflection.MethodInfo doubleStaticCall =   
            typeof(IJNBDispatcher).GetMethod("doubleStaticCall");
        private static System.Reflection.MethodInfo byteVirtualCall = 
            typeof(IJNBDispatcher).GetMethod("byteVirtualCall");
        private static System.Reflection.MethodInfo byteStaticCall =   
            typeof(IJNBDispatcher).GetMethod("byteStaticCall");
        private static System.Reflection.MethodInfo charVirtualCall = 
            typeof(IJNBDispatcher).GetMethod("charVirtualCall");
        private static System.Reflection.MethodInfo charStaticCall =  
            typeof(IJNBDispatcher).GetMethod("charStaticCall");
        private static System.Reflection.MethodInfo booleanVirtualCall =  
            typeof(IJNBDispatcher).GetMethod("booleanVirtualCall");
        private static System.Reflection.MethodInfo booleanStaticCall =   
            typeof(IJNBDispatcher).GetMethod("booleanStaticCall");
        private static System.Reflection.MethodInfo objectVirtualCall = 
            typeof(IJNBDispatcher).GetMethod("objectVirtualCall");
        private static System.Reflection.MethodInfo objectStaticCall =    
            typeof(IJNBDispatcher).GetMethod("objectStaticCall");

        /// <summary>
        /// Private, so instances can only be created from inside this class.
        /// </summary>
        private ProxyMethod() {
        }

        /// <summary>
        /// Treats a method as a JavaBeans getter when its name is "get" followed by at least one
        /// character and it takes no parameters; baseString receives the rest, so getName gives
        /// Name and a method named just get is rejected. Static methods are not excluded here, but
        /// generate only calls this for instance methods.
        /// </summary>
        private static bool isGetter(BELTATRAMethodInfo theMethod, out string baseString) {
            string name = theMethod.methodName;
            if (name.StartsWith("get")) {
                if (name.Length > 3) {
                    if (theMethod.paramClasses.Length == 0) {
                        baseString = name.Substring(3);
                        return true;
                    }
                }
            }
            // Every false path assigns null to baseString, so generate can test fieldName for null
            // after the call.
            baseString = null;
            return false;
        }

        /// <summary>
        /// Same test for setters: a name of "set" plus at least one character, an instance method,
        /// and exactly one parameter. setValue(int) gives Value, while set(), a static setX, or
        /// setX(a, b) yield false and null.
        /// </summary>
        private static bool isSetter(BELTATRAMethodInfo theMethod, out string baseString) {
            string name = theMethod.methodName;
            if (name.StartsWith("set")) {
                if (name.Length > 3) {
                    if (!theMethod.isStatic) {
                        if (theMethod.paramClasses.Length == 1) {
                            baseString = name.Substring(3);
                            return true;
                        }
                    }
                }
            }
            baseString = null;
            return false;
        }


        /// <summary>
        /// Emits one proxy member, or a getter and setter pair, for mi on theClass. rvo decides
        /// whether the body is a JavaBeans accessor pair, a throwing stub or a dispatching body. If
        /// a base name is already in emittedBackingField, the method returns without emitting
        /// anything; so when the same table is passed for every method of a class, the second of
        /// getX and setX adds nothing.
        /// </summary>
        public static void generate(
                TypeBuilder theClass, BELTATRAMethodInfo mi, bool verbose,
                bool noSupporting, bool isJSharpCompatible, ReferenceValueOptions rvo,
                System.Collections.Hashtable emittedBackingField) 
        {
            // Set before the try so that the finally clears it on every exit, including the early
            // returns below and any exception.
            generatingMethod = true;
            try {

                if (mi.methodName.IndexOf('$') != -1) { // omit inner class methods
                    return;
                }
   
                Type[] paramTypes = null;
                bool needSubstituteProxy = false;
                // genParamTypes throws NeedSubstituteProxyException when any parameter type cannot
                // be resolved. paramTypes then stays null, and with noSupporting set the method is
                // dropped just below.
                try {
                    paramTypes = genParamTypes(mi.paramClasses, noSupporting, isJSharpCompatible);
                } catch (NeedSubstituteProxyException) {
                    needSubstituteProxy = true;
                }
                // The return type name goes only through convertFromJavaType before the lookup;
                // for example "[I" becomes System.Int32[].
                Type returnType = ProxyClass.getType(
                        convertFromJavaType(mi.returnClass, isJSharpCompatible)
                        );

                // Access level, static, final and abstract come from the Java modifier strings;
                // see genMethodAttributes.
                System.Reflection.MethodAttributes attrs = genMethodAttributes(mi.modifiers);


                // The exclusion log line prints mi.paramClasses, the Java names, because
                // paramTypes is null on this path.
                if (noSupporting) {
                    if (needSubstituteProxy) {
                        if (verbose)
                            obrabex.StandardIO.Out.WriteLine(
                                    "\t***Excluding method: " + 
                                    summaryStr(mi.methodName, returnType, mi.paramClasses, attrs)
                                    );
                        return;
                    }
                }


                // When ProxyClass.isPresent reports no match, an instance method gets NewSlot as
                // well as Virtual, so it opens its own vtable slot. Otherwise it is only Virtual
                // and therefore overrides a matching inherited virtual method. Static methods get
                // neither flag.
                if (!mi.isStatic && !ProxyClass.isPresent(mi.methodName, paramTypes, theClass,
                                !mi.isStatic, mi.isPublic)) {
                    attrs |= MethodAttributes.NewSlot;
                    attrs |= MethodAttributes.Virtual;
                } else {
                    if (!mi.isStatic) {
                        attrs |= MethodAttributes.Virtual;
                    }
                }


                if (verbose) {
                    obrabex.StandardIO.Out.WriteLine("\tmethod: " + summaryStr(mi.methodName, returnType, paramTypes, attrs));
                }
                string fieldName = null;
                string fieldCheckName = null;
                // JavaBeans by-value mode on a class. A getX or setX instance method becomes a
                // pair of local accessors over a private object field, and neither accessor calls
                // into Java.
                if (!theClass.IsInterface && !mi.isStatic && rvo == ReferenceValueOptions.ByValueJavaBeans) {
                    // The || short-circuits: isSetter runs only when isGetter fails, so at most
                    // one of fieldName and fieldCheckName ends up non-null, and that one selects
                    // the branch below.
                    if (isGetter(mi, out fieldName) || isSetter(mi, out fieldCheckName)) {
                        FieldBuilder mBuilder = null;
                        if (fieldName != null) {
                            // The first of getX or setX that is seen defines the field m_X and
                            // both accessors. A later method with the same base name finds the
                            // entry and returns, emitting nothing.
                            if (!emittedBackingField.Contains(fieldName)) {
                                mBuilder = theClass.DefineField("m_" + fieldName, typeof(object), FieldAttributes.Private);
                                emittedBackingField[fieldName] = mBuilder;
                            } else {
                                return;
                            }
                            string jmName = "get" + fieldName;
                            // The getter keeps the Java method's own return type and its empty
                            // parameter list.
                            MethodBuilder jMBuilder = theClass.DefineMethod(jmName, attrs, returnType, paramTypes);
                            bool varArgs = mi.isVarArgs;
                            int paramsTypesLength = paramTypes.Length;
                            
                            // DefineParameter positions start at 1, because 0 is the return value.
                            // When mi is varargs, the last parameter gets ParamArrayAttribute. A
                            // getter has no parameters, so this loop does not run.
                            for (int i = 1; i <= paramsTypesLength; i++) {
                                if ((i == paramsTypesLength) && (varArgs == true)) {
                                    ParameterBuilder thisParamBuilder = jMBuilder.DefineParameter(paramsTypesLength, ParameterAttributes.None, mi.paramNames[i - 1]);
                                    CustomAttributeBuilder cabuilder = new CustomAttributeBuilder(typeof(ParamArrayAttribute).GetConstructor(Type.EmptyTypes), new object[0]);
                                    thisParamBuilder.SetCustomAttribute(cabuilder);
                                } else {
                                    jMBuilder.DefineParameter(i, ParameterAttributes.None, mi.paramNames[i - 1]);
                                }
                            }
                            ProxyClass.addMethods(jmName, paramTypes, theClass);
                            ILGenerator jmGenerator = jMBuilder.GetILGenerator();
                            // Getter IL: load the backing field. For a value type, a null field
                            // branches to the default from loadDefaultValue; otherwise the field
                            // is reloaded and unboxed. For example, an int property that was never
                            // set returns 0.
                            jmGenerator.Emit(OpCodes.Ldarg_0);
                            jmGenerator.Emit(OpCodes.Ldfld, mBuilder);
                            if (returnType.IsValueType) {
                                Label equalBranch = jmGenerator.DefineLabel();
                                jmGenerator.Emit(OpCodes.Brfalse_S, equalBranch);
                                jmGenerator.Emit(OpCodes.Ldarg_0);
                                jmGenerator.Emit(OpCodes.Ldfld, mBuilder);
                                jmGenerator.Emit(OpCodes.Unbox_Any, returnType);
                                Label unequalBranch = jmGenerator.DefineLabel();
                                jmGenerator.Emit(OpCodes.Br_S, unequalBranch);
                                jmGenerator.MarkLabel(equalBranch);
                                loadDefaultValue(jmGenerator, returnType);
                                jmGenerator.MarkLabel(unequalBranch);
                            } else {
                                // castclass lets null through, so an unset reference property
                                // reads as null; a stored object of another type throws
                                // InvalidCastException.
                                jmGenerator.Emit(OpCodes.Castclass, returnType);
                            }
                            jmGenerator.Emit(OpCodes.Ret);

                            // The setter takes the getter's return type as its only parameter and
                            // returns void. paramTypes and returnType are overwritten here, which
                            // is harmless because this branch ends in return.
                            string jsName = "set" + fieldName;
                            paramTypes = new System.Type[] { returnType };
                            returnType = typeof(void);
                            MethodBuilder jSBuilder = theClass.DefineMethod(jsName, attrs, returnType, paramTypes);
                            varArgs = mi.isVarArgs;
                            paramsTypesLength = paramTypes.Length;

                            // With a single parameter, it is named p1 in the varargs case or when
                            // mi has no parameter names (a getter has none). Otherwise mi's first
                            // parameter name is reused.
                            for (int i = 1; i <= paramsTypesLength; i++) {
                                if ((i == paramsTypesLength) && (varArgs == true)) {
                                    ParameterBuilder thisParamBuilder = jSBuilder.DefineParameter(paramsTypesLength, ParameterAttributes.None, "p" + i);
                                    CustomAttributeBuilder cabuilder = new CustomAttributeBuilder(typeof(ParamArrayAttribute).GetConstructor(Type.EmptyTypes), new object[0]);
                                    thisParamBuilder.SetCustomAttribute(cabuilder);
                                } else {
                                    if (((i - 1) < mi.paramNames.Length)) {
                                        jSBuilder.DefineParameter(i, ParameterAttributes.None, mi.paramNames[i - 1]);
                                    } else {
                                        jSBuilder.DefineParameter(i, ParameterAttributes.None, "p" + i);
                                    }
                                }
                            }
                            ProxyClass.addMethods(jsName, paramTypes, theClass);
                            jmGenerator = jSBuilder.GetILGenerator();
                            // Setter IL: push this and the value, box a value type (a reference
                            // goes through castclass to object), then store into the backing
                            // field.
                            jmGenerator.Emit(OpCodes.Ldarg_0);
                            jmGenerator.Emit(OpCodes.Ldarg_1);
                            if (paramTypes[0].IsValueType) {
                                jmGenerator.Emit(OpCodes.Box, paramTypes[0]);
                            } else {
                                jmGenerator.Emit(OpCodes.Castclass, typeof(object));
                            }
                            jmGenerator.Emit(OpCodes.Stfld, mBuilder);
                            jmGenerator.Emit(OpCodes.Ret);

                        } else {
                            // Setter-first case. It uses the same backing-field rule as the getter
                            // branch, keyed by the setter's base name.
                            if (!emittedBackingField.Contains(fieldCheckName)) {
                                mBuilder = theClass.DefineField("m_" + fieldCheckName, typeof(object), FieldAttributes.Private);
                                emittedBackingField[fieldCheckName] = mBuilder;
                            } else {
                                return;
                            }
                            string jmName = "set" + fieldCheckName;
                            // The set accessor keeps mi's declared return type and its single
                            // parameter type unchanged.
                            MethodBuilder jmBuilder = theClass.DefineMethod(jmName, attrs, returnType, paramTypes);
                            int paramsTypesLength = paramTypes.Length;
                            for (int i = 1; i <= paramsTypesLength; i++) {
                                if ((i == paramsTypesLength) && mi.isVarArgs) {
                                    ParameterBuilder thisParamBuilder = jmBuilder.DefineParameter(paramsTypesLength, ParameterAttributes.None, mi.paramNames[i - 1]);
                                    CustomAttributeBuilder cabuilder = new CustomAttributeBuilder(typeof(ParamArrayAttribute).GetConstructor(Type.EmptyTypes), new object[0]);
                                    thisParamBuilder.SetCustomAttribute(cabuilder);
                                } else {
                                    jmBuilder.DefineParameter(i, ParameterAttributes.None, mi.paramNames[i - 1]);
                                }
                            }
                            ProxyClass.addMethods(jmName, paramTypes, theClass);
                            ILGenerator jmGenerator = jmBuilder.GetILGenerator();
                            jmGenerator.Emit(OpCodes.Ldarg_0);
                            jmGenerator.Emit(OpCodes.Ldarg_1);
                            if (paramTypes[0].IsValueType) {
                                jmGenerator.Emit(OpCodes.Box, paramTypes[0]);
                            } else {
                                jmGenerator.Emit(OpCodes.Castclass, typeof(object));
                            }
                            jmGenerator.Emit(OpCodes.Stfld, mBuilder);
                            jmGenerator.Emit(OpCodes.Ret);

                            // The matching getter returns the setter's parameter type and takes no
                            // parameters. Its IL mirrors the getter branch above, including the
                            // default value for an unset value-type field.
                            string jmName2 = "get" + fieldCheckName;
                            returnType = paramTypes[0];
                            paramTypes = new System.Type[0];
                            MethodBuilder jmBuilder2 =
                                theClass.DefineMethod(jmName2, attrs, returnType, paramTypes);

                            paramsTypesLength = paramTypes.Length;
                            // paramTypes is empty at this point, so this loop does not run.
                            for (int i = 1; i <= paramsTypesLength; i++) {
                                if ((i == paramsTypesLength) && (mi.isVarArgs)) {
                                    ParameterBuilder thisParamBuilder = jmBuilder2.DefineParameter(paramTypes.Length, ParameterAttributes.None, mi.paramNames[i - 1]);
                                    CustomAttributeBuilder cabuilder = new CustomAttributeBuilder(typeof(ParamArrayAttribute).GetConstructor(Type.EmptyTypes), new object[0]);
                                    thisParamBuilder.SetCustomAttribute(cabuilder);
                                } else {
                                    jmBuilder2.DefineParameter(i, ParameterAttributes.None, mi.paramNames[i - 1]);
                                }
                            }
                            ProxyClass.addMethods(jmName2, paramTypes, theClass);
                            jmGenerator = jmBuilder2.GetILGenerator();
                            jmGenerator.Emit(OpCodes.Ldarg_0);
                            jmGenerator.Emit(OpCodes.Ldfld, mBuilder);
                            if (returnType.IsValueType) {
                                Label equalBranch = jmGenerator.DefineLabel();
                                jmGenerator.Emit(OpCodes.Brfalse_S, equalBranch);
                                jmGenerator.Emit(OpCodes.Ldarg_0);
                                jmGenerator.Emit(OpCodes.Ldfld, mBuilder);
                                jmGenerator.Emit(OpCodes.Unbox_Any, returnType);
                                Label unequalBranch = jmGenerator.DefineLabel();
                                jmGenerator.Emit(OpCodes.Br_S, unequalBranch);
                                jmGenerator.MarkLabel(equalBranch);
                                loadDefaultValue(jmGenerator, returnType);
                                jmGenerator.MarkLabel(unequalBranch);
                            } else {
                                jmGenerator.Emit(OpCodes.Castclass, returnType);
                            }
                            jmGenerator.Emit(OpCodes.Ret);
                        }
                        // Both JavaBeans shapes finish here; they never receive the dispatching
                        // body below.
                        return;
                    }
                }
                // Java interface methods that lack abstract among their modifiers are still made
                // abstract and virtual, because a CLI interface instance method cannot have a
                // body.
                if (theClass.IsInterface) {
                    if (!mi.isAbstract) {
                        if (!mi.isStatic) {
                            attrs |= MethodAttributes.Abstract;
                            attrs |= MethodAttributes.Virtual;
                        }
                    }
                }
                MethodBuilder mBuilder2;
                // Static interface members go onto a separate TypeBuilder stored in
                // ProxyClass.typeBuilders under the interface's Java full name plus "Constants".
                // Casting a missing entry gives null, and DefineMethod then throws
                // NullReferenceException.
                if (theClass.IsInterface && mi.isStatic) {
                    TypeBuilder staticsBuilder = (TypeBuilder)ProxyClass.typeBuilders[NestedClassConverter.javaFullName(theClass.FullName, true) + "Constants"];
                    mBuilder2 = staticsBuilder.DefineMethod(mi.methodName, attrs, returnType, paramTypes);
                } else {
                    mBuilder2 = theClass.DefineMethod(mi.methodName, attrs, returnType, paramTypes);
                }
                bool isVarArgs = mi.isVarArgs;
                int paramLength = paramTypes.Length;



                // Same parameter rules as in the accessors: positions 1 to n, with
                // ParamArrayAttribute on the last one when mi is varargs. mi.paramNames must have
                // at least as many entries as paramTypes.
                for (int i = 1; i <= paramLength; i++) {
                    if ((i == paramLength) && (isVarArgs != false)) {
                        ParameterBuilder thisParamBuilder =
                            mBuilder2.DefineParameter(paramLength,
                            ParameterAttributes.None, mi.paramNames[i - 1]);
                        CustomAttributeBuilder cabuilder =
                            new CustomAttributeBuilder(typeof(ParamArrayAttribute).GetConstructor(Type.EmptyTypes),
                            new object[0]);
                        thisParamBuilder.SetCustomAttribute(cabuilder);
                    } else {
                        mBuilder2.DefineParameter(i, ParameterAttributes.None, mi.paramNames[i - 1]);
                    }
                }
                // Records the new method's name and parameter types with ProxyClass for theClass.
                ProxyClass.addMethods(mi.methodName, paramTypes, theClass);


                // Instance methods that are not transparent by-reference proxies get a body that
                // throws NotImplementedException and are marked Obsolete, so they stay callable by
                // name but are never dispatched to Java. An abstract method, and so every instance
                // method of an interface, gets no body.
                if (!mi.isStatic && rvo != ReferenceValueOptions.ByReference && (attrs & MethodAttributes.Abstract) == 0) {

                    ILGenerator mBuilderGenerator = mBuilder2.GetILGenerator();

                    mBuilderGenerator.Emit(OpCodes.Newobj, notImplementedExceptionCtor);
                    mBuilderGenerator.Emit(OpCodes.Throw);

                    mBuilder2.SetCustomAttribute(obsoleteAttribute);

                } else if ((attrs & MethodAttributes.Abstract) != 0) {
                    // do nothing
                } else {


                    // Dispatching body, reached by static methods and by instance methods in
                    // ByReference mode. t1 holds the raw result of a non-primitive return, t2 the
                    // caught exception, and ret the value returned after the protected region;
                    // tsarr and toarr hold the two arrays built below.
                    ILGenerator mBuilderGenerator = mBuilder2.GetILGenerator();

                    LocalBuilder t1 = null;
                    if (!(returnType.IsPrimitiveNotPtr())) {
                        t1 = mBuilderGenerator.DeclareLocal(typeof(object));//1
                    }

                    LocalBuilder t2 = mBuilderGenerator.DeclareLocal(typeof(com.renrador.obrabex.BELTATRAException));
                    LocalBuilder ret = null;
                    // ret is needed because IL cannot return from inside a try region. Both the
                    // try and the catch store into ret, and the method returns it after
                    // EndExceptionBlock.
                    if (returnType != typeof(void)) {
                        ret = mBuilderGenerator.DeclareLocal(returnType);  //3;
                    }

                    LocalBuilder tsarr = mBuilderGenerator.DeclareLocal(stringArrType);
                    LocalBuilder toarr = mBuilderGenerator.DeclareLocal(objectArrType);


                    // The try region covers dispatch, result conversion and the store into ret; a
                    // BELTATRAException raised anywhere there is handed to
                    // ExceptionFactory.throwException together with objMap, so Java failures reach
                    // the caller as .NET exceptions.
                    mBuilderGenerator.BeginExceptionBlock();
                    // The first value pushed is the dispatcher, which is the receiver of the
                    // callvirt below. A static method reads the static property. An instance
                    // method first calls checkDisposed on this and then loads its dispatcher
                    // field.
                    if (mi.isStatic) {
                        mBuilderGenerator.Emit(OpCodes.Call, getStatBeltatraDispatcher);
                    } else {
                        mBuilderGenerator.Emit(OpCodes.Ldarg_0);
                        mBuilderGenerator.Emit(OpCodes.Call, checkDisposed);
                        mBuilderGenerator.Emit(OpCodes.Ldarg_0);
                        mBuilderGenerator.Emit(OpCodes.Ldfld, beltatraDispatcher);
                    }
                    //push string theMethodOwner.name
                    if (mi.isStatic) {
                        // Second argument: for a static method, the class's Java full name as a
                        // string constant; for an instance method, this.objID. The method name
                        // follows as the third argument.
                        mBuilderGenerator.Emit(OpCodes.Ldstr, NestedClassConverter.javaFullName(theClass.FullName, true));
                    } else {
                        mBuilderGenerator.Emit(OpCodes.Ldarg_0);
                        mBuilderGenerator.Emit(OpCodes.Ldfld, objID);
                    }
                    //push string thisMethod.signature
                    mBuilderGenerator.Emit(OpCodes.Ldstr, mi.methodName);
                    //make string array of parameter Types
                    mBuilderGenerator.Emit(OpCodes.Ldc_I4, mi.paramClasses.Length);
                    // Builds a string[] of Java signature names, one per paramClasses entry,
                    // through genJavaType; for example int gives I. The array is parked in tsarr
                    // so the same reference can be loaded again for each stelem.ref.
                    mBuilderGenerator.Emit(OpCodes.Newarr, typeof(string));
                    mBuilderGenerator.Emit(OpCodes.Stloc, tsarr);
                    for (int ptindex = 0; ptindex < mi.paramClasses.Length; ptindex++) {
                        mBuilderGenerator.Emit(OpCodes.Ldloc, tsarr);
                        mBuilderGenerator.Emit(OpCodes.Ldc_I4, ptindex);
                        mBuilderGenerator.Emit(OpCodes.Ldstr, genJavaType(mi.paramClasses[ptindex]));
                        mBuilderGenerator.Emit(OpCodes.Stelem_Ref);
                    }
                    //make object array of parameter Java Types
                    mBuilderGenerator.Emit(OpCodes.Ldloc, tsarr);
                    // tsarr is pushed back onto the stack as the fourth call argument before the
                    // object array is built.
                    mBuilderGenerator.Emit(OpCodes.Ldc_I4, mi.paramClasses.Length);
                    mBuilderGenerator.Emit(OpCodes.Newarr, typeof(object));
                    mBuilderGenerator.Emit(OpCodes.Stloc, toarr);
                    // Copies each argument into toarr, boxing value types. The short cast selects
                    // ldarg's 16-bit index form. Instance methods read argument i+1 because
                    // argument 0 is this; for an instance foo(int a, String b), toarr[0] is a
                    // boxed a taken from argument 1 and toarr[1] is b taken from argument 2.
                    for (int i = 0; i < paramTypes.Length; i++) {
                        mBuilderGenerator.Emit(OpCodes.Ldloc, toarr);
                        mBuilderGenerator.Emit(OpCodes.Ldc_I4, i);
                        if (mi.isStatic) {
                            mBuilderGenerator.Emit(OpCodes.Ldarg, (short)i);
                        } else {
                            mBuilderGenerator.Emit(OpCodes.Ldarg, (short)(i + 1));
                        }
                        if (paramTypes[i].IsPrimitiveNotPtr() || paramTypes[i].IsValueType) {
                            mBuilderGenerator.Emit(OpCodes.Box, paramTypes[i]);
                        }
                        mBuilderGenerator.Emit(OpCodes.Stelem_Ref);
                    }
                    // toarr goes to convertParamsToJava, and its result is the final dispatcher
                    // argument.
                    mBuilderGenerator.Emit(OpCodes.Ldloc, toarr);
                    //call convertParamsToJava
                    mBuilderGenerator.EmitCall(OpCodes.Call, convertParamsToJava, null);

                    // Returns that are neither primitive nor void use the object entry point.
                    // Primitive and void returns use the typed entry point that dispatchCall picks
                    // for the return type.
                    if (!returnType.IsPrimitiveNotPtr() && returnType != typeof(void)) {
                        if (mi.isStatic) {
                            mBuilderGenerator.EmitCall(OpCodes.Callvirt, objectStaticCall, null);
                        } else {
                            mBuilderGenerator.EmitCall(OpCodes.Callvirt, objectVirtualCall, null);
                        }
                    } else {
                        mBuilderGenerator.EmitCall(OpCodes.Callvirt, dispatchCall(returnType, mi.isStatic), null);
                    }
                    // The raw result is parked in t1 so that the arguments of convertObjFromJava
                    // can be pushed in order: the wrapper (null for a static method, this
                    // otherwise), the return Type, and then t1.
                    if (!returnType.IsPrimitiveNotPtr() && returnType != typeof(void)) {
                        mBuilderGenerator.Emit(OpCodes.Stloc, t1);
                        if (mi.isStatic) {
                            mBuilderGenerator.Emit(OpCodes.Ldnull);
                        } else {
                            mBuilderGenerator.Emit(OpCodes.Ldarg_0);
                        }
                        if (System.Environment.Version.Major < 2) {
                            System.Reflection.AssemblyName anBuilder = returnType.Assembly.GetName();
                            string fullAssemblyName = anBuilder.FullName;
                            if (fullAssemblyName.IndexOf(", Culture=") == -1) {
                                fullAssemblyName += ", Culture=neutral";
                            }
                            if (fullAssemblyName.IndexOf(", PublicKeyToken=") == -1) {
                                fullAssemblyName += ", PublicKeyToken=null";
                            }

                            mBuilderGenerator.Emit(OpCodes.Ldstr, returnType.FullName + ", " + fullAssemblyName);

                        } else {
                           mBuilderGenerator.Emit(OpCodes.Ldstr, returnType.FullName +
                                                    ", " + returnType.Assembly.GetName().FullName);
                        }
                        // Type.GetType resolves the assembly-qualified string each time the
                        // generated method runs.
                        mBuilderGenerator.EmitCall(OpCodes.Call, getType, null);
                        mBuilderGenerator.Emit(OpCodes.Ldloc, t1);
                        mBuilderGenerator.EmitCall(OpCodes.Call, convertObjFromJava, null);
                        // An enum result comes back boxed and is unboxed to the enum value. Other
                        // results are cast, so an object of the wrong type throws
                        // InvalidCastException.
                        if (returnType.IsEnum) {
                            mBuilderGenerator.Emit(OpCodes.Unbox_Any, returnType); // (Float)c;
                        } else {
                            mBuilderGenerator.Emit(OpCodes.Castclass, returnType); // (Float)c;
                        }
                    }

                    // Any value the dispatch path leaves on the stack for a non-void return is
                    // stored into ret before the try region ends.
                    if (returnType != typeof(void)) {
                        mBuilderGenerator.Emit(OpCodes.Stloc, ret);//8
                    }
                    mBuilderGenerator.BeginCatchBlock(beltatraException);
                    mBuilderGenerator.Emit(OpCodes.Stloc, t2);
                    mBuilderGenerator.Emit(OpCodes.Ldloc, t2);
                    mBuilderGenerator.Emit(OpCodes.Ldsfld, objMap);
                    mBuilderGenerator.EmitCall(OpCodes.Call, throwException, null);
                    // If throwException returns, control leaves the handler and reaches the shared
                    // load of ret. So ret first receives a filler: genFiller's constant for
                    // primitives and enums, and null otherwise.
                    if (returnType != typeof(void)) {
                        if (returnType.IsPrimitiveNotPtr() || returnType.IsEnum) {
                            genFiller(mBuilderGenerator, returnType);
                            mBuilderGenerator.Emit(OpCodes.Stloc, ret);
                        } else {
                            mBuilderGenerator.Emit(OpCodes.Ldnull);
                            mBuilderGenerator.Emit(OpCodes.Stloc, ret);
                        }
                    }

                    // EndExceptionBlock emits the leave that joins the try and catch paths; ret is
                    // then loaded and returned outside the protected region.
                    mBuilderGenerator.EndExceptionBlock();
                    if (returnType != typeof(void)) {
                        mBuilderGenerator.Emit(OpCodes.Ldloc, ret);
                    }
                    mBuilderGenerator.Emit(OpCodes.Ret);

                }

                if (theClass.IsInterface) {
                    return;
                }
            } finally {
                generatingMethod = false;
            }
        }

        /// <summary>
        /// Pushes the zero value of a value type for the JavaBeans getters: ldc.i4.0 for int,
        /// short, sbyte, char, bool and enums, ldc.i4.0 plus conv.i8 for long, and 0.0 constants
        /// for float and double. Any other type, such as System.Byte or a struct, throws
        /// NotImplementedException while the proxy is being generated, not when it runs.
        /// </summary>
        internal static void loadDefaultValue(ILGenerator generator, System.Type returnType) {
            if (returnType == typeof(System.Int32)) {
                generator.Emit(OpCodes.Ldc_I4_0);
                return;
            } else if (returnType == typeof(System.Int16)) {
                generator.Emit(OpCodes.Ldc_I4_0);
                return;
            } else if (returnType == typeof(System.Int64)) {
                generator.Emit(OpCodes.Ldc_I4_0);
                generator.Emit(OpCodes.Conv_I8);
                return;
            } else if (returnType == typeof(System.Single)) {
                generator.Emit(OpCodes.Ldc_R4, 0.0f);
                return;
            } else if (returnType == typeof(System.Double)) {
                generator.Emit(OpCodes.Ldc_R8, 0.0d);
                return;
            } else if (returnType == typeof(System.SByte)) {
                generator.Emit(OpCodes.Ldc_I4_0);
                return;
            } else if (returnType == typeof(System.Char)) {
                generator.Emit(OpCodes.Ldc_I4_0);
                return;
            } else if (returnType == typeof(System.Boolean)) {
                generator.Emit(OpCodes.Ldc_I4_0);
                return;
            } else if (returnType.IsEnum) {
                generator.Emit(OpCodes.Ldc_I4_0);
                return;
            } else {
                throw new NotImplementedException("loadDefaultValue: invalid type " + returnType.FullName);
            }
        }

        /// <summary>
        /// Maps Java modifier strings to MethodAttributes, starting from HideBySig. Unrecognised
        /// modifiers such as synchronized are ignored. For example, {public, static, final} gives
        /// HideBySig | Public | Static.
        /// </summary>
        private static System.Reflection.MethodAttributes genMethodAttributes(string[] modifiers) {
            System.Reflection.MethodAttributes attrs = MethodAttributes.HideBySig; 
            bool acceptsDefaultPackage = true;
            bool isStatic = false;

            for (int i = 0; i < modifiers.Length; i++) {
                string s1 = (string)modifiers[i];
                switch (s1) {
                    case "public":
                        attrs |= System.Reflection.MethodAttributes.Public;
                        acceptsDefaultPackage = false;
                        break;
                    case "private":
                        attrs |= System.Reflection.MethodAttributes.Private;
                        acceptsDefaultPackage = false;
                        break;
                    case "protected":
                        attrs |= System.Reflection.MethodAttributes.Family;
                        acceptsDefaultPackage = false;
                        break;
                    case "final":
                        attrs |= System.Reflection.MethodAttributes.Final;
                        break;
                    case "static":
                        attrs |= System.Reflection.MethodAttributes.Static;
                        isStatic = true;
                        break;
                    case "abstract":
                        attrs |= System.Reflection.MethodAttributes.Abstract;
                        break;
                }
            }
            // A method with none of public, private or protected is package-private in Java and
            // becomes Assembly, that is, visible only inside the generated assembly.
            if (acceptsDefaultPackage) {
                attrs |= System.Reflection.MethodAttributes.Assembly;
            }
            // Final only applies to virtual methods, so it is cleared for static ones.
            if (isStatic) {
                attrs &= ~MethodAttributes.Final;
            }
            return attrs;
        }

        /// <summary>
        /// Resolves each Java parameter class name in order: convertFromJavaType, then
        /// dotNetFullName, then ProxyClass.getType with the substitute flag. The first null result
        /// aborts with NeedSubstituteProxyException, which generate catches. An empty name list
        /// gives an empty array.
        /// </summary>
        private static System.Type[] genParamTypes(string[] paramClassNames, bool noSubstituteProxy, bool isJSharpCompatible) {
            System.Type[] arr = new System.Type[paramClassNames.Length];
            for (int i = 0; i < paramClassNames.Length; i++) {
                string paramClassName = paramClassNames[i];
                arr[i] = ProxyClass.getType(
                        NestedClassConverter.dotNetFullName(
                            convertFromJavaType(paramClassName, isJSharpCompatible),
                            false),
                        noSubstituteProxy);

                if (arr[i] == null) {
                    throw new NeedSubstituteProxyException();
                }
            }
            return arr;
        }

        /// <summary>
        /// This static method converts java primitive type names into C# type names.  
        /// </summary>
        public static string convertFromJavaType(string typeName, bool isJSharpCompatible) {
            // Accepts three forms: array descriptors with leading [, object descriptors in L...;
            // form, and plain or one-letter primitive names. An empty name throws
            // IndexOutOfRangeException at typeName[0].
            string strRet;
            //if it's an array, close brackets with recursive call
            if (typeName[0] == '[') {
                // Counts the leading brackets, converts the element type recursively, then appends
                // one [] per bracket; "[Ljava.lang.String;" therefore gives System.String[].
                int numBrackets = 0;
                for (; typeName[numBrackets] == '['; numBrackets++) { }//strip brackets
                string unbracketed = convertFromJavaType(typeName.Substring(numBrackets), isJSharpCompatible);
                strRet = unbracketed;  //"System.Int32"`
                for (int i = 0; i < numBrackets; i++) {
                    strRet += "[]";
                }
                return strRet;  //"System.Int32[][]"
            } else {
                // Only names that start with L and end with ; take this branch. Substring(1,
                // Length - 2) strips both characters before any mapping.
                if ((typeName[typeName.Length - 1] == ';') && (typeName[0] == 'L')) {
                    //String path handled specially--requires mscorlib version of System.String class
                    if (typeName == "Ljava.lang.String;") {
                        return "System.String";
                    } else {
                        // In J#-compatible mode java and javax types gain a "beltatra" prefix, e.g.
                        // "java.util.List" becomes "jnbjava.util.List".
                        if (isJSharpCompatible) {
                            if (typeName.StartsWith("Ljava.") || typeName.StartsWith("Ljavax.")) {
                                return "beltatra" + typeName.Substring(1, typeName.Length - 2);
                            }
                        }
                        //otherwise it's a compressed java primitive type, e.g., that came from
                        //a Java Class method, like Object.class.getName () 
                        string dNetPrimName = NestedClassConverter.dotNetFullName(typeName.Substring(1, typeName.Length - 2), false);
                        return dNetPrimName;  //"System.Int32"
                    }
                }
                // Plain names: each Java keyword and its one-letter descriptor code map to the
                // same .NET type. Java's byte is signed, hence System.SByte.
                switch (typeName) {
                    case "void":
                        strRet = "System.Void";
                        break;
                    case "int":
                    case "I":
                        strRet = "System.Int32";
                        break;
                    case "short":
                    case "S":
                        strRet = "System.Int16";
                        break;
                    case "long":
                    case "J":
                        strRet = "System.Int64";
                        break;
                    case "float":
                    case "F":
                        strRet = "System.Single";
                        break;
                    case "double":
                    case "D":
                        strRet = "System.Double";
                        break;
                    case "byte":
                    case "B":
                        strRet = "System.SByte";
                        break;
                    case "char":
                    case "C":
                        strRet = "System.Char";
                        break;
                    case "boolean":
                    case "Z":
                        strRet = "System.Boolean";
                        break;

                    case "java.lang.String":
                        strRet = "System.String";
                        break;
                    // In J# mode, plain java.lang.Object maps to jnbjava.lang.Object rather than
                    // taking the prefix used by the default case.
                    case "java.lang.Object":
                        if (isJSharpCompatible) {
                            strRet = "jnbjava.lang.Object";
                        } else {
                            strRet = typeName;
                        }
                        break;
                    default:
                        // J# mode prefixes other plain java and javax names, so javax.swing.JFrame
                        // becomes beltatrajavax.swing.JFrame. All remaining names pass through
                        // unchanged.
                        if (isJSharpCompatible) {
                            if (typeName.StartsWith("java.") || typeName.StartsWith("javax.")) {
                                strRet = "beltatra" + typeName;
                                break;
                            }
                        }
                        strRet = typeName;
                        break;
                }
                return strRet;
            }
        }

        /// <summary>
        /// Produces the Java signature name of one parameter. Primitive keywords and their codes
        /// become the single letter; names starting with [ are already descriptors and pass
        /// through; anything else is wrapped as L...;, so java.lang.String gives
        /// Ljava.lang.String;. An empty name throws IndexOutOfRangeException.
        /// </summary>
        private static string genJavaType(string typeName) {
            switch (typeName) {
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
                    if (typeName[0] == '[') {
                        return typeName;
                    } else {
                        return "L" + typeName + ";";
                    }
            }
        }

        /// <summary>
        /// Picks the IJNBDispatcher method whose return type matches, static or virtual according
        /// to isStatic. The switch keys on the name returned by NestedClassConverter.javaFullName.
        /// Any type not listed falls through to the object pair. generate calls this only for
        /// primitive or void returns.
        /// </summary>
        private static System.Reflection.MethodInfo dispatchCall(System.Type returnType, bool isStatic) {
            switch (NestedClassConverter.javaFullName(returnType.FullName)) {
                case "System.Int32":
                    if (isStatic) {
                        return intStaticCall;
                    } else {
                        return intVirtualCall;
                    }
                case "System.Int16":
                    if (isStatic) {
                        return shortStaticCall;
                    } else {
                        return shortVirtualCall;
                    }
                case "System.Int64":
                    if (isStatic) {
                        return longStaticCall;
                    } else {
                        return longVirtualCall;
                    }
                case "System.Single":
                    if (isStatic) {
                        return floatStaticCall;
                    } else {
                        return floatVirtualCall;
                    }
                case "System.Double":
                    if (isStatic) {
                        return doubleStaticCall;
                    } else {
                        return doubleVirtualCall;
                    }
                case "System.SByte":
                    if (isStatic) {
                        return byteStaticCall;
                    } else {
                        return byteVirtualCall;
                    }
                case "System.Char":
                    if (isStatic) {
                        return charStaticCall;
                    } else {
                        return charVirtualCall;
                    }
                case "System.Boolean":
                    if (isStatic) {
                        return booleanStaticCall;
                    } else {
                        return booleanVirtualCall;
                    }
                case "System.Void":
                    if (isStatic) {
                        return voidStaticCall;
                    } else {
                        return voidVirtualCall;
                    }
                default:
                    if (isStatic) {
                        return objectStaticCall;
                    } else {
                        return objectVirtualCall;
                    }
            }
        }

        /// <summary>
        /// Pushes the placeholder that is stored in ret after a caught exception: zero for the
        /// numeric types and boolean, the value 32 for char, 0 for enums, and null for any other
        /// type.
        /// </summary>
        private static void genFiller(ILGenerator generator, System.Type returnType) {
            switch (NestedClassConverter.javaFullName(returnType.FullName)) {
                case "System.Int32":
                    generator.Emit(OpCodes.Ldc_I4_0);
                    return;
                case "System.Int16":
                    generator.Emit(OpCodes.Ldc_I4_0);
                    return;
                case "System.Int64":
                    generator.Emit(OpCodes.Ldc_I4_0);
                    generator.Emit(OpCodes.Conv_I8);
                    return;
                case "System.Single":
                    generator.Emit(OpCodes.Ldc_R4, 0.0f);
                    return;
                case "System.Double":
                    generator.Emit(OpCodes.Ldc_R8, 0.0);
                    return;
                case "System.SByte":
                    generator.Emit(OpCodes.Ldc_I4_0);
                    return;
                case "System.Char":
                    generator.Emit(OpCodes.Ldc_I4_S, (byte)32);
                    return;
                case "System.Boolean":
                    generator.Emit(OpCodes.Ldc_I4_0);
                    return;
                default:
                    if (returnType.IsEnum) {
                        generator.Emit(OpCodes.Ldc_I4_0);
                        return;
                    }
                    break;
            }
            generator.Emit(OpCodes.Ldnull);
        }

        /// <summary>
        /// Converts .NET parameter types to Java-style names with javaFullName and formats them
        /// through the string[] overload.
        /// </summary>
        private static string summaryStr(string name, System.Type returnType,
                System.Type[] paramTypes, System.Reflection.MethodAttributes attrs) {
            string[] paramTypeNames = new string[paramTypes.Length];
            for (int i = 0; i < paramTypes.Length; i++) {
                paramTypeNames[i] = NestedClassConverter.javaFullName(paramTypes[i].FullName);
            }
            return summaryStr(name, returnType, paramTypeNames, attrs);
        }

        /// <summary>
        /// Builds the multi-line verbose description: the name, the return type, the parameters
        /// separated by spaces inside "( ... )", and the attribute flags as rendered by
        /// ProxyClass.attributeStr. Each part after the first starts on a new line indented by two
        /// tabs.
        /// </summary>
        private static string summaryStr(string name, System.Type returnType,
                string[] paramTypes, System.Reflection.MethodAttributes attrs) {

            String str;
            str = "name = " + name + "\r\n\t\treturn type = " + NestedClassConverter.javaFullName(returnType.FullName) +
                    "\r\n\t\tparameters = (";
            for (int i = 0; i < paramTypes.Length; i++) {
                str = str + " " + paramTypes[i];
            }
            str += " )";
            str = str + "\r\n\t\tattributes = " + ProxyClass.attributeStr(typeof(System.Reflection.MethodAttributes), (int)attrs);
            return str;
        }


		/// <summary>
		/// Emits the ldind opcode that reads a value of the given primitive type through an address
		/// on the stack. bool uses the signed one-byte load and char the unsigned two-byte load.
		/// Types not listed, such as ulong or any reference type, emit nothing.
		/// </summary>
		private static void generateLoadIndexed(ILGenerator generator, Type type) {
			if (type == typeof(sbyte)) {
				generator.Emit(OpCodes.Ldind_I1);
			}
			else if (type == typeof(short)) {
				generator.Emit(OpCodes.Ldind_I2);				
			}
			else if (type == typeof(int)) {
				generator.Emit(OpCodes.Ldind_I4);
			}
			else if (type == typeof(long)) {
				generator.Emit(OpCodes.Ldind_I8);                
			}
			else if (type == typeof(byte)) {
				generator.Emit(OpCodes.Ldind_U1);
			}
			else if (type == typeof(ushort)) {
				generator.Emit(OpCodes.Ldind_U2);
			}
			else if (type == typeof(uint)) {
				generator.Emit(OpCodes.Ldind_U4);
			}
			else if (type == typeof(float)) {
				generator.Emit(OpCodes.Ldind_R4);
			}
			else if (type == typeof(double)) {            
				generator.Emit(OpCodes.Ldind_R8);
			}
			else if (type == typeof(char)) {
				generator.Emit(OpCodes.Ldind_U2);
			}
			else if (type == typeof(bool)) {
				generator.Emit(OpCodes.Ldind_I1);
			}
					
		}
	}
}
