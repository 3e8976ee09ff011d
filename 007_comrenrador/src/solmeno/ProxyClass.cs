using System;
using System.Collections;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using com.renrador.obrabex;
using com.renrador.solmeno;

namespace com.renrador.solmeno
{
	/// <summary>
	/// Generates .NET proxy types for Java classes into a dynamic module.
	/// </summary>
	public abstract class ProxyClass
	{
		public static Hashtable typeBuilders		= new Hashtable();
		public static Hashtable enumBuilders		= new Hashtable();
		public static Hashtable classInfos			= new Hashtable();
		public static Hashtable substituteProxies	= new Hashtable();
		public static Hashtable finalizers			= new Hashtable();
		public static Hashtable constructors		= new Hashtable();

		private static ModuleBuilder currentModule	= null;

		private static bool useMethodsTable		= false;
		private static Hashtable methods		= new Hashtable();

		private static char[] nestingDelimiters = { '$', '+' };

		private static FieldInfo javaObjID		= typeof( BELTATRAObjID ).GetField( "javaObjID" );
		private static FieldInfo objID;
		private static FieldInfo objMap;
		private static ConstructorInfo weakRefCtor;
		private static MethodInfo hashTabSetItem;

		private ProxyClass()
		{
		}

		static ProxyClass()
		{
			objID = typeof( ObjectWrapper ).GetField( "objID" );

			objMap = typeof( ObjectWrapper ).GetField( "objMap", BindingFlags.Static | BindingFlags.NonPublic );

			Type weakRefType = typeof( WeakReference );
			weakRefCtor = weakRefType.GetConstructor( new Type[] { typeof( object ) } );
			 
			hashTabSetItem = typeof( Hashtable ).GetMethod( "set_Item" );
		}


		/// <summary>
		/// Initialize to generate more proxies
		/// </summary>
		public static void init()
		{
			// enumBuilders and constructors are not cleared, so entries from earlier runs remain.
			typeBuilders.Clear();
			classInfos.Clear();
			substituteProxies.Clear();
			methods.Clear();
			finalizers.Clear();
		}

		/// <summary>
		/// Save some information about the methods in classes from
		/// the classfile.
		/// </summary>
		/// <param name="methodName">
		/// The name of the method.
		/// </param>
		/// <param name="paramTypes">
		/// The types of the method's parameters.
		/// </param>
		internal static void addMethods(string methodName, Type[] paramTypes, Type theClass)
		{
			// Signatures are recorded only after the string overload of generateProxyClasses has
			// switched on table mode.
			if (useMethodsTable)
			{
				string key = signatureString(methodName, paramTypes, theClass);
				methods[key] = new object();
			}
		}

		internal static string signatureString(string methodName, Type[] paramTypes, Type theClass)
		{
			// Keys look like "a.B::m(int,java.lang.String," with a trailing comma and no closing
			// parenthesis; addMethods and isPresent build them the same way, so they still match.
			string key = NestedClassConverter.javaFullName(theClass.FullName) + "::" + methodName + "(" ;
			for (int i = 0; i < paramTypes.Length; i++)
			{
				key += NestedClassConverter.javaFullName(paramTypes[i].FullName) + ",";
			}
			return key;
		}

		/// <summary>
		/// Generates a proxy class for a class.
		/// </summary>
		/// <param name="module">
		/// The module passed in with the appropriate attributes (namely the attributes
		/// to create a transient or non-transient module).
		/// </param>
		/// <param name="className">
		/// The name of the class.
		/// </param>
		/// <param name="verbose">
		/// If verbose, print out all kinds of tacky information about what we are
		/// doing.
		/// </param>
		public static void generateProxyClasses(ModuleBuilder module, string className, bool verbose, bool mapEnums)
		{
			// From here on, isPresent looks up recorded signatures instead of using reflection.
			useMethodsTable = true;
			StandardIO.Out.WriteLine( className + "..." );
			ClassInfo ci = new ClassInfo(className);
			generateProxyClasses(module, ci, verbose, mapEnums);
		}

