using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Collections;
using System.IO;
using System.Threading;

using com.renrador.obrabex;
using com.renrador.solmeno.proxym;

namespace com.renrador.solmeno
{
    public class ProxyAssembly
    {
        /* This is set to point to this object when we're instantiating
         * a ProxyAssembly object that will not be transient.  The ProxyClass
         * objects can then use the ModuleBuilder that we were using
         * to do auxParam preprocessing of type objects.  See
         * ProxyClass for more information.
         */
        private static ProxyAssembly nonTransientProxyAssembly = null;
        /* A handle on our new .NET Framework assembly. */
        private AssemblyBuilder theAssembly;
        /* A handle on our new .NET Framework module inside our
         * new assembly into which we load all of our new classes.
         */
        private ModuleBuilder theModule;
        /* Set to true if this is a transientAssembly. */
        private bool isTransientProxy;
        /* Is this a compatible assembly--that is, should it produce
         * JSharp-compatible proxies?
         */
        private bool isJSharpCompatible;
        
        private ReferenceValueData refValData;
        private Hashtable threadTrue;
        
        /** 
         *  Give the Proxy Assembly knowledge about any classes the user can't use because they don't have the necessary
         *   license. Users will be warned to remove references to these classes (e.g. naming them in MSIL). 
         */ 
        private ArrayList missingClasses = new ArrayList();
        private ArrayList eeClasses = new ArrayList();
        /** a list value class names for which we couldn't write a corresponding value class proxy,
         * because the value class proxy's static member field (String constants) would have had the
         * same name as a member field in the original value class */
        private ArrayList conflictClasses = new ArrayList();
        
        /// <summary>
        /// Check whether we should store new proxyClass type builder in classMap of target App.
        /// </summary>
        public static bool BuildingNonTransientProxyAssembly
        {
            get { return ( nonTransientProxyAssembly != null ); }
        }

        /// <summary>
        /// Get the ModuleBuilder object associated with the ProxyAssembly instance.  We
        /// provide this for the satisfaction of the ProxyClass class.  It might use the
        /// ModuleBuilder object to create PlaceHolder types during auxParam
        /// preprocessing of method/property/constructor parameter types pointing
        /// to classes that have yet to be proxied (by a ProxyAssembly instance).
        /// </summary>
        internal ModuleBuilder TheModuleBuilder
        {
            get { return theModule; }
        }
        
        /** Did the last compile fail because one or more of the classes was not found in the CLASSPATH.
         *  The IDE's will ask this in a message box.
         */ 
        public ArrayList /* of Strings */ MissingClasses
        {
            get { return missingClasses;}
        }
    			
	public ArrayList /* of Strings */ EEClasses
        {
	    get { return eeClasses; }
	}
	
	public bool HasEEClasses
	{
	    get { return eeClasses.Count > 0; }
	}
	
	/**
	 *  Ask whether some class names were skipped becuase the proxy class would have had the same
	 *  name as a member field (in the original class).
	 */ 
	public ArrayList /* of Strings */ ConflictClasses
	{
	    get { return conflictClasses;  }
	}
	
	public bool HasConflictClasses
	{
	    get { return conflictClasses.Count > 0; }
	}
    			
    		public ProxyAssembly(  string[] classes, String assemblyName, String directory, bool append, bool verbose, bool noSupporting ) : 
  			this( classes, null, null, assemblyName, directory, append, verbose, noSupporting, null, Signing.dontSign, null, false, true )
			{}

