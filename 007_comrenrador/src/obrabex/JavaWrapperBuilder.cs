/*
 * Emits a sealed public wrapper type around one value of innerType at run time with
 * Reflection.Emit. The generated class derives from the module's base object type, implements
 * JavaWrapper and stores the wrapped value in a private field. It exposes that value through a
 * property named innerTypeName, through WrappedObject, and through ToString and toString. A
 * one-argument constructor fills the field, and two implicit conversions move values between the
 * wrapper and the inner type. CreateType completes the type before the builder is returned.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using com.renrador.solmeno;

namespace com.renrador.obrabex
{
    public abstract class JavaWrapperBuilder
    {
        /// <summary>
        /// Precondition: theModule must already contain a type named ObjectHelper.BaseObjectName
        /// that has a public parameterless instance constructor. Both the parent type and the
        /// constructor chaining are looked up there.
        /// </summary>
        public static TypeBuilder buildWrapper(ModuleBuilder theModule,
                string typeName, Type innerType, String innerTypeName)
        {

            TypeBuilder theClass = theModule.DefineType(typeName, TypeAttributes.Public |
                TypeAttributes.BeforeFieldInit | TypeAttributes.Sealed);

            theClass.SetParent(theModule.GetType(ObjectHelper.BaseObjectName));

            theClass.AddInterfaceImplementation(typeof(JavaWrapper));

            // Every generated accessor, the constructor and both conversions read or write this
            // one field.
            FieldBuilder tmpField = theClass.DefineField("theField",
                                             innerType, FieldAttributes.Private);

            PropertyBuilder theProperty = theClass.DefineProperty("beltatraType",
                                            PropertyAttributes.None,
                                            typeof(String), new Type[] { } );

            // Family plus Virtual make this getter a protected, overridable member of the
            // generated class.
            MethodBuilder getAccessorExtern = theClass.DefineMethod("get_beltatraType",
                                MethodAttributes.Family | MethodAttributes.HideBySig |
                                      MethodAttributes.Virtual | MethodAttributes.SpecialName,
                                typeof(String), new Type[] { } );
            ILGenerator ilGeneratorExtern = getAccessorExtern.GetILGenerator();
            // The Java name is computed now, at build time, from theClass.FullName and baked into
            // the getter as a string literal.
            ilGeneratorExtern.Emit(OpCodes.Ldstr,
                   NestedClassConverter.javaFullName(theClass.FullName, true));
            ilGeneratorExtern.Emit(OpCodes.Ret);
            theProperty.SetGetMethod(getAccessorExtern);

            PropertyBuilder thePropertyIntern = theClass.DefineProperty(innerTypeName,
                                             PropertyAttributes.None,
                                             innerType, new Type[] { });

            // The name "get_" + innerTypeName makes this the getter of the property defined just
            // above; for an innerTypeName of "Value", the wrapper gains a public Value property.
            MethodBuilder getAccessor = theClass.DefineMethod("get_" + innerTypeName,
                                 MethodAttributes.Public |
                                    MethodAttributes.HideBySig | MethodAttributes.SpecialName,
                                 innerType, new Type[] { } );
            ILGenerator ilGenerator = getAccessor.GetILGenerator();
            ilGenerator.Emit(OpCodes.Ldarg_0);
            ilGenerator.Emit(OpCodes.Ldfld, tmpField);
            ilGenerator.Emit(OpCodes.Ret);
            thePropertyIntern.SetGetMethod(getAccessor);

            PropertyBuilder thePropertyWrapped = theClass.DefineProperty("WrappedObject",
                                            PropertyAttributes.None,
                                            typeof(Object), new Type[] { } );

            // VtableLayoutMask carries the same bit as NewSlot. Together with Virtual and Final,
            // this getter takes a fresh vtable slot that derived code cannot override.
            MethodBuilder getWrappedObjectAccess = theClass.DefineMethod("get_WrappedObject",
                                MethodAttributes.Public |
                                   MethodAttributes.HideBySig | MethodAttributes.Final |
                                   MethodAttributes.Virtual | MethodAttributes.VtableLayoutMask |
                                   MethodAttributes.SpecialName,
                                typeof(Object), new Type[] { } );
            ILGenerator ilGenerator2 = getWrappedObjectAccess.GetILGenerator();
            ilGenerator2.Emit(OpCodes.Ldarg_0);
            ilGenerator2.Emit(OpCodes.Ldfld, tmpField);
            ilGenerator2.Emit(OpCodes.Ret);
            thePropertyWrapped.SetGetMethod(getWrappedObjectAccess);

            // Both methods share one body. Only the one named ToString matches Object.ToString and
            // overrides it; toString is a separate method.
            generateToString(theClass, "ToString", getWrappedObjectAccess);
            generateToString(theClass, "toString", getWrappedObjectAccess);

            // The constructor first calls the base parameterless constructor and only then stores
            // its argument (Ldarg_1) into the field.
            ConstructorBuilder theCstr = theClass.DefineConstructor(
                    MethodAttributes.Public | MethodAttributes.HideBySig |
                    MethodAttributes.SpecialName | MethodAttributes.RTSpecialName,
                    CallingConventions.Standard, new Type[] { innerType } );
            theCstr.DefineParameter(1, ParameterAttributes.None, "p1");
            ILGenerator cstrGenerator = theCstr.GetILGenerator();
            cstrGenerator.Emit(OpCodes.Ldarg_0);
            Type tmpType = theModule.GetType(ObjectHelper.BaseObjectName);
            // If the base type has no public parameterless instance constructor, GetConstructor
            // returns null and the Emit call below throws.
            ConstructorInfo baseTypeConstr =
                        tmpType.GetConstructor(BindingFlags.Public | BindingFlags.Instance,
                        null, Type.EmptyTypes, null);
            cstrGenerator.Emit(OpCodes.Call, baseTypeConstr);
            cstrGenerator.Emit(OpCodes.Ldarg_0);
            cstrGenerator.Emit(OpCodes.Ldarg_1);
            cstrGenerator.Emit(OpCodes.Stfld, tmpField);
            cstrGenerator.Emit(OpCodes.Ret);

            // Converts a wrapper to the inner type. Brfalse_S sends a null wrapper to the label
            // that returns null, so converting null gives null instead of throwing; otherwise the
            // field value is returned.
            MethodBuilder opExplicitToInnerType = theClass.DefineMethod("op_Implicit",
                    MethodAttributes.Public | MethodAttributes.HideBySig |
                    MethodAttributes.SpecialName | MethodAttributes.Static,
                    innerType, new Type[] { theClass } );
            opExplicitToInnerType.DefineParameter(1, ParameterAttributes.None, "p1");
            ILGenerator opExplicitGenerator = opExplicitToInnerType.GetILGenerator();
            Label nullExit           = opExplicitGenerator.DefineLabel();
            opExplicitGenerator.Emit(OpCodes.Ldarg_0);
            opExplicitGenerator.Emit(OpCodes.Brfalse_S, nullExit);
            opExplicitGenerator.Emit(OpCodes.Ldarg_0);
            opExplicitGenerator.Emit(OpCodes.Ldfld, tmpField);
            opExplicitGenerator.Emit(OpCodes.Ret);
            opExplicitGenerator.MarkLabel(nullExit);
            opExplicitGenerator.Emit(OpCodes.Ldnull);
            opExplicitGenerator.Emit(OpCodes.Ret);

            // Converts an inner value to a wrapper. A non-null value goes to the constructor above
            // through Newobj, so each conversion creates a new wrapper, and null converts to a
            // null wrapper.
            MethodBuilder opExplicitFromInnerType = theClass.DefineMethod("op_Implicit",
                    MethodAttributes.Public | MethodAttributes.HideBySig |
                    MethodAttributes.SpecialName | MethodAttributes.Static,
                    theClass, new Type[] { innerType } );
            opExplicitFromInnerType.DefineParameter(1, ParameterAttributes.None, "p1");
            ILGenerator opExplicitNewGenerator = opExplicitFromInnerType.GetILGenerator();
            // The variable is reused, but the label must come from this generator: a label defined
            // on the previous generator cannot be marked here.
            nullExit = opExplicitNewGenerator.DefineLabel();
            opExplicitNewGenerator.Emit(OpCodes.Ldarg_0);
            opExplicitNewGenerator.Emit(OpCodes.Brfalse_S, nullExit);
            opExplicitNewGenerator.Emit(OpCodes.Ldarg_0);
            opExplicitNewGenerator.Emit(OpCodes.Newobj, theCstr);
            opExplicitNewGenerator.Emit(OpCodes.Ret);
            opExplicitNewGenerator.MarkLabel(nullExit);
            opExplicitNewGenerator.Emit(OpCodes.Ldnull);
            opExplicitNewGenerator.Emit(OpCodes.Ret);

            // After CreateType the builder is complete, and adding members to the returned
            // TypeBuilder throws InvalidOperationException.
            theClass.CreateType();

            return theClass;
        }

        /// <summary>
        /// Emits a public, virtual, parameterless string method. It loads this, calls the
        /// WrappedObject getter and makes a virtual call to Object.ToString on the result, so a
        /// wrapper whose field is null throws NullReferenceException when called.
        /// </summary>
        private static void generateToString(TypeBuilder theClass, String toStringName,
                MethodBuilder getWrappedObjectAccess)
        {
            MethodInfo theMethod = typeof(Object).GetMethod("ToString");
            MethodBuilder theToStringBuilder = theClass.DefineMethod(toStringName,
                MethodAttributes.Public | MethodAttributes.HideBySig |
                          MethodAttributes.Virtual,
                typeof(String), Type.EmptyTypes);
            ILGenerator theToStringGenerator = theToStringBuilder.GetILGenerator();
            theToStringGenerator.Emit(OpCodes.Ldarg_0);
            theToStringGenerator.Emit(OpCodes.Call, getWrappedObjectAccess);
            theToStringGenerator.Emit(OpCodes.Callvirt, theMethod);
            theToStringGenerator.Emit(OpCodes.Ret);

        }
    }
}