		public static void generateProxyClasses(ModuleBuilder module, ClassInfo ci, bool verbose, bool mapEnums)
		{
			currentModule = module;
			if (mapEnums && isEnumSubclass(ci)) {
				throw new EnumSubclassException(ci.className);
			}
			string theClassName = ci.className;
			if (ObjectHelper.IsJSharpCompatible) {
				if (theClassName.StartsWith("java.") || theClassName.StartsWith("javax.")) {
					theClassName = "beltatra" + theClassName;
				}
			}
			// if it is a nested class, the doubled dollar signs need to be removed.
			theClassName = NestedClassConverter.removeDoubleDollarSigns(theClassName);
			bool isNested = ci.isNested;
			TypeAttributes flags = genTypeAttributes( ci.modifiers, isNested, (ci.isEnum && mapEnums) );
			TypeBuilder theClass = null;
			EnumBuilder theEnum = null;
			if ( !isNested )
			{
				try
				{
					if ( mapEnums && ci.isEnum ) {
						theEnum = module.DefineEnum( theClassName, flags, typeof(System.Int32) );
					} else {
						theClass = module.DefineType( theClassName, flags );
					}
				} catch ( ArgumentException ) {
					// A name clash on a type ending in "Constants" is reported as a conflict with
					// the companion class generated for an interface of the same base name.
					if ( theClassName.EndsWith( "Constants" ) ) {
						throw new ConstantsConflictException( theClassName );
					}
					throw;
				}
			}
			else
			{
				// A leading '$' marks a synthetic name; it is kept while the other '$' and '+'
				// delimiters become dots. For example "$a$b" becomes "$a.b".
				bool isNonPrintable = theClassName[ 0 ] == '$';
				string modName = theClassName.Replace( '$', '.' );
				modName = modName.Replace( '+', '.' );

				if ( isNonPrintable )
				{
					modName = "$" + modName.Substring( 1 );
				}

				int lastDelimiter = theClassName.LastIndexOfAny( nestingDelimiters );
				string enclosingClassName = ci.enclosingClassName;
				if (ObjectHelper.IsJSharpCompatible) {
					if ( enclosingClassName.StartsWith( "java." ) || enclosingClassName.StartsWith( "javax." ) ) {
						enclosingClassName = "beltatra" + enclosingClassName;
					}
				}
				// assume the enclosing class name has had its dollar signs removed.
				TypeBuilder enclosingClass = ( TypeBuilder)typeBuilders[ enclosingClassName ];
				if ( enclosingClass == null )
				{
					// Falls back to an enclosing type already loaded, taken only if it is a
					// TypeBuilder; a null result means the enclosing class was replaced by a
					// substitute proxy, so no nested type is defined.
					enclosingClass = ObjectHelper.getType(enclosingClassName) as TypeBuilder;
				}
				if ( enclosingClass == null )
				{
					// substitute proxy is a class -- go back
					return;
				}
				// Only the part after the last '$' or '+' is used as the nested type name.
				modName = modName.Substring(lastDelimiter + 1);
				try
				{
					theClass = enclosingClass.DefineNestedType( modName, flags );
				} catch ( ArgumentException ) {
					if ( theClassName.EndsWith( "Constants" ) ) {
						throw new ConstantsConflictException( theClassName );
					}
					throw;
				}
				if (mapEnums && ci.isEnum) {
					// A nested mapped enum cannot use DefineEnum, so it is built as a nested type
					// derived from System.Enum.
					theClass.SetParent( typeof(System.Enum) );
				}
			}
			if (verbose) {
				StandardIO.Out.WriteLine("\t\tmodifiers: " + attributeStr(typeof(TypeAttributes), (int)flags));
			}
			if (!mapEnums || !ci.isEnum) {
				MethodBuilder finMethod = null;
				// Interfaces get no Finalize and no internal constructor; their emitted bodies are
				// filled in later by genIntConstructor and genFinalizer, which read them back from
				// these tables.
				if (!theClass.IsInterface) {
					finMethod = theClass.DefineMethod(
						"Finalize",
						MethodAttributes.Family | MethodAttributes.Virtual | MethodAttributes.HideBySig,
						null,
						new Type[0]);
					// Hashtable.Add throws on a duplicate key, so the same TypeBuilder must not be
					// defined twice without calling init in between.
					finalizers.Add(theClass, finMethod);
	
					ConstructorBuilder constrBuilder = theClass.DefineConstructor(
						MethodAttributes.Assembly | MethodAttributes.HideBySig | MethodAttributes.SpecialName | MethodAttributes.RTSpecialName,
						CallingConventions.Standard,
						new Type[] { typeof(BELTATRAObjID) });
					constrBuilder.DefineParameter(1, ParameterAttributes.None, "p1");

					constructors.Add(theClass, constrBuilder);
				}
			}
			// Nested mapped enums are TypeBuilders, so they go into typeBuilders, not
			// enumBuilders.
			if (!mapEnums || !ci.isEnum || ci.isNested) {
				typeBuilders[ theClassName ] = theClass;
			} else {
				enumBuilders[ theClassName ] = theEnum;
			}
			classInfos.Add(theClassName, ci);
			// if this is an interface, generate a corresponding Constants class
			if (ci.isInterface) {
				string constantName;
				if (isNested) {
					bool isNonPrintable = theClassName[ 0 ] == '$';
					string modName = theClassName.Replace( '$', '.' );
					modName = modName.Replace( '+', '.' );

					if ( isNonPrintable )
					{
						modName = "$" + modName.Substring( 1 );
					}
					constantName = modName + "Constants";
				} else {
					constantName = theClassName + "Constants";
				}
				// The Constants companion reuses the interface's visibility but is a class
				// deriving from the base object proxy.
				TypeAttributes tafl = (genTypeAttributes(ci.modifiers, isNested, false) & ~TypeAttributes.Interface);
				TypeBuilder interfConstants;
				if (!isNested) {
					interfConstants = module.DefineType(		constantName, tafl, getType( ObjectHelper.BaseObjectName ) );
				} else {
					int lastDelimiter = theClassName.LastIndexOfAny( nestingDelimiters );
					string enclosingClassName = ci.enclosingClassName;
					if (ObjectHelper.IsJSharpCompatible) {
						if ( enclosingClassName.StartsWith( "java." ) || enclosingClassName.StartsWith( "javax." ) ) {
							enclosingClassName = "beltatra" + enclosingClassName;
						}
					}
				// assume the enclosing class name has had its dollar signs removed.
					TypeBuilder enclosingClass = ( TypeBuilder)typeBuilders[ enclosingClassName ];
					// Unlike the nested type above, there is no fallback to a loaded type here, so
					// a missing enclosing TypeBuilder skips the Constants class and leaves this
					// interface without a typeBuilders "Constants" entry.
					if ( enclosingClass == null )
					{
						// substitute proxy is a class -- go back
						return;
					}
					constantName = constantName.Substring(lastDelimiter + 1);
					interfConstants = enclosingClass.DefineNestedType( constantName, tafl, getType( ObjectHelper.BaseObjectName ) );
				}
				// Keyed by the interface name plus "Constants", the key generateProxyClassMembers
				// uses to complete it.
				typeBuilders.Add( theClassName + "Constants", interfConstants );
			}
		}
		