        /// <summary>
        /// Build the ProxyAssembly and write its contents to a file whose name
        /// is based on the given assembly name.
        /// </summary>
        /// <param name="classes">An array of Strings of the fully-qualified names of the classes
        /// to be included in this ProxyAssembly.</param>
        /// <param name="refValData">This is a "ReferenceValueData" object used
        /// when building proxies that will be serialized. If the ProxyAssembly
        /// is going to be used with serialization, then we assume the
        /// ReferenceValueData object will have data. If so, then we add this to
        /// every proxy method call.</param>
        /// <param name="threadTrue">This is (indirectly) a table of all methods
        /// in the given assemblies that have been marked with the
        /// [AThread(true)] attribute.</param>
        /// <param name="assemblyName">The name to be given to this .NET Framework assembly.
        /// We write the contents of this ProxyAssembly to a file named after it with the extension ".dll".</param>
        /// <param name="directory">The directory to which to write the .NET Framework assembly to.
        /// If this is null, then we used the current directory.</param>
        /// <param name="append">Currently not used.</param>
        /// <param name="verbose">Verbose output to the console.</param>
        /// <param name="noSupporting">Whether to build supporting classes (such as value classes)
        /// , only the given "classes". If false, then we skip the generation of supporting classes.
        /// This is used by jnbbind when there is a single class specified.</param>
        /// <param name="versionNumber">The version number to give to the created assembly, or null
        /// if none is specified.</param>
        /// <param name="signingAction">A constant from the Signing enum that indicates how to sign the proxy, if at all.
        /// Only <b>sign</b> and <b>delaySign</b> are valid for this operation.</param>
        /// <param name="keyFile">The location of the key with which to sign, or null if no key is being used.</param>
        /// <param name="isJSharpCompatible">determines if proxy will generate jsharp-compatible code</param>
        /// <exception cref="AbstractProxyException"> One or more of the specified classes is not specified as concrete.</exception>
        /// <exception cref="BELTATRAException">there was a problem serializing.</exception>
        public ProxyAssembly( String[] classes, ReferenceValueData refValData, Hashtable threadTrue, String assemblyName, String directory, bool append, bool verbose, bool noSupporting, Version versionNumber, Signing signingAction, String keyFile, bool isJSharpCompatible, bool mapEnums )
        {
	    // The static field is overwritten by every non-transient build and never cleared in the
	    // code here, so BuildingNonTransientProxyAssembly stays true for the rest of the process
	    // once any saved assembly has been built.
	    nonTransientProxyAssembly = this; //tells the ProxyClasses not to use the type table
	    isTransientProxy = false; //tells the ProxyClass not to look up the type table
	    this.isJSharpCompatible = isJSharpCompatible;
	    // ObjectHelper.IsJSharpCompatible is process-wide, so this build's setting also becomes
	    // the default for transient assemblies created afterwards.
	    ObjectHelper.IsJSharpCompatible = isJSharpCompatible;
	    this.refValData = refValData;
	    this.threadTrue = threadTrue;
            
            AppDomain ad = Thread.GetDomain();
            AssemblyName assemblyN = new AssemblyName();
            
            assemblyN.Name = assemblyName;

            /* If the user has specified a version number, set it on the proxy. */
            if ( versionNumber != null )
            {
                assemblyN.Version = versionNumber;
            }
            
            /* If the user has selected to sign, set up keys such that
             * the signing happens at the SetCustomAttribute step.
             */
            FileStream fs;
            StrongNameKeyPair kp;
            // Both sign and delaySign read a key pair from keyFile, so keyFile must name a
            // readable key file for either action or the FileStream constructor throws. Any other
            // Signing value leaves the assembly unsigned.
            if ( signingAction == Signing.delaySign || signingAction == Signing.sign )
            {
                fs = new FileStream ( keyFile, FileMode.Open, FileAccess.Read );
                kp = new StrongNameKeyPair ( fs );
                // The stream is closed as soon as the key pair is read, so the file is not held
                // open while the rest of the assembly is built. If the StrongNameKeyPair
                // constructor throws, the stream is not closed.
                fs.Close();
                assemblyN.KeyPair = kp;
            }
            
            // AssemblyBuilderAccess.Save allows the Save call at the end but not execution. The
            // directory passed here is where Save writes the file.
            theAssembly = ad.DefineDynamicAssembly( assemblyN, AssemblyBuilderAccess.Save, directory );

	    // The attribute is added only when enums are not mapped, so the default case leaves
	    // nothing on the assembly.
	    if (!mapEnums) {
		Type t = typeof(NoMapEnumsAttribute);
		ConstructorInfo ctor = t.GetConstructors()[0];//only one constructor
		CustomAttributeBuilder attrBuilder =
		    new CustomAttributeBuilder(ctor, new Object[] { });
		theAssembly.SetCustomAttribute(attrBuilder);
	    }
            
            /* If the user selected to delay-sign, set the custom attribute
             * DelaySignAttribute( true ).
             */
            if ( signingAction == Signing.delaySign )
            {
                Type daType = typeof(System.Reflection.AssemblyDelaySignAttribute);
                ConstructorInfo daCtor = daType.GetConstructors()[0];//only one constructor
                CustomAttributeBuilder daAttrBuilder =
                    new CustomAttributeBuilder(daCtor, new Object[] { true } );
                theAssembly.SetCustomAttribute( daAttrBuilder );
            }
            
            /* Marks this Proxy assembly as "standard edition only" to avoid having Visual Studio .NET
             * complain that SE licenses can't be deployed in EE apps. The BELTATRAProConnection class uses this fact
             * to determine the appropriate license to test against, rather than the 'Product' setting. 
             */
            if ( !pm.isEE() )
            {
                Type seVerType = typeof(SEVersionAttribute);
                ConstructorInfo seVerCtor = seVerType.GetConstructors()[0];
                CustomAttributeBuilder seVerAttrBuilder = 
                    new CustomAttributeBuilder(seVerCtor, new Object[] {} );
                theAssembly.SetCustomAttribute(seVerAttrBuilder);
            }
            
            /** Similar as above for the Express edition. */
            if ( (!pm.isTrial()) && (pm.isExpress()) ) 
            {
		Type expressVersionType = typeof(ExpressVersionAttribute);
		ConstructorInfo expressVersionCtor = expressVersionType.GetConstructors()[0];
		CustomAttributeBuilder expressVersionBuilder = 
		    new CustomAttributeBuilder(expressVersionCtor, new Object[] {} );
		theAssembly.SetCustomAttribute(expressVersionBuilder);
	    }
	    
            if ( pm.isTrial() ) 
            {
		Type evalType = typeof(EvaluationLicenseAttribute);
		ConstructorInfo evalCtor = evalType.GetConstructors()[0];
		CustomAttributeBuilder evalBldr = new CustomAttributeBuilder(evalCtor, new object[] {}  );
		theAssembly.SetCustomAttribute(evalBldr);
	    }
             
            
	    Type aDescType = typeof(AssemblyDescriptionAttribute);
	    ConstructorInfo aDescCtor = aDescType.GetConstructors()[0];//only one constructor
	    CustomAttributeBuilder aDescAttrBuilder =
		new CustomAttributeBuilder(aDescCtor, new Object[] { "jnbproxies" });
	    theAssembly.SetCustomAttribute(aDescAttrBuilder);

            // This builds the Win32 version resource from the assembly attributes that have been
            // set. Attributes set after this call, such as the JSharp-compatible one, are not
            // reflected in it.
            theAssembly.DefineVersionInfoResource();

            // The module file name must match the name given to Save at the end, so both add
            // ".dll" to assemblyName.
            theModule = theAssembly.DefineDynamicModule( assemblyName, assemblyName + ".dll" );

            if (isJSharpCompatible) {
                Type attrType =
                    typeof(JSharpCompatibleAttribute);
                ConstructorInfo attrCtor = attrType.GetConstructors()[0];
                CustomAttributeBuilder attrBuilder =
                    new CustomAttributeBuilder(attrCtor, new Object[] {});
                theAssembly.SetCustomAttribute(attrBuilder);
                // A fresh builder is made for the module attribute, so the assembly and the module
                // each carry their own copy.
                attrBuilder =
                    new CustomAttributeBuilder(attrCtor, new Object[] {});
                theModule.SetCustomAttribute(attrBuilder);
                ObjectHelper.IsJSharpCompatible = true;
            }

	    if (!pm.isEE()) {
		// EE-only classes are taken out before either pass so they are never proxied. They are
		// recorded in eeClasses, which HasEEClasses reports to the caller.
		classes = filterEEClasses(classes, eeClasses);
	    }

            StandardIO.Out.WriteLine( Messages.getMessage("PROXYASSEMBLY_1") );
            
            ProxyClass.init();
            // The first pass defines every proxy type before any members are generated, so members
            // in the second pass can refer to types from any class in the list, whatever the list
            // order.
            for ( int i = 0; i < classes.Length; i++ )
            {
                StandardIO.Out.Write( (i+1) + "/" + classes.Length + ": " );

                // Build the proxy class, generating supporting classes
                // as needed.  These classes are not defined by the 
                // build operation, but are referenced by it and build
                // structures allow for them to be built later.
                try 
                {
                    ProxyClass.generateProxyClasses( theModule, classes[i], verbose, mapEnums );
                }
                catch ( NoClassDefFoundError )
                {
                    // keep running, some classes may still build successfully
                }
                catch ( UnsupportedClassVersionError )
                {
                    // keep running, some classes may still build successfully
                }
                catch ( VerifyError )
                {
                    // keep running, some classes may still build successfully
                }
                catch ( IncompatibleClassChangeError )
                {
                    // keep running, some classes may still build successfully
                }
                catch ( EnumSubclassException e )
                {
                    StandardIO.Out.WriteLine( Messages.getMessage("PROXYASSEMBLY_8"), e.Message);  
                    missingClasses.Add( String.Format( Messages.getMessage("PROXYASSEMBLY_9"),e.Message));
                }
                catch ( ConstantsConflictException e ) 
                {
                    StandardIO.Out.WriteLine( "*** conflict between class {0} and the helper class generated to go with {1}", e.ConstantsClassName, e.InterfaceClassName);
                    conflictClasses.Add( e.ConstantsClassName );
                }
            }
            StandardIO.Out.WriteLine( Messages.getMessage("PROXYASSEMBLY_2") );
            // The second pass fills in members and records failures per class. Only an
            // InvalidOperationException stops the whole build, and it does so before the wrapper
            // classes are built or the assembly is saved.
            for ( int i = 0; i < classes.Length; i++ )
            {
                // Build the proxy class, generating supporting classes
                // as needed.  These classes are not defined by the 
                // build operation, but are referenced by it and build
                // structures allow for them to be built later.
                try 
                {
                    StandardIO.Out.Write( (i+1) + "/" + classes.Length + ": " );
                    ProxyClass.generateProxyClassMembers( theModule, classes[i], verbose, noSupporting,
				  isJSharpCompatible, refValData, threadTrue, mapEnums );
                }
                catch ( System.TypeLoadException )
                {
                    StandardIO.Out.WriteLine( Messages.getMessage("PROXYASSEMBLY_3"), classes[i]);
                    missingClasses.Add( classes[i] );
                }
                catch ( ProxyBuildException e ) 
                {
                    StandardIO.Out.WriteLine( Messages.getMessage("PROXYASSEMBLY_4"),
                        e.ClassName, e.CauseClass);
                    missingClasses.Add( String.Format( Messages.getMessage("PROXYASSEMBLY_5"), e.ClassName, e.CauseClass ) );
                }
                
                catch ( System.InvalidOperationException )
                {
                    // The exception message is the class name alone, for example "a.b.C".
                    throw new AbstractProxyException( classes[i] );
                }
            }
            
            // The wrapper classes are needed to unbox the unrolled classes
            // i.e. a Java string type returned as a String[] is unrolled
            // and the first element is actually not wrapped and has to be
            // rewrapped before use
            String wrapperClassName;
            String arrayClassName;
            String enumClassName;
            // This reads the static flag rather than the isJSharpCompatible field, so it follows
            // whatever the flag holds after generation. The "beltatra" prefix matches the renaming of
            // java.* classes in JSharp-compatible mode.
            if (ObjectHelper.IsJSharpCompatible) {
                wrapperClassName = "jnbjava.lang.JavaString";
                arrayClassName = "jnbjava.lang.JavaArray";
                enumClassName = "jnbjava.lang.JavaEnum";
            } else {
                wrapperClassName = "java.lang.JavaString";
                arrayClassName = "java.lang.JavaArray";
                enumClassName = "java.lang.JavaEnum";
            }
            JavaWrapperBuilder.buildWrapper( theModule, wrapperClassName, typeof(System.String), "StringValue" );
            JavaWrapperBuilder.buildWrapper( theModule, arrayClassName, typeof(System.Array), "ArrayValue" );
            JavaWrapperBuilder.buildWrapper( theModule, enumClassName, typeof(System.Enum), "EnumValue" );
            
            // Save writes the file into the directory given to DefineDynamicAssembly. The assembly
            // is saved even when some classes were recorded as missing or conflicting.
            theAssembly.Save( assemblyName + ".dll" );

        } //end ProxyAssembly(...)

