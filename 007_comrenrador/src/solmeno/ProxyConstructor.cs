/*
 * Emits constructors into proxy types built with Reflection.Emit. Each constructor comes from a
 * description that carries Java parameter type names, modifiers and parameter names. generate
 * turns the Java names into .NET types through convertFromJavaType and ProxyClass.getType, defines
 * the constructor and its parameters, then writes its IL. When rvo is not ByReference, a
 * parameterless constructor only chains to the base and sets objID to -1, and any other
 * constructor throws NotImplementedException. With ByReference, the constructor asks the
 * dispatcher to build the Java object and records its ID in objMap. Parameterless constructors are
 * kept in defaultConstructors by Java name so that subclasses generated later can chain to them.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Collections;
using com.renrador.obrabex;

namespace com.renrador.solmeno
{
  public abstract class ProxyConstructor
  {

    /// <summary>
    /// Maps a class's Java full name to its emitted parameterless ConstructorBuilder. generate and
    /// generateDefaultConstructor fill it and look up the base class's entry when they chain. init
    /// empties it.
    /// </summary>
    public static Hashtable defaultConstructors = new Hashtable();

    /// <summary>
    /// Type of the local that receives the result of the emitted construct call.
    /// </summary>
    private static Type beltatraObjID =
      ProxyClass.getType("com.renrador.obrabex.BELTATRAObjID");

    /// <summary>
    /// Exception type that the emitted try block catches around the construct call.
    /// </summary>
    private static Type beltatraException =
      ProxyClass.getType("com.renrador.obrabex.BELTATRAException");

    private static Type stringArrType =
      typeof(string[]);

    private static Type objectArrType =
      typeof(Object[]);

    /// <summary>
    /// Called from the emitted catch block with the caught exception and objMap.
    /// </summary>
    private static MethodInfo throwException =
      typeof(ExceptionFactory).GetMethod("throwException");

    /// <summary>
    /// Static non-public table that the emitted code fills with the new object's ID mapped to a
    /// WeakReference to the proxy.
    /// </summary>
    private static FieldInfo objMap =
      typeof(ObjectWrapper).GetField("objMap",
        BindingFlags.Static | BindingFlags.NonPublic);

    /// <summary>
    /// Per-instance dispatcher that the emitted code loads as the target of construct.
    /// </summary>
    private static FieldInfo beltatraDispatcher =
      typeof(ObjectWrapper).GetField("beltatraDispatcher",
        BindingFlags.Instance | BindingFlags.NonPublic);

    /// <summary>
    /// Static helper that the emitted code applies to the boxed argument array before it is passed
    /// to construct.
    /// </summary>
    private static MethodInfo convertParamsToJava =
      typeof(ObjectWrapper).GetMethod("convertParamsToJava",
        BindingFlags.Static | BindingFlags.NonPublic);

    private static MethodInfo construct =
      typeof(IJNBDispatcher).GetMethod("construct");

    /// <summary>
    /// A long field (the emitted code widens with Conv_I8 and boxes it as long). It gets -1 in
    /// by-value constructors and the Java object's ID in by-reference ones.
    /// </summary>
    private static FieldInfo objID =
      typeof(ObjectWrapper).GetField("objID");

    /// <summary>
    /// Indexer setter, so the emitted store adds the entry for an ID or replaces an existing one.
    /// </summary>
    private static MethodInfo hashTabSetItem =
      typeof(Hashtable).GetMethod("set_Item");

    private static FieldInfo javaObjID =
      typeof(BELTATRAObjID).GetField("javaObjID");

    /// <summary>
    /// Non-public property, read through GetGetMethod(true), whose value is compared with the
    /// class's Java name.
    /// </summary>
    private static PropertyInfo beltatraType =
      typeof(ObjectWrapper).GetProperty("beltatraType",
        BindingFlags.Instance | BindingFlags.NonPublic);

    private static ConstructorInfo weakRefCtor =
      typeof(WeakReference).GetConstructor(new Type[] { typeof(object) } );

    private static ConstructorInfo notImplementedExceptionCtor =
      typeof(System.NotImplementedException).GetConstructor(new Type[] { });


    /// <summary>
    /// Private and in an abstract class, so all use goes through the static members.
    /// </summary>
    private ProxyConstructor()
    {}

    /// <summary>
    /// Empties the registry, so ConstructorBuilders from an earlier run are not used for chaining
    /// in a new one.
    /// </summary>
    public static void init()
    {
      defaultConstructors.Clear();
    }

    /// <summary>
    /// Set true for the whole of generate and reset in its finally block, including on early return
    /// or exception.
    /// </summary>
    public static bool generatingConstructor = false;

    public static void generate(TypeBuilder theClass, BELTATRAConstructorInfo ci,
      bool verbose, bool noSupporting, bool isJSharpCompatible,
      ReferenceValueOptions rvo)
    {
      generatingConstructor = true;

      try {

        // Interfaces cannot have constructors, so nothing is emitted.
        if (theClass.IsInterface)
        {
          return;
        }

        System.Type[] genClasses = null;
        bool substituteProxy = false;
        try
        {
          // genParamTypes throws as soon as any parameter type cannot be resolved, which leaves
          // genClasses null.
          genClasses = genParamTypes(ci.paramClasses, noSupporting,
            isJSharpCompatible);
        }
        catch (NeedSubstituteProxyException)
        {
          substituteProxy = true;
        }

        MethodAttributes modifiers = genMethodAttributes(ci.modifiers);
        // With noSupporting, such a constructor is left out. The log line uses the Java names from
        // ci because no .NET types exist for it.
        if (noSupporting) {
          if (substituteProxy) {
            if (verbose) {
              StandardIO.Out.WriteLine("\t***Excluding constructor: " +
                summaryStr(ci.paramClasses, modifiers));
            }
            return;
          }
        }

        if (verbose)
        {
          StandardIO.Out.WriteLine("\tconstructor: " +
            summaryStr(genClasses, modifiers));
        }

        ConstructorBuilder cb = theClass.DefineConstructor(
          modifiers, CallingConventions.Standard, genClasses);

        // DefineParameter positions are 1-based because 0 stands for the return value. For varargs
        // only the last position gets ParamArrayAttribute; for example, with three parameters,
        // positions 1 and 2 are plain and 3 becomes a params array.
        bool isVarArgs = ci.isVarArgs;
        //Ok, it's varargs, so let's fix up the parameters
        if (isVarArgs == true)
        {
          int n = genClasses.Length;
          for (int i = 1; i <= n; i++)
          {
            if (i == n && isVarArgs != false)
            {
              ParameterBuilder pb = cb.DefineParameter(
                n, ParameterAttributes.None, ci.paramNames[i-1] );

              CustomAttributeBuilder cab = new CustomAttributeBuilder(
                typeof(ParamArrayAttribute).GetConstructor(new Type[0]),
                new Object[0]);

              pb.SetCustomAttribute(cab);

            }
            else
            {
              cb.DefineParameter(
                i, ParameterAttributes.None, ci.paramNames[i-1] );
            }
          }
        }
        else
        {
          int n = genClasses.Length;
          for (int i = 1; i <= n; i++)
          {
            cb.DefineParameter(
              i, ParameterAttributes.None, ci.paramNames[i-1] );
          }
        }

        // Registered so that subclasses generated later chain to this builder instead of
        // reflecting over a type that may not be finished yet.
        if (ci.isDefault || genClasses.Length == 0) {
          defaultConstructors[NestedClassConverter.javaFullName(
            theClass.FullName)] = cb;
        }

        ILGenerator ilGen = cb.GetILGenerator();

        // By-value modes: a default or parameterless constructor gets a body, and every other
        // constructor throws NotImplementedException when it is called.
        if (rvo != ReferenceValueOptions.ByReference)
        {
          if (ci.isDefault || genClasses.Length == 0) {
            ilGen.Emit(OpCodes.Ldarg_0);
            Type baseClass = theClass.BaseType;
            // The registry is checked first because the base may be a TypeBuilder from this run.
            // Otherwise any parameterless constructor, public or not, is found by reflection.
            ConstructorInfo baseDefaultCtor =
              (ConstructorInfo)defaultConstructors[
                NestedClassConverter.javaFullName(baseClass.FullName)];
            if (baseDefaultCtor == null) {
              baseDefaultCtor = baseClass.GetConstructor(
                BindingFlags.Instance | BindingFlags.Public | 
                BindingFlags.NonPublic,
                null, new Type[0], null);
            }
            ilGen.Emit(OpCodes.Call, baseDefaultCtor);
            ilGen.Emit(OpCodes.Ldarg_0);
            // -1 is pushed as an int and widened with Conv_I8 to match the long objID.
            ilGen.Emit(OpCodes.Ldc_I4_M1);
            ilGen.Emit(OpCodes.Conv_I8);
            ilGen.Emit(OpCodes.Stfld, objID);
            ilGen.Emit(OpCodes.Ret);
          }
          else {
            ilGen.Emit(OpCodes.Newobj, notImplementedExceptionCtor);
            ilGen.Emit(OpCodes.Throw);
          }
          return;
        }

        // Locals hold the returned ID, the caught exception, the type-name array and the boxed
        // arguments.
        LocalBuilder beltatraObjIDTmp = ilGen.DeclareLocal(beltatraObjID);
        LocalBuilder beltatraExc = ilGen.DeclareLocal(beltatraException);
        LocalBuilder classNames = ilGen.DeclareLocal(stringArrType);
        LocalBuilder paramBuff = ilGen.DeclareLocal(objectArrType);

        ilGen.Emit(OpCodes.Ldarg_0);
        Type parent = theClass.BaseType;

        // Same chaining as above, except that a public parameterless constructor is preferred and
        // a non-public one is tried only when none exists.
        ConstructorInfo parentDefaultCtor =
          (ConstructorBuilder)defaultConstructors[
            NestedClassConverter.javaFullName(parent.FullName)];
        if (parentDefaultCtor == null) {
          parentDefaultCtor = parent.GetConstructor(
            BindingFlags.Instance | BindingFlags.Public,
            null, new Type[0], null);
        }
        if (parentDefaultCtor == null) {
          parentDefaultCtor = parent.GetConstructor(
            BindingFlags.Instance | BindingFlags.NonPublic,
            null, new Type[0], null);
        }

        // The base constructor must run before beltatraType is read on this.
        ilGen.Emit(OpCodes.Call, parentDefaultCtor);
        ilGen.Emit(OpCodes.Ldarg_0);
        // When the beltatraType of this object differs from this class's Java name, control jumps
        // straight to ret. The Java object is then constructed only where the two names match.
        ilGen.EmitCall(OpCodes.Callvirt, beltatraType.GetGetMethod(true), null);
        ilGen.Emit(OpCodes.Ldstr, 
          NestedClassConverter.javaFullName(theClass.FullName, true));
        ilGen.EmitCall(OpCodes.Call, typeof(string).GetMethod("op_Equality",
          new Type[] {typeof(string), typeof(string)}), null);
        Label isBELTATRALabel = ilGen.DefineLabel();
        ilGen.Emit(OpCodes.Brfalse, isBELTATRALabel);

        ilGen.BeginExceptionBlock();
        ilGen.Emit(OpCodes.Ldarg_0);
        ilGen.Emit(OpCodes.Ldfld, beltatraDispatcher);
        ilGen.Emit(OpCodes.Ldstr,
          NestedClassConverter.javaFullName(theClass.FullName));
        // Fills classNames with descriptor strings from genJavaType; for example, paramClasses
        // {"int", "java.lang.String"} gives {"I", "Ljava.lang.String;"}.
        ilGen.Emit(OpCodes.Ldc_I4, ci.paramClasses.Length);
        ilGen.Emit(OpCodes.Newarr, typeof(string));
        ilGen.Emit(OpCodes.Stloc, classNames);
        for (int i = 0; i < ci.paramClasses.Length; i++) {
          ilGen.Emit(OpCodes.Ldloc, classNames);
          ilGen.Emit(OpCodes.Ldc_I4, i);
          ilGen.Emit(OpCodes.Ldstr, genJavaType(ci.paramClasses[i]));
          ilGen.Emit(OpCodes.Stelem_Ref);
        }
        // classNames stays on the evaluation stack as an argument to construct while paramBuff is
        // built.
        ilGen.Emit(OpCodes.Ldloc, classNames);
        ilGen.Emit(OpCodes.Ldc_I4, ci.paramClasses.Length);
        ilGen.Emit(OpCodes.Newarr, typeof(object));
        ilGen.Emit(OpCodes.Stloc, paramBuff);
        for (int i = 0; i < genClasses.Length; i++) {
          ilGen.Emit(OpCodes.Ldloc, paramBuff);
          ilGen.Emit(OpCodes.Ldc_I4, i);
          // Argument i+1 is loaded because argument 0 is this. Primitives and value types are
          // boxed so that they fit the object array.
          ilGen.Emit(OpCodes.Ldarg, (short)(i+1));
          if (genClasses[i].IsPrimitiveNotPtr() || genClasses[i].IsValueType ) {
            ilGen.Emit(OpCodes.Box, genClasses[i]);
          }
          ilGen.Emit(OpCodes.Stelem_Ref);
        }
        ilGen.Emit(OpCodes.Ldloc, paramBuff);
        ilGen.EmitCall(OpCodes.Call, convertParamsToJava, null);
        ilGen.EmitCall(OpCodes.Callvirt, construct, null);
        // construct returns the ID object, and its javaObjID is copied into this proxy's objID.
        ilGen.Emit(OpCodes.Stloc, beltatraObjIDTmp);
        ilGen.Emit(OpCodes.Ldarg_0);
        ilGen.Emit(OpCodes.Ldloc, beltatraObjIDTmp);
        ilGen.Emit(OpCodes.Ldfld, javaObjID);
        ilGen.Emit(OpCodes.Stfld, objID);
        // Emits objMap[objID] = new WeakReference(this). The long is boxed to serve as the
        // Hashtable key.
        ilGen.Emit(OpCodes.Ldsfld, objMap);
        ilGen.Emit(OpCodes.Ldarg_0);
        ilGen.Emit(OpCodes.Ldfld, objID);
        ilGen.Emit(OpCodes.Box, typeof(long));
        ilGen.Emit(OpCodes.Ldarg_0);
        ilGen.Emit(OpCodes.Newobj, weakRefCtor);
        ilGen.EmitCall(OpCodes.Callvirt, hashTabSetItem, null);
        // A BELTATRAException is passed with objMap to ExceptionFactory.throwException. A non-BELTATRA
        // exception is not caught here.
        ilGen.BeginCatchBlock(beltatraException);
        ilGen.Emit(OpCodes.Stloc, beltatraExc);
        ilGen.Emit(OpCodes.Ldloc, beltatraExc);
        ilGen.Emit(OpCodes.Ldsfld, objMap);
        ilGen.EmitCall(OpCodes.Call, throwException, null);
        ilGen.EndExceptionBlock();

        // Both the skipped branch and the normal exit from the exception block arrive here.
        ilGen.MarkLabel(isBELTATRALabel);
        ilGen.Emit(OpCodes.Ret); 
      }
      finally {
        // Runs on every path out of generate, including the early returns.
        generatingConstructor = false;
      }
    }

    
    /// <summary>
    /// Emits a parameterless constructor for theClass and registers it. In by-value modes the body
    /// matches generate's: it chains to the base and sets objID to -1. With ByReference the
    /// constructor is protected and only chains to the parent's parameterless constructor,
    /// preferring a public one; it neither builds a Java object nor sets objID.
    /// </summary>
    public static void generateDefaultConstructor(TypeBuilder theClass, ReferenceValueOptions rvo)
    {
      if (theClass.IsInterface)
      {
        return;
      }
      ConstructorBuilder cb = null;
      try
      {
        if (rvo != ReferenceValueOptions.ByReference)
        {
          cb = theClass.DefineConstructor(MethodAttributes.Family |
            MethodAttributes.FamANDAssem | MethodAttributes.HideBySig |
            MethodAttributes.SpecialName | MethodAttributes.RTSpecialName,
            CallingConventions.Standard, new Type[] { });
          defaultConstructors[NestedClassConverter.javaFullName(
            theClass.FullName)] = cb;
          ILGenerator ilGen = cb.GetILGenerator();
          ilGen.Emit(OpCodes.Ldarg_0);
          Type baseClass = theClass.BaseType;
          ConstructorInfo baseDefaultCtor =
            (ConstructorInfo)defaultConstructors[
              NestedClassConverter.javaFullName(baseClass.FullName)];
          if (baseDefaultCtor == null) {
            baseDefaultCtor = baseClass.GetConstructor(
              BindingFlags.Instance | BindingFlags.Public | 
              BindingFlags.NonPublic,
              null, new Type[0], null);
          }
          ilGen.Emit(OpCodes.Call, baseDefaultCtor);
          ilGen.Emit(OpCodes.Ldarg_0);
          ilGen.Emit(OpCodes.Ldc_I4_M1);
          ilGen.Emit(OpCodes.Conv_I8);
          ilGen.Emit(OpCodes.Stfld, objID);
          ilGen.Emit(OpCodes.Ret); 
          return;
        }
        cb = theClass.DefineConstructor(MethodAttributes.Family |
          MethodAttributes.HideBySig |
          MethodAttributes.SpecialName | MethodAttributes.RTSpecialName,
          CallingConventions.Standard, new Type[] { });
        defaultConstructors[NestedClassConverter.javaFullName(
          theClass.FullName)] = cb;
        ILGenerator ilGen2 = cb.GetILGenerator();

        ilGen2.Emit(OpCodes.Ldarg_0);
        Type parent = theClass.BaseType;

        ConstructorInfo parentDefaultCtor =
          (ConstructorBuilder)defaultConstructors[
            NestedClassConverter.javaFullName(parent.FullName)];
        if (parentDefaultCtor == null) {
          parentDefaultCtor = parent.GetConstructor(
            BindingFlags.Instance | BindingFlags.Public,
            null, new Type[0], null);
        }
        if (parentDefaultCtor == null) {
          parentDefaultCtor = parent.GetConstructor(
            BindingFlags.Instance | BindingFlags.NonPublic,
            null, new Type[0], null);
        }

        ilGen2.Emit(OpCodes.Call, parentDefaultCtor);
        ilGen2.Emit(OpCodes.Ret);
      }
      catch(System.TypeLoadException typeLoadExc)
      {
        throw typeLoadExc; 
      }
    }

    /// <summary>
    /// Starts from the flags every constructor needs and adds access bits for "public", "private"
    /// or "protected". Other words are ignored. For example, {"public", "final"} gives Public |
    /// HideBySig | SpecialName | RTSpecialName.
    /// </summary>
    private static MethodAttributes genMethodAttributes(string[] modifiers) {
      MethodAttributes rVal = MethodAttributes.HideBySig |
        MethodAttributes.SpecialName | MethodAttributes.RTSpecialName;
      for (int i = 0; i < modifiers.Length; i++) {
        switch(modifiers[i]) {
        case "public":
          rVal |= MethodAttributes.Public; break;
        case "private":
          rVal |= MethodAttributes.Private; break;
        case "protected":
          rVal |= MethodAttributes.Family; break;
        }
      }
      return rVal;
    }

    /// <summary>
    /// Converts each Java name, then nests it with dotNetFullName, then resolves it with
    /// ProxyClass.getType. The first null stops the loop with NeedSubstituteProxyException, so a
    /// partly filled array is never returned. An empty input gives an empty array.
    /// </summary>
    private static Type[] genParamTypes(string[] paramClassNames,
      bool noSubstituteProxy, bool isJSharpCompatible)
    {
      Type[] paramTypes = new Type[paramClassNames.Length];
      for (int i = 0; i < paramClassNames.Length; i++) {
        paramTypes[i] = ProxyClass.getType(
          NestedClassConverter.dotNetFullName(
            convertFromJavaType(paramClassNames[i], isJSharpCompatible), false),
            noSubstituteProxy);
        if (paramTypes[i] == null) {
          throw new NeedSubstituteProxyException();
        }
      }
      return paramTypes;
    }

    /// <summary>
    /// Accepts source names ("int") and descriptors ("I", "Ljava.util.Map;", "[[I"). For an array
    /// it counts the leading '[' characters, converts the rest and appends one "[]" per level, so
    /// "[[I" gives "System.Int32[][]". An empty name throws IndexOutOfRangeException at
    /// typeName[0].
    /// </summary>
    public static string convertFromJavaType(string typeName,
      bool isJSharpCompatible)
    {
      //first deal with arrays
      string rVal;
      if (typeName[0] == '[') {
        int dimensions = 0;
        while (typeName[dimensions] == '[') {
          dimensions++;
        }
        string componentTypeName = convertFromJavaType(
          typeName.Substring(dimensions), isJSharpCompatible);
        rVal = componentTypeName;
        for (int i = 0; i < dimensions; i++) {
          rVal += "[]";
        }
        return rVal;
      }
      // Object descriptors lose their leading 'L' and trailing ';' before nested-name conversion.
      // java.lang.String maps straight to System.String.
      if (typeName[typeName.Length - 1] == ';' && typeName[0] == 'L') {
        if (typeName == "Ljava.lang.String;") {
          return "System.String";
        }
        return NestedClassConverter.dotNetFullName(
          typeName.Substring(1, typeName.Length - 2), false);
      }
      //Not an array, so just return a converted type name
      switch(typeName) {
      case "void":
          return "System.Void";
      case "int": case "I":
          return "System.Int32";
      case "short": case "S":
          return "System.Int16";
      case "long": case "J":
          return "System.Int64";
      case "float": case "F":
          return "System.Single";
      case "double": case "D":
          return "System.Double";
      // Java's byte is signed, so it maps to SByte.
      case "byte": case "B":
          return "System.SByte";
      case "char": case "C":
          return "System.Char";
      case "boolean": case "Z":
          return "System.Boolean";
      case "java.lang.String":
          return "System.String";
      }
      if (isJSharpCompatible) {
        // In J# compatible mode, java.* and javax.* names get the prefix "beltatra", so
        // "java.util.List" gives "jnbjava.util.List".
        if (typeName.StartsWith("java.") || typeName.StartsWith("javax.")) {
          return "beltatra" + typeName;
        }
      }
      // Any other name, such as a class name in source form, is returned unchanged.
      return typeName;
    }

    /// <summary>
    /// Turns primitive names in either form into one-letter descriptors and passes array
    /// descriptors through. Everything else is wrapped as "L...;", so "java.lang.Object" gives
    /// "Ljava.lang.Object;". "void" has no case and would become "Lvoid;".
    /// </summary>
    private static string genJavaType(string typeName) {
      switch(typeName) {
      case "int": case "I":
          return "I";
      case "short": case "S":
          return "S";
      case "long": case "J":
          return "J";
      case "float": case "F":
          return "F";
      case "double": case "D":
          return "D";
      case "byte": case "B":
          return "B";
      case "char": case "C":
          return "C";
      case "boolean": case "Z":
          return "Z";
      default:
        if (typeName[0] == '[') {
          return typeName;
        }
        break;
      }
      return "L" + typeName + ";";
    }

    /// <summary>
    /// Converts the .NET types to Java full names for the log line.
    /// </summary>
    private static string summaryStr(Type[] paramTypes, MethodAttributes attrs)
    {
      string[] javaTypes = new string[paramTypes.Length];
      for (int i = 0; i < paramTypes.Length; i++) {
        javaTypes[i] = NestedClassConverter.javaFullName(paramTypes[i].FullName);
      }
      return summaryStr(javaTypes, attrs);
    }

    private static string summaryStr(string[] paramTypes,
      MethodAttributes attrs)
    {
      string rVal = "parameters = (";
      for (int i = 0; i < paramTypes.Length; i++) {
        rVal += " " + paramTypes[i];
      }
      rVal += " )";

      rVal += "\r\n\t\tattributes = " +
        ProxyClass.attributeStr(typeof(MethodAttributes), (int)attrs);
      return rVal;
    }

  } // end ProxyConstructor

}