		public static void generateProxyClassMembers(ModuleBuilder module, string className, bool verbose, bool noSupporting, bool isJSharpCompatible, ReferenceValueData refValData, Hashtable threadTrue, bool mapEnums)
		{
			StandardIO.Out.WriteLine( className + "..." );
			if (ObjectHelper.IsJSharpCompatible) {
				if (className.StartsWith("java.") || className.StartsWith("javax.")) {
					className = "beltatra" + className;
				}
			}
			ClassInfo ci = (ClassInfo)classInfos[ className ];
			generateProxyClassMembers(module, ci, verbose, noSupporting, isJSharpCompatible, refValData, threadTrue, mapEnums);
		}

		public static bool isEnumSubclass(ClassInfo ci)
		{
			string className = ci.superclassName;
			Type superClass = getType( className );
			// A class that is itself an enum, or whose superclass is unknown, is never treated as
			// an enum subclass.
			if ( superClass == null || ci.isEnum )
			{
				return false;
			}
			while ( superClass != null )
			{
				if ( superClass.IsEnum )
				{
					return true;
				}
				superClass = superClass.BaseType;
			}
			return false;
		}
		
		public static void generateProxyClassMembers(ModuleBuilder module, ClassInfo ci, bool verbose, bool noSupporting, bool isJSharpCompatible, ReferenceValueData refValData, Hashtable threadTrue, bool mapEnums)
		{
			if ( ci == null )
			{
				return;
			}
			if (mapEnums && isEnumSubclass(ci)) {
				return;
			}
			bool failure = false;
			ProxyBuildException failureException = null;
			// create the superclass
			string superClassName = ci.superclassName;
			Type superClass = getType( superClassName );
			// Walks up the Java superclass chain until a superclass name resolves to a type with
			// the expected .NET full name, merging each unproxied superclass's members into ci so
			// they appear on this proxy.
			while ( superClassName != null && ( superClass == null || superClass.FullName != NestedClassConverter.dotNetFullName(superClassName, false) ) )
			{
				try {
					ClassInfo superCInfo = new ClassInfo( superClassName );
					ci.merge( superCInfo );
					superClassName = superCInfo.superclassName;
					superClass = getType( superClassName );
				} catch ( NoClassDefFoundError ncdfe ) {
					failure = true;
					failureException = new ProxyBuildException(ci.className, ncdfe.Message);
					break;
				} catch ( ClassNotFoundException cnfe ) {
					failure = true;
					failureException = new ProxyBuildException(ci.className, cnfe.Message);
					break;
				} catch ( UnsupportedClassVersionError ucve ) {
					failure = true;
					failureException = new ProxyBuildException(ci.className, ucve.Message);
					break;
				} catch ( VerifyError ve ) {
					failure = true;
					failureException = new ProxyBuildException(ci.className, ve.Message);
					break;
				} catch ( IncompatibleClassChangeError ie ) {
					failure = true;
					failureException = new ProxyBuildException(ci.className, ie.Message);
					break;
				}
			}
			string theClassName = NestedClassConverter.removeDoubleDollarSigns(ci.className);
			if (ObjectHelper.IsJSharpCompatible) {
				if (theClassName.StartsWith("java.") || theClassName.StartsWith("javax.")) {
					theClassName = "beltatra" + theClassName;
				}
			}

			TypeBuilder theClass = null;
			EnumBuilder theEnum = null;
			if (mapEnums && ci.isEnum) {
				if (ci.isNested) {
					theClass = ( TypeBuilder )typeBuilders[ theClassName ];
				} else {
					theEnum = ( EnumBuilder )enumBuilders[ theClassName ];
				}
			} else {
				theClass = ( TypeBuilder )typeBuilders[theClassName];
			}
			Type extends = getType( ci.superclassName );
			// The proxy for the base Java object class is rooted at ObjectWrapper, which supplies
			// objID and objMap to every proxy below it.
			if ( theClassName.Equals( ObjectHelper.BaseObjectName ) )
			{
				theClass.SetParent( typeof( ObjectWrapper ) );
			}
			else
			{
				// Mapped enums get only their literals and the ProxyEnum attribute, then are
				// completed and returned before any interfaces, fields, methods or supporting
				// members are added.
				if (mapEnums && ci.isEnum) {
					if (ci.isNested) {
						genEnumClassElements(ci, theClass);
						addProxyEnumAttribute(theClass);
						theClass.CreateType();
						return;
					}
					genEnumClassElements(ci, theEnum);
					addProxyEnumAttribute(theEnum);
					theEnum.CreateType();
					return;
				} else {
					if ( extends != null )
					{
						theClass.SetParent( extends );
					}
				}
			}

			if ( verbose )
			{
				if ( extends == null )
				{
					StandardIO.Out.WriteLine( "\tsuperclass = null" );
				}
				else
				{
					StandardIO.Out.WriteLine( "\tsuperclass = " + NestedClassConverter.javaFullName(extends.FullName) );
				}
			}

			bool foundReferenceType = false;
			ReferenceValueOptions locOpt = ReferenceValueOptions.ByReference;
			// validate is called once per class before its option is read; the second block reads
			// the same option again.
			if ( refValData != null )
			{
				refValData.validate( theClassName );
				locOpt = refValData.refOrValue( theClassName );
			}
			if ( refValData != null )
			{
				locOpt = refValData.refOrValue( theClassName );
				if ( locOpt != ReferenceValueOptions.ByReference )
				{
					foundReferenceType = true;
					Type bvType = typeof( ByValueAttribute );
					ConstructorInfo bvCtor = bvType.GetConstructors()[0];
					CustomAttributeBuilder bvBuilder = new CustomAttributeBuilder(bvCtor, new object[]{locOpt});
					theClass.SetCustomAttribute( bvBuilder );
				}
			}
			else
			{
				// Without explicit reference/value data, the option is inherited from the nearest
				// superclass carrying ByValueAttribute, stopping before the java.lang.Object
				// proxy; a type that throws on attribute lookup is skipped.
				for ( Type extendsParam = extends; extendsParam != null && extendsParam != getType("java.lang.Object"); extendsParam = extendsParam.BaseType )
				{
					try {
						object[] attrs = extendsParam.GetCustomAttributes( typeof( ByValueAttribute ), false );
						if ( attrs == null || attrs.Length == 0 )
						{
							continue;
						}
						ByValueAttribute bva = (ByValueAttribute)attrs[0];
						locOpt = bva.ByValueType;
						Type bvType = typeof( ByValueAttribute );
						ConstructorInfo bvCtor = bvType.GetConstructors()[0];
						CustomAttributeBuilder bvBuilder = new CustomAttributeBuilder(bvCtor, new object[]{locOpt});
						theClass.SetCustomAttribute( bvBuilder );
					} catch ( Exception ) {
						continue;
					}
					break;
				}
			}
			// Handle ThreadTrue
			if ( isThreadTrue( theClassName, threadTrue, ci ) )
			{
				Type bvType = typeof( ThreadTrueAttribute );
				ConstructorInfo bvCtor = bvType.GetConstructors()[0];
				CustomAttributeBuilder bvBuilder = new CustomAttributeBuilder(bvCtor, new object[]{});
				theClass.SetCustomAttribute( bvBuilder );
			}
			
			foreach ( string infString in ci.interfaces )
			{
				Type inf = getType( NestedClassConverter.javaFullName(infString, true) );
				if ( inf.IsInterface )
				{
					theClass.AddInterfaceImplementation( inf );
					ReferenceValueOptions infLocOpt = ReferenceValueOptions.ByReference;
					// A TypeBuilder that is not yet created throws NotSupportedException from
					// GetCustomAttributes, so the option then comes from refValData or the
					// interface's base types.
					try {
						object[] attrs = inf.GetCustomAttributes( typeof( ByValueAttribute ), false );
						if ( attrs.Length > 0 )
						{
							ByValueAttribute bva = (ByValueAttribute)attrs[0];
							infLocOpt = bva.ByValueType;
						}
					} catch ( NotSupportedException ) {
						if ( refValData != null )
						{
							infLocOpt = refValData.refOrValue( inf.FullName );
						} else {
							for ( Type infParam = inf.BaseType; infParam != null; infParam = infParam.BaseType )
							{
								try {
									object[] attrs = infParam.GetCustomAttributes( typeof( ByValueAttribute ), false );
									if ( attrs == null || attrs.Length == 0 )
									{
										continue;
									}
									ByValueAttribute bva = (ByValueAttribute)attrs[0];
									infLocOpt = bva.ByValueType;
								} catch ( Exception ) {
									continue;
								}
								break;
							}
						}
					}
					// An interface's by-value option is applied only when the class did not get
					// one from refValData.
					if ( infLocOpt != ReferenceValueOptions.ByReference && !foundReferenceType )
					{
						locOpt = infLocOpt;
						Type bvType = typeof( ByValueAttribute );
						ConstructorInfo bvCtor = bvType.GetConstructors()[0];
						CustomAttributeBuilder bvBuilder = new CustomAttributeBuilder(bvCtor, new object[]{infLocOpt});
						theClass.SetCustomAttribute( bvBuilder );
					}
					if ( verbose )
					{
						StandardIO.Out.WriteLine("\tinterface = " + NestedClassConverter.javaFullName(inf.FullName));
					}
				}
			}

			for ( int i = 0; i < ci.fields.Length; i++ )
			{
				ProxyField.generate( theClass, ci.fields[i], verbose, noSupporting, isJSharpCompatible, locOpt );
			}
			
			ProxyField.genClassLiteral( theClass, locOpt );

			Hashtable done = new Hashtable();
			for ( int i = 0; i < ci.methods.Length; i++ )
			{
				ProxyMethod.generate( theClass, ci.methods[i], verbose, noSupporting, isJSharpCompatible, locOpt, done );
			}

			bool defaultConstrFound = false;
			for ( int i = 0; i < ci.constructors.Length; i++ )
			{
				ProxyConstructor.generate( theClass, ci.constructors[i], verbose, noSupporting, isJSharpCompatible, locOpt );
				if ( ci.constructors[i].isDefault )
				{
					defaultConstrFound = true;
				}
			}
			if ( !defaultConstrFound )
			{
				ProxyConstructor.generateDefaultConstructor( theClass, locOpt );
			}
			genStandardSupport( theClass, locOpt );
			// A TypeLoadException is tolerated only for classes with nested enums; any other class
			// rethrows it.
			try {
				theClass.CreateType();
			} catch ( TypeLoadException ) {
				if ( !ci.hasNestedEnums )
					throw;
			}

			if ( ci.isInterface )
			{
				// The Constants companion defined for an interface is completed only after the
				// interface itself.
				TypeBuilder interfaceConstants = ( TypeBuilder )typeBuilders[theClassName + "Constants"];
				interfaceConstants.CreateType();
			}
			// Superclass resolution failures surface here, after the proxy and its Constants type
			// are already created.
			if ( failure == true )
			{
				throw failureException;
			}
		}