        /// <summary>
        /// The transient assembly runs only in memory and is never saved. Its classes are added one
        /// at a time through addClass.
        /// </summary>
        public ProxyAssembly()
        {
	    isTransientProxy = true;
	    isJSharpCompatible = ObjectHelper.IsJSharpCompatible;
            AppDomain ad = Thread.GetDomain();
            AssemblyName an = new AssemblyName();
            an.Name = "transientProxies";
            
            theAssembly = ad.DefineDynamicAssembly( an, AssemblyBuilderAccess.Run);
            
            Type aDescType = typeof(AssemblyDescriptionAttribute);
            ConstructorInfo aDescCtor = aDescType.GetConstructors()[0];
            
            CustomAttributeBuilder aDescAttrBuilder =
                new CustomAttributeBuilder(aDescCtor, new Object[] { "transientProxies" });
            theAssembly.SetCustomAttribute(aDescAttrBuilder);

            if (!pm.isEE()) {
                Type seVerType = typeof(SEVersionAttribute);
                ConstructorInfo seVerCtor = seVerType.GetConstructors()[0];
                CustomAttributeBuilder seVerAttrBuilder = 
                    new CustomAttributeBuilder(seVerCtor, new Object[] {} );
                theAssembly.SetCustomAttribute(seVerAttrBuilder);
            }
            if (!pm.isTrial()) {
                // Unlike the saving constructor, this also honours an Express version attribute
                // reported by the manager, so addClass can refuse transient builds for such a
                // licence.
                if (pm.isExpress() || pm.hasExpressVersionAttribute()) {
                    Type expressVersionType = typeof(ExpressVersionAttribute);
                    ConstructorInfo expressVersionCtor = expressVersionType.GetConstructors()[0];
                    CustomAttributeBuilder expressVersionBuilder = 
                        new CustomAttributeBuilder(expressVersionCtor, new Object[] {} );
                    theAssembly.SetCustomAttribute(expressVersionBuilder);
                }
            }
            
            theModule = theAssembly.DefineDynamicModule( "transientProxies" );
        }