		private static void genEnumClassElements(ClassInfo ci, EnumBuilder theEnum)
		{
			string[] enumNames = ci.enumNames;
			for (int i = 0; i < enumNames.Length; i++) {
				// Literals are numbered by position in enumNames, so reordering the Java constants
				// changes their .NET values.
				theEnum.DefineLiteral(enumNames[i], i);
			}
		}

		private static void genEnumClassElements(ClassInfo ci, TypeBuilder theClass)
		{
			// Mirrors the layout of a compiled enum: the instance field value__ holds the value,
			// and each literal is a static constant of the enum type numbered by declaration
			// order, starting at 0.
			FieldBuilder fb = theClass.DefineField("value__", typeof(System.Int32), 
				FieldAttributes.FamANDAssem |
				FieldAttributes.Family |
				FieldAttributes.SpecialName |
				FieldAttributes.RTSpecialName
				);
			string[] enumNames = ci.enumNames;
			for (int i = 0; i < enumNames.Length; i++) {
				fb = theClass.DefineField(enumNames[i],
					theClass,
										  FieldAttributes.FamANDAssem |
										  FieldAttributes.Family |
										  FieldAttributes.Static |
										  FieldAttributes.Literal
					);
				fb.SetConstant(i);
			}
		}

		private static void addProxyEnumAttribute(TypeBuilder theClass)
		{
			Type proxyType = typeof(ProxyEnumAttribute);
			ConstructorInfo ctor = proxyType.GetConstructors()[0];
			CustomAttributeBuilder proxyBuilder = new CustomAttributeBuilder(ctor,
				new object[]
					{
					});
			theClass.SetCustomAttribute(proxyBuilder);

		}

		private static void addProxyEnumAttribute(EnumBuilder theClass)
		{
			Type proxyType = typeof(ProxyEnumAttribute);
			ConstructorInfo ctor = proxyType.GetConstructors()[0];
			CustomAttributeBuilder proxyBuilder = new CustomAttributeBuilder(ctor,
				new object[]
					{
					});
			theClass.SetCustomAttribute(proxyBuilder);

		}

		private static bool isThreadTrue(string className, Hashtable threadTrue, ClassInfo ci )
		{
			if ( threadTrue != null )
			{
				// When a threadTrue table is given, it alone decides; a missing entry means false
				// and interfaces are not consulted.
				object o = threadTrue[ className ];
				return o == null ? false : (bool)o;
			}
			// if any of the interfaces that this class implements is [ThreadTrue],
			// then it should be [ThreadTrue] too.
			Type locType = getType( className );
			foreach ( String s in ci.interfaces )
			{
				Type interfaceType = getType( s );
				if ( interfaceType == null ) {
					continue;
				}
				try {
					// Inherited attribute lookup on an interface still being built throws
					// NotSupportedException, and that interface then yields false.
					object[] attrs = interfaceType.GetCustomAttributes( typeof( ThreadTrueAttribute ), true );
					if ( attrs.Length > 0 )
					{
						return true;
					}
				} catch ( NotSupportedException ) {
					if ( threadTrue != null )
					{
						object o = threadTrue[ s ];
						if ( o != null )
						{
							return (bool)o;
						}
						return false;
					}
					return false;
				}
			}
			return false;
		}
		