        /// <summary>
        /// This returns null for a non-transient assembly, or when the built module has no type
        /// under the converted name. It throws InvalidLicenseException for Express, and for EE-only
        /// classes on a non-EE licence.
        /// </summary>
        public Type addClass( ClassInfo ci ) 
	{
	    // The flag only ever moves from false to true here, so a JSharp-compatible setting is kept
	    // even if the static flag is turned off later.
	    if (!isJSharpCompatible) {
		isJSharpCompatible = ObjectHelper.IsJSharpCompatible;
	    }

	    if (!isTransientProxy) {
		return null;
	    }

            /** Separate the Express product from full and full/EE by not allowing transient proxies in Express. */
            if ((!pm.isTrial())) 
            {
		if ((pm.isExpress() || pm.hasExpressVersionAttribute())) 
		{
		    throw new InvalidLicenseException(Messages.getMessage("PROXYASSEMBLY_6"));
		}
	    }

	    
            /* we need all of the nested classes of the class we're trying
             * to generate proxies for
             */
            ClassInfo[] nestingTree = getNestingTree( ci );

            /* make sure that supporting classes such as value classes
             * are included
             */
            ClassTree2 classTree = new ClassTree2();
            Hashtable classesSeen = new Hashtable();
            
            for ( int i = 0; i < nestingTree.Length; i++ ) 
	    {
		classesSeen[ nestingTree[i].className ] = nestingTree[i];
                classTree.addClass( nestingTree[i].className, false, false );
            }

            /* retrieve the supporting classes in an array of fully-qualified classNames
             * then filter through those that are in the nestingTree and form
             * a final array of ClassInfo objects
             */
            String[] supporting =
                classTree.printSupportingClasses();
            ArrayList nestingClasses = new ArrayList();
            for ( int i = 0; i < supporting.Length; i++ ) 
	    {
                String cn = supporting[i];
                
                /* these classes are always filtered out because we'll always 
                 * have them in memory
                 */
                if ( !(cn.Equals("java.lang.Object")) && 
                     !(cn.Equals("java.lang.Class")) ) {
                    /* only include those supporting classes that are in
                     * the nesting tree
                     */
                    if ( classesSeen.ContainsKey( cn ) ) 
		    {
                        nestingClasses.Add( classesSeen[ supporting[i] ] );
                    }
                }
            }
            nestingTree = (ClassInfo[])
                nestingClasses.ToArray(typeof(ClassInfo));

	    
            /* in case these are running in the future, we need to suppress
             * any output
             */
            StandardIO.SuppressOutput = true;
            
            /** We need to check if the class we're about to attempt to build
             *  is an EE class (i.e. one we can't build because of licencing),
             *  and raise an exception if this is the case. We store this in an
             *  ArrayList which we can output at the end if an exception occurs.
             */
            bool foundEEClass = false;
            for ( int i = 0; i < nestingTree.Length; i++ ) 
	    {
                /* similar to above, if we already have this class built, we
                 * don't need to go through these steps
                 */
                String cn = nestingTree[i].className;
                
                if ( isJSharpCompatible ) 
		{
                    // In JSharp-compatible mode, java.* and javax.* proxies are registered under a
                    // "beltatra" prefix, for example java.util.Map becomes jnbjava.util.Map. The name
                    // looked up must match that.
                    if ( cn.StartsWith( "java." )  || 
			 cn.StartsWith( "javax." ) )  {
                        cn = "beltatra" + cn;
                    }
                }
                
                if ( !(ProxyClass.typeBuilders.Contains( cn )) )
                {
		    // An EE class is recorded but still generated, and the licence exception is thrown
		    // only after the whole tree has been processed.
		    if ( !(pm.isEE()) && isEEClass( cn ))
		    {
			foundEEClass = true;
			eeClasses.Add(cn);
		    }

		    ProxyClass.generateProxyClasses( theModule, nestingTree[ i ], false, MapEnumHelper.MapEnums );
		    ProxyClass.generateProxyClassMembers
			( theModule, nestingTree[ i ], false, false,
			  isJSharpCompatible,
			  refValData, threadTrue, MapEnumHelper.MapEnums);
                }
            }

            /* turn back on output */
            StandardIO.SuppressOutput = false;
            
	    /** if we hit an EE class, throw an InvalidLicenseException */
	    if (foundEEClass) 
	    {
		String classStr = "";
		// eeClasses keeps growing across calls on the same instance, so the message lists every EE
		// class seen so far, each followed by ", ", including a trailing one.
		foreach (String s in eeClasses) 
		{
		    classStr += s + ", ";
		}
		throw new InvalidLicenseException(Messages.getMessage("PROXYASSEMBLY_7") + " " + classStr);
	    }

            /* at this point, all of the classes should be available via
             * getType() on the theModule object
             */
            String className = ci.className;
                    
            if ( isJSharpCompatible ) 
	    {
                if ( className.StartsWith( "java." )  || 
		     className.StartsWith( "javax." ) )  {
                    className = "beltatra" + className;
                }
            }
            
	    // Convert Java nested class notation to the .NET version.
            String beltatraClassName = null;
            // Only the outer name is converted to .NET notation here. The inner names were already
            // handled by removeDoubleDollarSigns.
            if ( ci.isNested ) 
	    {
                beltatraClassName = 
                    NestedClassConverter.dotNetFullName
                    ( NestedClassConverter.removeDoubleDollarSigns( className ), false );
                } 
            else 
	    {
                beltatraClassName = NestedClassConverter.removeDoubleDollarSigns( className );
		}

            // this could return null
            return theModule.GetType( beltatraClassName );
        }