		private static TypeAttributes genTypeAttributes(String[] modifiers, bool isNested, bool isEnum)
		{
			// Java package-private maps to NotPublic for top-level types, and for nested types to
			// VisibilityMask, which sets all visibility bits.
			TypeAttributes retval = TypeAttributes.NotPublic;
			bool isInterface = false;
			bool isAbstract = false;
			bool defaultMod = true;

			for ( int i = 0; i < modifiers.Length; i++ )
			{
				switch ( modifiers[i] )
				{
					case "public":
						defaultMod = false;
						if ( isNested )
						{
							retval |= TypeAttributes.NestedPublic;
						}
						else
						{
							retval |= TypeAttributes.Public;
						}
						break;
					case "private":
						defaultMod = false;
						if ( isNested )
						{
							retval |= TypeAttributes.NestedPrivate;
						}
						break;
					case "protected":
						defaultMod = false;
						if ( isNested )
						{
							retval |= TypeAttributes.NestedFamily;
						}
						break;
					case "interface":
						// Enums ignore interface and abstract modifiers; a nested enum is forced
						// sealed below and gets no BeforeFieldInit.
						if ( isEnum )
						{
							break;
						}
						retval |= TypeAttributes.ClassSemanticsMask;
						isInterface = true;
						retval |= TypeAttributes.Abstract;
						isAbstract = true;
						break;
					case "abstract":
						if ( isEnum )
						{
							break;
						}
						retval |= TypeAttributes.Abstract;
						isAbstract = true;
						break;
					case "final":
						if ( !isEnum )
						{
							retval |= TypeAttributes.Sealed;
						}
						break;
				}
			}

			if ( defaultMod )
			{
				if ( isNested )
				{
					retval |= TypeAttributes.VisibilityMask;
				}
			}
			if ( isEnum )
			{
				if ( isNested )
				{
					retval |= TypeAttributes.Sealed;
				}
				return retval;
			}
			if (!isInterface)
			{
				retval |= TypeAttributes.BeforeFieldInit;
			}
			if (isAbstract)
			{
				// Abstract wins over final, since a CLR type cannot be both abstract and sealed.
				retval &= ~TypeAttributes.Sealed;
			}
			return retval;
		}

		/// <summary>
		/// Converts the name of a class to a .NET type. The package name (if any)
		/// is converted using the normal Java->.NET naming conventions (i.e.,
		/// foo.Bar -> foo.Bar), and the class name is known to be proxied.
		/// </summary>
		/// <param name="className">
		/// The name of the class to be converted.
		/// </param>
		/// <returns>
		/// A .NET type representing the class.
		/// </returns>
		internal static Type getType(string className)
		{
			return getType(className, false);
		}

		internal static Type getType(string className, bool noSubstituteProxy)
		{
			Type retVal = null;
			if ( className == null )
			{
				return null;
			}
			className = NestedClassConverter.dotNetFullName( className, false );
			if (ObjectHelper.IsJSharpCompatible) {
				if (className.StartsWith("java.") || className.StartsWith("javax.")) {
					className = "beltatra" + className;
				}
			}
			// Lookup order is the module being built, then loaded types, then TypeBuilders from
			// this run, and finally a substitute proxy unless noSubstituteProxy is set.
			retVal = currentModule.GetType(className);
			if ( retVal == null )
			{
				retVal = ObjectHelper.getType( className );
			}
			if ( retVal == null )
			{
				retVal = (Type)typeBuilders[ NestedClassConverter.javaFullName( className ) ];
			}
			if ( !noSubstituteProxy && retVal == null )
			{
				retVal = getSubstituteProxy(className);
			}
			return retVal;
		}

		/// <summary>
		/// Takes a Java class name and tries to find the most specific superclass
		/// of that class that the user marked as needing a substitute proxy. If no
		/// such superclass is found, returns the type for java.lang.Object, and maps
		/// it to the appropriate .NET type. This method should not be used if the
		/// class named is the substitute proxy being defined (or else the
		/// getSubstituteProxy() method would never be used.)
		/// </summary>
		/// <param name="className">
		/// The name of the class for which to find a substitute proxy.
		/// </param>
		/// <returns>
		/// The .NET type of the most specific substitute proxy for the class.
		/// </returns>
		private static Type getSubstituteProxy(string className)
		{
			int arrayModifier;
			// For an array name, the element type is substituted first and the array suffix is
			// reattached. For example "a.B[]" resolves through the substitute for "a.B".
			arrayModifier = className.IndexOf('[');
			if (arrayModifier != -1) {
				string baseName = className.Substring(0, arrayModifier);
				Type baseType = getSubstituteProxy(baseName);
				// baseType is never null when getSubstituteProxy returns normally, since the last
				// step always falls back to the base object proxy.
				string baseTypeName = NestedClassConverter.javaFullName(baseType.FullName, true);
				string fullArrayTypeName = baseTypeName + className.Substring(arrayModifier);
				Type retVal = currentModule.GetType(fullArrayTypeName);
				if (retVal == null) {
					retVal = ObjectHelper.getType(fullArrayTypeName);
				}
				return retVal;
			}
			Type proxyClass = null;
			proxyClass = (Type)substituteProxies[ className ];
			if ( proxyClass != null )
			{
				return proxyClass;
			}
			string[] superClasses = ObjectHelper.getSuperclassChain( className );
			// The first superclass in the chain that already has a loaded or generated proxy
			// becomes the substitute, and the result is cached per class name.
			for ( int i = 0; i < superClasses.Length; i++ )
			{
				if (ObjectHelper.IsJSharpCompatible) {
					if (superClasses[i].StartsWith("java.") || superClasses[i].StartsWith("javax.")) {
						superClasses[i] = "beltatra" + superClasses[i];
					}
				}
				proxyClass = ObjectHelper.getType( superClasses[ i ] );
				if ( proxyClass != null )
				{
					substituteProxies[ className ] = proxyClass;
					return proxyClass;
				}

				proxyClass = (Type)typeBuilders[ superClasses[i] ];
				if ( proxyClass != null )
				{
					substituteProxies[ className ] = proxyClass;
					return proxyClass;
				}
			}
			// The external substitute lookup is skipped while building a non-transient assembly or
			// while generating a method, field or constructor.
			if ( !ProxyAssembly.BuildingNonTransientProxyAssembly
				&& !ProxyMethod.generatingMethod
				&& !ProxyField.generatingField
				&& !ProxyConstructor.generatingConstructor
				&& proxyClass  == null )
			{
				proxyClass = ObjectHelper.getSubstituteProxy( className, null );
				if ( proxyClass != null )
				{
					substituteProxies[ className ] = proxyClass;
					return proxyClass;
				}
			}
			// The final fallback is the base object proxy, and that result is cached too, even
			// when it is null.
			proxyClass = (Type)typeBuilders[ ObjectHelper.BaseObjectName ];
			if (proxyClass == null)
			{
				proxyClass = ObjectHelper.getType(ObjectHelper.BaseObjectName);
			}
			substituteProxies[ className ] = proxyClass;
			return proxyClass;
		}
		