	/// <summary>
	/// This climbs to the outermost enclosing class, then returns that class and all of its nested
	/// classes in depth-first preorder, so the enclosing class always comes before its nested
	/// classes.
	/// </summary>
	private ClassInfo[] getNestingTree( ClassInfo ci ) 
	{
	    if ( ci.isNested ) 
	    {
		return getNestingTree( new ClassInfo( ci.enclosingClassName ) );
	    }
	    return (ClassInfo[]) getNestingTreeFromRoot( ci ).ToArray(typeof(ClassInfo));
        }
        private ArrayList getNestingTreeFromRoot( ClassInfo ci) 
	{
	    ArrayList tree = new ArrayList();
	    tree.Add( ci );
	    // Each nested class gets a new ClassInfo built from its name. The recursion ends at
	    // classes that have no nestedClasses.
	    foreach ( String current in ci.nestedClasses ) 
	    {
		ArrayList children = getNestingTreeFromRoot( new ClassInfo( current ));
		tree.AddRange(children);
	    }
	    return tree;
	}
	
        /// <summary>
        /// This splits the class list. EE classes go into the eeClasses argument, and the rest are
        /// returned in their original order.
        /// </summary>
        private static String[] filterEEClasses(String[] classes, ArrayList eeClasses) 
	{
            ArrayList filteredClasses = new ArrayList();
            foreach( String className in classes )
	    {
                if ( isEEClass( className ) ) 
		{
                    eeClasses.Add( className );
                } 
		else 
		{
                    filteredClasses.Add( className );
                }
	    }
            return (string[])filteredClasses.ToArray(typeof(String));
        }
        