		/// <summary>
		/// Generates the standard supporting members of a proxy class: the native
		/// implementation property for mapped collections, the beltatraType property,
		/// the internal constructor and the finalizer.
		/// </summary>
		/// <param name="theClass">
		/// The TypeBuilder generated for the Java class being proxied.
		/// </param>
		private static void genStandardSupport(TypeBuilder theClass, ReferenceValueOptions rvo)
		{
			if ( theClass.IsInterface )
			{
				return;
			}
			// NativeImpl is added only for mapped-collection by-value classes that ClassInfo maps
			// to a native type.
			if ( rvo == ReferenceValueOptions.ByValueMappedCollection )
			{
				genNativeImpl( theClass );
			}
			genBELTATRAType( theClass );
			genIntConstructor( theClass, rvo );
			genFinalizer( theClass );
		}
		private static void genNativeImpl( TypeBuilder theClass )
		{
			Type nativeType = ClassInfo.getMappedClass( theClass.FullName );
			if ( nativeType == null )
			{
				return;
			}
			// private field
			FieldBuilder nativeVar = theClass.DefineField( "m_nativeImpl", nativeType, FieldAttributes.Private );
			// public property
			PropertyBuilder nativeImpl = theClass.DefineProperty( "NativeImpl", PropertyAttributes.None, nativeType, Type.EmptyTypes );

			// getter
			MethodBuilder getNativeImpl = theClass.DefineMethod("get_NativeImpl", MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.HideBySig, nativeType, Type.EmptyTypes);
			ILGenerator getIL = getNativeImpl.GetILGenerator();

			getIL.Emit(OpCodes.Ldarg_0);						//Define "this"
			getIL.Emit(OpCodes.Ldfld, nativeVar);	// Var that this sets to.
			getIL.Emit(OpCodes.Ret);

			nativeImpl.SetGetMethod(getNativeImpl);

			// setter
			MethodBuilder setNativeImpl = theClass.DefineMethod("set_NativeImpl", MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.HideBySig, typeof(void), new Type[] { nativeType } );
			setNativeImpl.DefineParameter(1, ParameterAttributes.None, "p1");
			ILGenerator setIL = setNativeImpl.GetILGenerator();

			setIL.Emit(OpCodes.Ldarg_0);	// Define "this"
			setIL.Emit(OpCodes.Ldarg_1);	// Get the args
			setIL.Emit(OpCodes.Stfld, nativeVar);
			setIL.Emit(OpCodes.Ret);

			nativeImpl.SetSetMethod(setNativeImpl);
		}
		private static void genBELTATRAType( TypeBuilder theClass )
		{
			PropertyBuilder beltatraType = theClass.DefineProperty("beltatraType", PropertyAttributes.None, typeof(string), new Type[] {});
			MethodBuilder getBELTATRAType = theClass.DefineMethod("get_beltatraType", MethodAttributes.Family | MethodAttributes.Virtual | MethodAttributes.HideBySig | MethodAttributes.SpecialName, typeof(string), Type.EmptyTypes );
			ILGenerator getIL = getBELTATRAType.GetILGenerator();
			// beltatraType returns the Java-style full name, fixed into the IL when the type is
			// generated.
			getIL.Emit( OpCodes.Ldstr, NestedClassConverter.javaFullName(theClass.FullName, true) );
			getIL.Emit( OpCodes.Ret );
			beltatraType.SetGetMethod( getBELTATRAType );
		}