	/// <summary>
	/// Only the exact package before the last dot is checked, so a subpackage that is not listed
	/// (for example javax.servlet.foo) is not treated as EE. A name with no dot is never EE.
	/// </summary>
	private static bool isEEClass( String className ) 
	{
	    int index = className.LastIndexOf( '.' );
	    if ( index == -1 ) 
	    {
		return false;
	    }
	    String packageName = className.Substring( 0, index );
	    // The table is used only as a set. Its values are null and only the keys are looked up.
	    if ( eePackagesTable.Contains( packageName ) )
	    {
		return true;
	    } 
	    else 
	    {
		return false;
	    }
	}

	private static readonly ProxyManager pm = 
	    ProxyMFactory.getInstance( "PProxyManager" );

	private static Hashtable eePackagesTable = new Hashtable();
	static ProxyAssembly() 
	{
	    eePackagesTable[ "javax.activation" ] = null;
	    eePackagesTable[ "javax.ejb" ] = null;
	    eePackagesTable[ "javax.ejb.spi" ] = null;
	    eePackagesTable[ "javax.enterprise.deploy.model" ] = null;
	    eePackagesTable[ "javax.enterprise.deploy.shared" ] = null;
	    eePackagesTable[ "javax.enterprise.deploy.shared.factories" ] = null;
	    eePackagesTable[ "javax.enterprise.deploy.spi" ] = null;
	    eePackagesTable[ "javax.enterprise.deploy.spi.exceptions" ] = null;
	    eePackagesTable[ "javax.enterprise.deploy.spi.factories" ] = null;
	    eePackagesTable[ "javax.enterprise.deploy.spi.status" ] = null;
	    eePackagesTable[ "javax.jms" ] = null;
	    eePackagesTable[ "javax.mail" ] = null;
	    eePackagesTable[ "javax.mail.event" ] = null;
	    eePackagesTable[ "javax.mail.internet" ] = null;
	    eePackagesTable[ "javax.mail.search" ] = null;
	    eePackagesTable[ "javax.management" ] = null;
	    eePackagesTable[ "javax.management.j2ee" ] = null;
	    eePackagesTable[ "javax.management.j2ee.statistics" ] = null;
	    eePackagesTable[ "javax.management.loading" ] = null;
	    eePackagesTable[ "javax.management.modelmbean" ] = null;
	    eePackagesTable[ "javax.management.monitor" ] = null;
	    eePackagesTable[ "javax.management.openmbean" ] = null;
	    eePackagesTable[ "javax.management.relation" ] = null;
	    eePackagesTable[ "javax.management.timer" ] = null;
	    eePackagesTable[ "javax.resource" ] = null;
	    eePackagesTable[ "javax.resource.cci" ] = null;
	    eePackagesTable[ "javax.resource.spi" ] = null;
	    eePackagesTable[ "javax.resource.spi.endpoint" ] = null;
	    eePackagesTable[ "javax.resource.spi.security" ] = null;
	    eePackagesTable[ "javax.resource.spi.work" ] = null;
	    eePackagesTable[ "javax.security.jacc" ] = null;
	    eePackagesTable[ "javax.servlet" ] = null;
	    eePackagesTable[ "javax.servlet.http" ] = null;
	    eePackagesTable[ "javax.servlet.jsp" ] = null;
	    eePackagesTable[ "javax.servlet.jsp.el" ] = null;
	    eePackagesTable[ "javax.servlet.jsp.tagext" ] = null;
	    eePackagesTable[ "javax.transaction" ] = null;
	    eePackagesTable[ "javax.transaction.xa" ] = null;
	}
    } // end ProxyAssembly
    
    /** wrapper for the Java-side class tree used to find the supporting classes of a class */
    public class ClassTree2 : ObjectWrapper {
        protected override String beltatraType { get { return ("com.renrador.solmeno.ClassTree2"); } }
        
        public ClassTree2() {
            // Both this test and the one in the other constructor pass only when beltatraType is not
            // overridden, so a subclass with its own beltatraType skips constructing the Java object
            // here.
            if (beltatraType == "com.renrador.solmeno.ClassTree2") {
                try {
                    BELTATRAObjID id =
                        beltatraDispatcher.construct("com.renrador.solmeno.ClassTree",
                        new String [] {},
                        new Object [] {}
                        );
                    objID = id.javaObjID;
                    // The map holds a WeakReference, so registering here does not keep the wrapper
                    // alive.
                    objMap[objID] = new WeakReference(this);
                }
                catch (BELTATRAException ex) {
                    ExceptionFactory.throwException(ex, objMap);
                }
            }
        }
        public ClassTree2(String jarFileName,bool skipMissingClasses) {
            if (beltatraType == "com.renrador.solmeno.ClassTree2") {
                try {
                    BELTATRAObjID id =
                        beltatraDispatcher.construct("com.renrador.solmeno.ClassTree",
                        new String []  {"Ljava.lang.String;","Z"},
                        convertParamsToJava(new Object [] {jarFileName,skipMissingClasses})
                        );
                    objID = id.javaObjID;
                    objMap[objID] = new WeakReference(this);
                }
                catch (BELTATRAException ex) {
                    ExceptionFactory.throwException(ex, objMap);
                }
            }
        }
        