		private static void genIntConstructor(TypeBuilder theClass, ReferenceValueOptions rvo)
		{
			// this code is to call the default constructor on the next superclass up.
			// the superclass may be a proxy generated here, or it may be a class with
			// a similar interface on the .NET side
			ConstructorInfo cinfo = ( ConstructorBuilder )ProxyConstructor.defaultConstructors[ NestedClassConverter.javaFullName(theClass.BaseType.FullName) ];
			if ( cinfo == null )
			{
				// the superclass has a public default constructor and has not been generated here yet
				cinfo = theClass.BaseType.GetConstructor( BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null );
			}
			// If neither lookup finds a parameterless constructor, cinfo stays null and the Call
			// emitted below has no target.
			if ( cinfo == null )
			{
				// the superclass has a non-public default constructor and has not been generated here yet
				cinfo = theClass.BaseType.GetConstructor( BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null );
			}

			ConstructorBuilder builder = ( ConstructorBuilder )constructors[ theClass ];
			ILGenerator il = builder.GetILGenerator();
			// The emitted internal constructor first runs the base default constructor, then
			// copies javaObjID from the BELTATRAObjID argument into objID.
			il.Emit(OpCodes.Ldarg_0);
			il.Emit(OpCodes.Call, cinfo);
			il.Emit(OpCodes.Ldarg_0);
			il.Emit(OpCodes.Ldarg_1);
			il.Emit(OpCodes.Ldfld, javaObjID);
			il.Emit(OpCodes.Stfld, objID);
			// Registers this proxy in ObjectWrapper.objMap under its boxed Int64 objID, holding it
			// only through a WeakReference so the map alone does not keep the proxy alive.
			il.Emit(OpCodes.Ldsfld, objMap);
			il.Emit(OpCodes.Ldarg_0);
			il.Emit(OpCodes.Ldfld, objID);
			il.Emit(OpCodes.Box, typeof(System.Int64));
			il.Emit(OpCodes.Ldarg_0);
			il.Emit(OpCodes.Newobj, weakRefCtor);
			il.EmitCall(OpCodes.Callvirt, hashTabSetItem, null);
			il.Emit(OpCodes.Ret);

		}

		private static void genFinalizer(TypeBuilder theClass)
		{
			// search for finalizer for the base class
			MethodBuilder fbBuilder = (MethodBuilder)finalizers[ theClass.BaseType ];
			MethodInfo fBuilder;
			if ( fbBuilder == null )
			{
				// it was not found, so it is a .NET Base class
				fBuilder = theClass.BaseType.GetMethod("Finalize", BindingFlags.NonPublic | BindingFlags.Instance );
			}
			else
			{
				fBuilder = fbBuilder;
			}
			// Interfaces never get an entry in finalizers; genStandardSupport returns early for
			// them before this is reached.
			MethodBuilder finalizer = ( MethodBuilder )finalizers[ theClass ];
			ILGenerator il = finalizer.GetILGenerator();
			il.Emit(OpCodes.Ldarg_0);
			il.EmitCall(OpCodes.Call, fBuilder, null);
			il.Emit(OpCodes.Ret);

		}

		internal static bool isPresent(string methodName, Type[] paramTypes, Type theClass, bool isInstance, bool isPublic)
		{
			if (NestedClassConverter.javaFullName(theClass.FullName).Equals( ObjectHelper.BaseObjectName ) ) {
				return false;
			}
			Type extends;
			extends = theClass.BaseType;
			if (extends == null) {
				return false;
			}
			if ( useMethodsTable )
			{
				// The loop stops at ObjectWrapper, the root of every proxy chain, or at the end of a
				// chain that doesn't reach it (a nested interface builder's base is System.Object).
				while ( extends != null && NestedClassConverter.javaFullName(extends.FullName) != "com.renrador.obrabex.ObjectWrapper" )
				{	// a typebuilder extends Object by default, look for it
					string sig = signatureString(methodName, paramTypes, extends);
					// In table mode a method counts as present if any superclass up to
					// ObjectWrapper declared the same signature, whatever its binding flags.
					if ( methods[ sig ] != null )
					{
						return true;
					}
					extends = extends.BaseType;
				}
			} else {
				while ( extends != null && NestedClassConverter.javaFullName(extends.FullName) != "com.renrador.obrabex.ObjectWrapper" )
				{	// a typebuilder extends Object by default, look for it
					try
					{
						if ( extends.GetMethod( methodName,
							( isInstance ? BindingFlags.Instance : BindingFlags.Static ) |
							( isPublic ? BindingFlags.Public : BindingFlags.NonPublic ),
							null, paramTypes, null ) != null )
						{
							return true;
						}
					}
					catch ( Exception )
					{
						// Any reflection failure, such as ambiguous overloads or an incomplete
						// type, is treated as not present.
						return false;
					}
					extends = extends.BaseType;
				}
			}
			return false;
		}

		/// <summary>
		/// Generates a string that represents the passed attributes, based on the
		/// names of the fields declared in <code>attribType</code>. This method
		/// assumes that <code>attriType</code> is an enumerated type and that no
		/// bitwise combinations of the values declared in it will be valid.
		/// </summary>
		/// <param name="attribType">
		/// The enumerated type that defines the attributes being examined.
		/// </param>
		/// <param name="attrs">
		/// The integral attributes themselves.
		/// </param>
		internal static string attributeStr(Type attribType, int attrs)
		{
			string retVal = "";
			if (!attribType.IsEnum)
			{
				return "invalid type";
			}
			FieldInfo[] fields = attribType.GetFields(
				BindingFlags.Static | BindingFlags.Public);
			for (int i = 0; i < fields.Length; i++)
			{
				int value = (int)fields[i].GetValue(null);
				// Zero-valued fields are skipped, and a multi-bit value is listed only when all
				// its bits are set. For example, VisibilityMask shows only when all three
				// visibility bits are set.
				if (value != 0 && (value & attrs) == value )
				{
					retVal += fields[i].Name + " ";
				}
			}			
			return retVal;
		}
	}
}