        public virtual void addClass(String className,bool inclSupported) {
            try {
                beltatraDispatcher.voidVirtualCall(this.objID, "addClass",
                    new String []  {"Ljava.lang.String;","Z"},
                    convertParamsToJava(new Object [] {className,inclSupported}));
            }
            catch (BELTATRAException ex) {
                ExceptionFactory.throwException(ex, objMap);
            }
        }
        
        public virtual void addClass(String className,bool inclSupported,bool inclNested) {
            try {
                beltatraDispatcher.voidVirtualCall(this.objID, "addClass",
                    new String []  {"Ljava.lang.String;","Z","Z"},
                    convertParamsToJava(new Object [] {className,inclSupported,inclNested}));
            }
            catch (BELTATRAException ex) {
                ExceptionFactory.throwException(ex, objMap);
            }
        }
        
        /**
         * write the .NET classes that need to be supporting classes out to a string array
         * var decls
         */
        public virtual String[] printSupportingClasses() {
            try {
                object beltatraToRes = (object)
                    beltatraDispatcher.objectVirtualCall(this.objID, "printSupportingClasses",
                    new String []  {},
                    convertParamsToJava(new Object [] {}));
                // A Java-side failure is rethrown by ExceptionFactory. The null return in the
                // catch only keeps the compiler satisfied.
                return (String[])convertObjFromJava((ObjectWrapper)this, Type.GetType("System.String[]"), beltatraToRes);
            }
            catch (BELTATRAException ex) {
                ExceptionFactory.throwException(ex, objMap);
                return null;
            }
        }
        
        internal ClassTree2( BELTATRAObjID theObj ) {
            this.objID = theObj.javaObjID;
            objMap[this.objID] = new WeakReference(this);
        }
        ~ClassTree2() {
        }
    }

    public class AbstractProxyException : Exception 
    {
        public AbstractProxyException( String message) : base (message) { }
  }  
    
    [Serializable]
    public class ProxyBuildException : ApplicationException {
        private String m_className;
        private String m_causeClass;
        
        internal ProxyBuildException( String className, String causeClass ) : 
            base( createMessage( className, causeClass ) ) {
            m_className = className;
            m_causeClass = filterClassName(causeClass);
        }
        
        public String ClassName {
            get { return m_className; }
        }
        public String CauseClass {
            get { return m_causeClass; }
        }
        
        /* It would be preferable to not actually
         * blow-up if programmers mess with building
         * proxies, but there are a lot of dependencies in
         * building classes, and without much error
         * checking, it's tough to determine what
         * needs to be there and what doesn't.  As such,
         * we'll give a nice message at the very least!
         */
        private static String createMessage( String className, String causeClass ) {
            causeClass = filterClassName(causeClass);
            String msgBase = Messages.getMessage("PROXYBUILDEXCEPTION_1");
            return String.Format(msgBase, className, causeClass);
        }
        

        /// <summary>
        /// JVM descriptors are turned into dotted names, for example "Ljava/lang/String;" becomes
        /// "java.lang.String". Slashes are replaced first, and the leading L and trailing ; are
        /// then removed.
        /// </summary>
        private static String filterClassName( String name ) {
            name = name.Replace("/",".");
            // This seems a little greasy
            if ( name.StartsWith("L") && name.EndsWith(";") ) {
                name = name.Substring(1, name.Length - 2);
            }
            return name;
        }
    }

    /** A class that is raised if the ClassInfo object thinks that a class is an enum, but
     * it's not. */
    public class EnumSubclassException : Exception 
    {
	public EnumSubclassException( String className ) : base ( className ) {}
    }
}
