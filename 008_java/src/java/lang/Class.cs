using System;
using System.ComponentModel;
using System.Reflection;
using com.renrador.obrabex;
using com.renrador.solmeno;

namespace java.lang
{
/**
 * Instances of the class <tt>Class</tt> represent classes and
 * interfaces in a running Java application.  An enum is a kind of
 * class and an annotation is a kind of interface.  Every array also
 * belongs to a class that is reflected as a <tt>Class</tt> object
 * that is shared by all arrays with the same element type and number
 * of dimensions.  The primitive Java types (<code>boolean</code>,
 * <code>byte</code>, <code>char</code>, <code>short</code>,
 * <code>int</code>, <code>long</code>, <code>float</code>, and
 * <code>double</code>), and the keyword <code>void</code> are also
 * represented as <tt>Class</tt> objects.
 *
 * <p> <tt>Class</tt> has no public constructor. Instead a <tt>Class</tt>
 * object is constructed automatically by the Java Virtual Machine as classes
 * are loaded and by calls to the <tt>defineClass</tt> method in the class
 * loader.
 *
 * <p> The following example uses a <tt>Class</tt> object to print the
 * class name of an object:
 *
 * <p> <blockquote><pre>
 *     void printClassName(Object obj) {
 *         System.out.println("The class of " + obj +
 *                            " is " + obj.getClass().getName());
 *     }
 * </pre></blockquote>
 *
 * <p> It is also possible to get the <tt>Class</tt> object for a named
 * type (or for void) using a class literal.  For example:
 *
 * <blockquote>
 *     <tt>System.out.println("The name of class Foo is: "+Foo.class.getName());</tt>
 * </blockquote>
 *
 * @param <T> the type of the class modeled by this <code>Class</code>
 * object.  For example, the type of <code>String.class</code> is {@code
 * Class<String>}.  Use {@code Class<?>} if the class being modeled is
 * unknown.
 *
 * @see     java.lang.ClassLoader#defineClass(byte[], int, int)
 * @since   JDK1.0
 */
public sealed class Class : global::java.lang.Object
    {
        /**
         * Null-param protected constructor.
         * <b><i>Internal RenraDor use only!</i></b>
         */
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("this proxy default constructor is for internal use only, and should not be called " +
			 "by user code.", true)]
        protected Class() {}

        /**
         * Non-standard internal RenraDor-specific constructor.
         * <b><i>Internal RenraDor use only!</i></b>
         */
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal Class(BELTATRAObjID javaObjID) 
        {
        	// The Java-side identifier comes first because the map entry below is keyed by it.
        	objID = javaObjID.javaObjID;
        	// The map holds only a weak reference, so the proxy can still be collected. A later
        	// proxy for the same identifier replaces this entry.
        	ObjectWrapper.objMap[objID] = new WeakReference(this);        }

        /// <summary>
        /// This is the Java class name the bridge uses for this proxy type. It must match the Java
        /// class exactly.
        /// </summary>
        protected override string beltatraType
            {
                get
                {
                    return "java.lang.Class";
                }
            }

        /// <summary>
        /// Fetches the Java Class object for java.lang.Class itself by calling Class.forName on the
        /// Java side. Each read makes a new bridge round trip.
        /// </summary>
        public static Class JavaClass
            {
                get
                {
                    try
                        {
                            // The push is paired with the pop in the finally block, so the stack
                            // stays balanced whether the call returns or throws.
                            ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                            object returnObject = null;
                            
                            // The class name is passed as a literal string without going through
                            // convertParamsToJava. The one-element signature array selects the
                            // forName(String) overload.
                            returnObject = ObjectWrapper.statBeltatraDispatcher.objectStaticCall("java.lang.Class", "forName", new string[] {"Ljava.lang.String;"}, new object[] {"java.lang.Class"});
                            // The owner is null because this is a static call with no proxy
                            // instance to attach the result to.
                            return (Class)ObjectWrapper.convertObjFromJava(null, System.Type.GetType("java.lang.Class"), returnObject);
                        }
                    catch (BELTATRAException e)
                        {
                            // A bridge failure becomes a .NET exception that mirrors the Java one,
                            // using objMap to resolve objects it refers to.
                            ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                            // This return runs only if throwException returns without throwing. It
                            // exists to satisfy the compiler's rule that every path returns a
                            // value.
                            return null;
                        }
                    finally
                        {
                            // Runs on success and on failure, keeping each push matched by exactly
                            // one pop.
                            ProxyAssemblyStack.popAssembly();
                        }
                }
            }
	
	/**
	 * Returns the <tt>Class</tt> object associated with the class or
	 * interface with the given string name.  Invoking this method is
	 * equivalent to:
	 *
	 * <blockquote>
	 *  <tt>Class.forName(className, true, currentLoader)</tt>
	 * </blockquote>
	 *
	 * where <tt>currentLoader</tt> denotes the defining class loader of
	 * the current class.
	 *
	 * <p> For example, the following code fragment returns the
	 * runtime <tt>Class</tt> descriptor for the class named
	 * <tt>java.lang.Thread</tt>:
	 *
	 * <blockquote>
	 *   <tt>Class&nbsp;t&nbsp;= Class.forName("java.lang.Thread")</tt>
	 * </blockquote>
	 * <p>
	 * A call to <tt>forName("X")</tt> causes the class named
	 * <tt>X</tt> to be initialized.
	 *
	 * @param      className   the fully qualified name of the desired class.
	 * @return     the <tt>Class</tt> object for the class with the
	 *             specified name.
	 * @exception LinkageError if the linkage fails
	 * @exception ExceptionInInitializerError if the initialization provoked
	 *            by this method fails
	 * @exception ClassNotFoundException if the class cannot be located
	 */
	public static Class forName(string arg0)
            {
                // Every proxy method below follows this pattern: push the assembly, check
                // disposal, dispatch by name and signature, convert the result, translate bridge
                // errors, and pop in finally.
                try
                    {
                        // The executing assembly is pushed so that result conversion can resolve
                        // proxy types from this assembly while the call is in progress.
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        object returnObject = null;
                        // Static dispatch: there is no objID. The class is named as a string on
                        // the Java side.
                        returnObject = ObjectWrapper.statBeltatraDispatcher.objectStaticCall("java.lang.Class", 
														"forName", 
														new string[] {"Ljava.lang.String;"},
														(object[])ObjectWrapper.convertParamsToJava(new object[] {
															arg0
														}));
                        // The target type is named with its full assembly identity, so resolution
                        // depends on the assembly being named "logging" with a null public key
                        // token.
                        return (Class)ObjectWrapper.convertObjFromJava(null, System.Type.GetType("java.lang.Class, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Errors such as ClassNotFoundException on the Java side come back as
                        // BELTATRAException and are rethrown here.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // This return runs only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        // Pops even when forName fails, so a missing class does not leave the
                        // assembly on the stack.
                        ProxyAssemblyStack.popAssembly();
                    }
            }

	/**
	 * Converts the object to a string. The string representation is the
	 * string "class" or "interface", followed by a space, and then by the
	 * fully qualified name of the class in the format returned by
	 * <code>getName</code>.  If this <code>Class</code> object represents
	 * a primitive type, this method returns the name of the primitive type.  If
	 * this <code>Class</code> object represents void this method returns
	 * "void".
	 *
	 * @return a string representation of this class object.
	 */
    public override string toString()
            {
                // All instance calls share one shape. Only the method name, the signature strings,
                // the arguments and the result type differ.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        // The disposal check comes before dispatch so a disposed proxy never sends
                        // its objID to Java.
                        checkDisposed();
                        object returnObject = null;
                        // An empty signature array and an empty argument array select the
                        // no-argument overload.
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "toString", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        // The string result is converted back through the bridge. The mscorlib
                        // identity pins the .NET 4.0 System.String type.
                        return (string)ObjectWrapper.convertObjFromJava(this, System.Type.GetType("System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns. Callers should not read null
                        // here as a normal result.
                        return null;
                    }
                finally
                    {
                        // Balances the push above on every exit path.
                        ProxyAssemblyStack.popAssembly();
                    }
            }

    /**
	 * Returns the <code>ProtectionDomain</code> of this class.
	 *
	 * @return the ProtectionDomain of this class.
	 *
	 * @see java.security.ProtectionDomain
	 * @since 1.2
	 */
	public java.lang.Object getProtectionDomain()
            {
                // The result comes back typed as the generic proxy Object, not a ProtectionDomain
                // proxy.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        // Must run after the push so the finally pop always matches it, even when
                        // this check throws.
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getProtectionDomain", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        // Passing this as the owner ties the returned proxy to the proxy that made
                        // the call.
                        return (java.lang.Object)ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // A SecurityException raised in Java surfaces here as a rethrown .NET
                        // exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        // Pops on every exit path.
                        ProxyAssemblyStack.popAssembly();
                    }
            }
	
	/**
	 * Determines if the class or interface represented by this
	 * <code>Class</code> object is either the same as, or is a superclass or
	 * superinterface of, the class or interface represented by the specified
	 * <code>Class</code> parameter. It returns <code>true</code> if so;
	 * otherwise it returns <code>false</code>. If this <code>Class</code>
	 * object represents a primitive type, this method returns
	 * <code>true</code> if the specified <code>Class</code> parameter is
	 * exactly this <code>Class</code> object; otherwise it returns
	 * <code>false</code>.
	 *
	 * <p> Specifically, this method tests whether the type represented by the
	 * specified <code>Class</code> parameter can be converted to the type
	 * represented by this <code>Class</code> object via an identity conversion
	 * or via a widening reference conversion. See <em>The Java Language
	 * Specification</em>, sections 5.1.1 and 5.1.4 , for details.
	 *
	 * @param cls the <code>Class</code> object to be checked
	 * @return the <code>boolean</code> value indicating whether objects of the
	 * type <code>cls</code> can be assigned to objects of this class
	 * @exception NullPointerException if the specified Class parameter is
	 *            null.
	 * @since JDK1.1
	 */
    public bool isAssignableFrom(Class arg0)
            {
                // The Java receiver is this proxy's class. The argument is the candidate subtype.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        // Checked before the call so a disposed proxy never dispatches.
                        checkDisposed();
                        // The typed booleanVirtualCall returns a .NET bool directly, so no
                        // convertObjFromJava step is needed.
                        return beltatraDispatcher.booleanVirtualCall(objID, "isAssignableFrom", new string[] {"Ljava.lang.Class;"}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
															arg0
														}));
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // false is only the compiler-required fallback. It does not mean "not
                        // assignable".
                        return false;
                    }
                finally
                    {
                        // Balances the push whatever the outcome.
                        ProxyAssemblyStack.popAssembly();
                    }
            }

    /**
	 * Determines if the specified <code>Object</code> is assignment-compatible
	 * with the object represented by this <code>Class</code>.  This method is
	 * the dynamic equivalent of the Java language <code>instanceof</code>
	 * operator. The method returns <code>true</code> if the specified
	 * <code>Object</code> argument is non-null and can be cast to the
	 * reference type represented by this <code>Class</code> object without
	 * raising a <code>ClassCastException.</code> It returns <code>false</code>
	 * otherwise.
	 *
	 * <p> Specifically, if this <code>Class</code> object represents a
	 * declared class, this method returns <code>true</code> if the specified
	 * <code>Object</code> argument is an instance of the represented class (or
	 * of any of its subclasses); it returns <code>false</code> otherwise. If
	 * this <code>Class</code> object represents an array class, this method
	 * returns <code>true</code> if the specified <code>Object</code> argument
	 * can be converted to an object of the array class by an identity
	 * conversion or by a widening reference conversion; it returns
	 * <code>false</code> otherwise. If this <code>Class</code> object
	 * represents an interface, this method returns <code>true</code> if the
	 * class or any superclass of the specified <code>Object</code> argument
	 * implements this interface; it returns <code>false</code> otherwise. If
	 * this <code>Class</code> object represents a primitive type, this method
	 * returns <code>false</code>.
	 *
	 * @param   obj the object to check
	 * @return  true if <code>obj</code> is an instance of this class
	 *
	 * @since JDK1.1
	 */
    public bool isInstance(java.lang.Object arg0)
            {
                // Follows the same pattern as isAssignableFrom, but the parameter is declared as
                // Object in the signature.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        // Checked before the call so a disposed proxy never dispatches.
                        checkDisposed();
                        // The signature names java.lang.Object so the Java overload resolves even
                        // for proxies of subclasses.
                        return beltatraDispatcher.booleanVirtualCall(objID, "isInstance", new string[] {"Ljava.lang.Object;"}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
															arg0
														}));
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // false is only the compiler-required fallback. A null argument yields
                        // false from Java, not from here.
                        return false;
                    }
                finally
                    {
                        // Balances the push whatever the outcome.
                        ProxyAssemblyStack.popAssembly();
                    }
            }

    /**
	 * Returns the  Java language modifiers for this class or interface, encoded
	 * in an integer. The modifiers consist of the Java Virtual Machine's
	 * constants for <code>public</code>, <code>protected</code>,
	 * <code>private</code>, <code>final</code>, <code>static</code>,
	 * <code>abstract</code> and <code>interface</code>; they should be decoded
	 * using the methods of class <code>Modifier</code>.
	 *
	 * <p> If the underlying class is an array class, then its
	 * <code>public</code>, <code>private</code> and <code>protected</code>
	 * modifiers are the same as those of its component type.  If this
	 * <code>Class</code> represents a primitive type or void, its
	 * <code>public</code> modifier is always <code>true</code>, and its
	 * <code>protected</code> and <code>private</code> modifiers are always
	 * <code>false</code>. If this <code>Class</code> object represents an
	 * array class, a primitive type or void, then its <code>final</code>
	 * modifier is always <code>true</code> and its interface modifier is
	 * always <code>false</code>. The values of its other modifiers are not
	 * determined by this specification.
	 *
	 * <p> The modifier encodings are defined in <em>The Java Virtual Machine
	 * Specification</em>, table 4.1.
	 *
	 * @return the <code>int</code> representing the modifiers for this class
	 * @see     java.lang.reflect.Modifier
	 * @since JDK1.1
	 */
    public int getModifiers()
            {
                // Returns the raw modifier bit mask from Java, which is meant to be decoded bit by
                // bit.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        // intVirtualCall returns the int directly without an object conversion.
                        return beltatraDispatcher.intVirtualCall(objID, "getModifiers", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // 0 is only the compiler-required fallback. A real class can also have
                        // modifiers equal to 0, so 0 alone does not signal an error.
                        return 0;
                    }
                finally
                    {
                        // Balances the push whatever the outcome.
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /**
	 * Determines if the specified <code>Class</code> object represents an
	 * interface type.
	 *
	 * @return  <code>true</code> if this object represents an interface;
	 *          <code>false</code> otherwise.
	 */
    public bool isInterface()
            {
                // Each flag query is a separate round trip to Java. Callers checking several flags
                // pay for each call.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        // Checked before the call so a disposed proxy never dispatches.
                        return beltatraDispatcher.booleanVirtualCall(objID, "isInterface", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return false;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }

    /**
	 * Returns true if this <code>Class</code> object represents an array class.
	 *
	 * @return <code>true</code> if this object represents an array class;
	 *         <code>false</code> otherwise.
	 * @since JDK1.1
	 */
    public bool isArray()
            {
                // Same boolean pattern as isInterface.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        return beltatraDispatcher.booleanVirtualCall(objID, "isArray", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return false;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }

    /**
	 * Determines if the specified <code>Class</code> object represents a
	 * primitive type.
	 *
	 * <p> There are nine predefined <code>Class</code> objects to represent
	 * the eight primitive types and void.  These are created by the Java
	 * Virtual Machine, and have the same names as the primitive types that
	 * they represent, namely <code>boolean</code>, <code>byte</code>,
	 * <code>char</code>, <code>short</code>, <code>int</code>,
	 * <code>long</code>, <code>float</code>, and <code>double</code>.
	 *
	 * <p> These objects may only be accessed via the following public static
	 * final variables, and are the only <code>Class</code> objects for which
	 * this method returns <code>true</code>.
	 *
	 * @return true if and only if this class represents a primitive type
	 *
	 * @see		java.lang.Boolean#TYPE
	 * @see		java.lang.Character#TYPE
	 * @see		java.lang.Byte#TYPE
	 * @see		java.lang.Short#TYPE
	 * @see		java.lang.Integer#TYPE
	 * @see		java.lang.Long#TYPE
	 * @see		java.lang.Float#TYPE
	 * @see		java.lang.Double#TYPE
	 * @see		java.lang.Void#TYPE
	 * @since JDK1.1
	 */
    public bool isPrimitive()
            {
                // Same boolean pattern as isInterface.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        return beltatraDispatcher.booleanVirtualCall(objID, "isPrimitive", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return false;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }

    /**
	 * Returns the <code>Class</code> representing the superclass of the entity
	 * (class, interface, primitive type or void) represented by this
	 * <code>Class</code>.  If this <code>Class</code> represents either the
	 * <code>Object</code> class, an interface, a primitive type, or void, then
	 * null is returned.  If this object represents an array class then the
	 * <code>Class</code> object representing the <code>Object</code> class is
	 * returned.
	 *
	 * @return the superclass of the class represented by this object.
	 */
    public Class getSuperclass()
            {
                // A null from Java, for example for Object or an interface, converts to a null
                // proxy here.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getSuperclass", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        // Casting null to Class is legal, so a Java null passes through as a .NET
                        // null.
                        return (Class)ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Class, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }

    /**
	 * Returns the <code>Class</code> representing the component type of an
	 * array. If this class does not represent an array class this method
	 * returns null.
	 *
	 * @return the <code>Class</code> representing the component type of this
	 * class if this class is an array
	 * @see     java.lang.reflect.Array
	 * @since JDK1.1
	 */
    public Class getComponentType()
            {
                // Non-array classes make Java return null, which comes back as null here.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getComponentType", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        // Casting null to Class is legal, so a Java null passes through as a .NET
                        // null.
                        return (Class)ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Class, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
	
	/**
	 * Returns the  name of the entity (class, interface, array class,
	 * primitive type, or void) represented by this <tt>Class</tt> object.
	 *
	 * <p> If this <tt>Class</tt> object represents a class of arrays, then
	 * the internal form of the name consists of the name of the element type
	 * preceded by one or more '<tt>[</tt>' characters representing the depth
	 * of the array nesting.  The encoding of element type names is as follows:
	 *
	 * <blockquote><table summary="Element types and encodings">
	 * <tr><th> Element Type <th> &nbsp;&nbsp;&nbsp; <th> Encoding
	 * <tr><td> boolean      <td> &nbsp;&nbsp;&nbsp; <td align=center> Z
	 * <tr><td> byte         <td> &nbsp;&nbsp;&nbsp; <td align=center> B
	 * <tr><td> char         <td> &nbsp;&nbsp;&nbsp; <td align=center> C
	 * <tr><td> class or interface
	 *                       <td> &nbsp;&nbsp;&nbsp; <td align=center> L<i>classname</i>;
	 * <tr><td> double       <td> &nbsp;&nbsp;&nbsp; <td align=center> D
	 * <tr><td> float        <td> &nbsp;&nbsp;&nbsp; <td align=center> F
	 * <tr><td> int          <td> &nbsp;&nbsp;&nbsp; <td align=center> I
	 * <tr><td> long         <td> &nbsp;&nbsp;&nbsp; <td align=center> J
	 * <tr><td> short        <td> &nbsp;&nbsp;&nbsp; <td align=center> S
	 * </table></blockquote>
	 *
	 * <p> The class or interface name <i>classname</i> is the binary name of
	 * the class specified above.
	 *
	 * <p> Examples:
	 * <blockquote><pre>
	 * String.class.getName()
	 *     returns "java.lang.String"
	 * byte.class.getName()
	 *     returns "byte"
	 * (new Object[3]).getClass().getName()
	 *     returns "[Ljava.lang.Object;"
	 * (new int[3][4][5][6][7][8][9]).getClass().getName()
	 *     returns "[[[[[[[I"
	 * </pre></blockquote>
	 *
	 * @return  the name of the class or interface
	 *          represented by this object.
	 */
    public string getName()
            {
                // The name comes back in Java binary form. For example, an int[] class gives "[I",
                // not "int[]".
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getName", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        // Converted to System.String through the bridge.
                        return (string)ObjectWrapper.convertObjFromJava(this, System.Type.GetType("System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /**
	 * Casts this <code>Class</code> object to represent a subclass of the
	 * class represented by the specified class object.
	 *
	 * @param clazz the class of the type to cast this class object to
	 * @return this <code>Class</code> object, cast to represent a subclass of
	 *    the specified class object.
	 * @throws ClassCastException if this <code>Class</code> object does not
	 *    represent a subclass of the specified class.
	 *
	 * @since 1.5
	 */
    public Class asSubclass(Class arg0)
            {
                // The generic bound is lost across the bridge. The result is the same Java Class,
                // typed only as Class.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        // A ClassCastException from Java surfaces at the throwException call
                        // below.
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "asSubclass", new string[] {"Ljava.lang.Class;"}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
															arg0
														}));
                        return (Class)ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Class, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    
    /**
	 * Casts an object to the class or interface represented
	 * by this <code>Class</code> object.
	 *
	 * @param obj the object to be cast
	 * @return the object after casting, or null if obj is null
	 *
	 * @throws ClassCastException if the object is not
	 * null and is not assignable to the type T.
	 *
	 * @since 1.5
	 */
    public java.lang.Object cast(java.lang.Object arg0)
            {
                // Returns the same Java object. Java throws if it is not assignable and returns
                // null for a null argument.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "cast", new string[] {"Ljava.lang.Object;"}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
															arg0
														}));
                        // The result is typed as the general Object proxy, not as the target
                        // class.
                        return (java.lang.Object)ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }

    /**
	 * Returns the assertion status that would be assigned to this
	 * class if it were to be initialized at the time this method is invoked.
	 * If this class has had its assertion status set, the most recent
	 * setting will be returned; otherwise, if any package default assertion
	 * status pertains to this class, the most recent setting for the most
	 * specific pertinent package default assertion status is returned;
	 * otherwise, if this class is not a system class (i.e., it has a
	 * class loader) its class loader's default assertion status is returned;
	 * otherwise, the system class default assertion status is returned.
	 * <p>
 	 * Few programmers will have any need for this method; it is provided
	 * for the benefit of the JRE itself.  (It allows a class to determine at
	 * the time that it is initialized whether assertions should be enabled.)
	 * Note that this method is not guaranteed to return the actual
	 * assertion status that was (or will be) associated with the specified
	 * class when it was (or will be) initialized.
	 *
	 * @return the desired assertion status of the specified class.
	 * @see    java.lang.ClassLoader#setClassAssertionStatus
	 * @see    java.lang.ClassLoader#setPackageAssertionStatus
	 * @see    java.lang.ClassLoader#setDefaultAssertionStatus
	 * @since  1.4
	 */
    public bool desiredAssertionStatus()
            {
                // Same boolean pattern as isInterface.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        return beltatraDispatcher.booleanVirtualCall(objID, "desiredAssertionStatus", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return false;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /// <summary>
	/// Returns an array of AnnotatedType objects that represent the use of
	/// types to specify superinterfaces of the entity represented by this
	/// Class object.If this Class object represents a class, the return value
	/// is an array containing objects representing the uses of interface types
	/// to specify interfaces implemented by the class.If this Class object
	/// represents an interface, the return value is an array containing
	/// objects representing the uses of interface types to specify interfaces
	/// directly extended by the interface.
	/// </summary>
	/// <returns>an array of AnnotatedTypes representing the defined superinterfaces of this entity.</returns>
	/// <since>1.8</since>
    public java.lang.Object[] getAnnotatedInterfaces()
            {
                // Java AnnotatedType objects are returned as an array of generic Object proxies.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getAnnotatedInterfaces", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        // The array type is resolved from the same assembly as the element proxy
                        // type.
                        return (java.lang.Object[])ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object[], logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /// <summary>
	/// Returns an AnnotatedType object that represents the use of a type to
    /// specify the superclass of the entity represented by this Class object.
	/// (The use of type Foo to specify the superclass in 'class Bar extends Foo' is distinguished from the use of type Foo to specify a
	/// superinterface in 'class Bar implements Foo'.)
	/// Returns null if this Class represents the Object class, an interface,a primitive type, or void, or an array class.
	/// </summary>
	/// <since>1.8</since>
    public java.lang.Object getAnnotatedSuperclass()
            {
                // Java null results, for example for an interface, come back as null.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getAnnotatedSuperclass", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        return (java.lang.Object)ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /// <summary>
	/// Returns this element's annotation for the specified type if
	/// such an annotation is present, else null.
	/// </summary>
	/// <parameter name="type">the Class object corresponding to the annotation type</parameter>
	/// <returns>this element's annotation for the specified annotation type if
	///     present on this element, else null</returns>
	/// @throws NullPointerException if the given annotation class is null
	/// <since>1.8</since>
    public java.lang.Object getAnnotation(Class arg0)
            {
                // The annotation type is passed as a Class proxy. A null argument makes Java throw
                // NullPointerException.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        // The Ljava.lang.Class; signature selects the one-argument overload.
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getAnnotation", new string[] {"Ljava.lang.Class;"}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
															arg0
														}));
                        return (java.lang.Object)ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing. An absent
                        // annotation also yields null, from Java.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /// <summary>
	/// Returns annotations that are present on this element.
	/// If there are no annotations present on this element, the return
	/// value is an array of length 0.
	///
	/// The caller of this method is free to modify the returned array; it will have no affect on the arrays returned to other callers.
	/// </summary>
	/// <returns>annotations present on this element</returns>
	/// <since>1.8</since>
    public java.lang.Object[] getAnnotations()
            {
                // With no annotations Java returns an empty array rather than null.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getAnnotations", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        return (java.lang.Object[])ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object[], logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /// <summary>
	/// Returns this element's annotation(s) for the specified type if such annotations are present, else an empty array.
	/// The caller of this method is free to modify the returned array; it will have no effect on the arrays returned to other callers.
	/// </summary>
	/// <parameter name="type">Class object corresponding to the annotation type</parameter>
	/// <returns>annotations of the specified annotation type if present on this element, else an empty array</returns>
	/// @throws NullPointerException if the given annotation class is null
	/// <since>1.8</since> 
    public java.lang.Object[] getAnnotationsByType(Class arg0)
            {
                // Java returns an empty array, not null, when nothing matches.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getAnnotationsByType", new string[] {"Ljava.lang.Class;"}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
															arg0
														}));
                        return (java.lang.Object[])ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object[], logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }

    /**
	 * Returns the canonical name of the underlying class as
	 * defined by the Java Language Specification.  Returns null if
	 * the underlying class does not have a canonical name (i.e., if
	 * it is a local or anonymous class or an array whose component
	 * type does not have a canonical name).
	 * @return the canonical name of the underlying class if it exists, and
	 * <tt>null</tt> otherwise.
	 * @since 1.5
	 */
    public string getCanonicalName()
            {
                // Local and anonymous classes yield null from Java, which passes through
                // unchanged.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getCanonicalName", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        return (string)ObjectWrapper.convertObjFromJava(this, System.Type.GetType("System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }

    /**
	 * Returns the class loader for the class.  Some implementations may use
	 * null to represent the bootstrap class loader. This method will return
	 * null in such implementations if this class was loaded by the bootstrap
	 * class loader.
	 *
	 * <p> If a security manager is present, and the caller's class loader is
	 * not null and the caller's class loader is not the same as or an ancestor of
	 * the class loader for the class whose class loader is requested, then
	 * this method calls the security manager's <code>checkPermission</code>
	 * method with a <code>RuntimePermission("getClassLoader")</code>
	 * permission to ensure it's ok to access the class loader for the class.
     *
	 * <p>If this object
	 * represents a primitive type or void, null is returned.
	 *
	 * @return  the class loader that loaded the class or interface
	 *          represented by this object.
	 * @throws SecurityException
	 *    if a security manager exists and its
	 *    <code>checkPermission</code> method denies
	 *    access to the class loader for the class.
	 * @see java.lang.ClassLoader
	 * @see SecurityManager#checkPermission
	 * @see java.lang.RuntimePermission
	 */
    public java.lang.Object getClassLoader()
            {
                // Java may return null for the bootstrap loader, so null here can be a real
                // answer.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getClassLoader", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        return (java.lang.Object)ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /// <summary>
	/// Returns an array containing {@code Class} objects representing all the
	/// public classes and interfaces that are members of the class
	/// represented by this {@code Class} object.  This includes public
	/// class and interface members inherited from superclasses and public class
	/// and interface members declared by the class.  If the class has no public
	/// member classes or interfaces, an array of length 0 is returned.  If
	/// this {@code Class} object represents a primitive type, an interface, an
	/// array class, or void, this method returns an array of length 0.
    /// @return the array of {@code Class} objects representing the public
	///         member classes of this class
	/// @throws SecurityException
	///         If a security manager exists and its {@code checkPackageAccess}
	///         method doesn't allow access to the package of a member class
	/// @since 1.1
	/// </summary>
	public Class[] getClasses()
            {
                // Each element comes back as a Class proxy via the Class[] conversion.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getClasses", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        // The array type string must stay in step with the element proxy type's
                        // assembly identity.
                        return (Class[])ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Class[], logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /// <summary>
	/// Returns a {@code Constructor} object that reflects the specified public
	/// constructor of the class represented by this {@code Class} object. The
	/// {@code parameterTypes} parameter is an array of {@code Class} objects
	/// that identify the constructor's formal parameter types, in declared
	/// order.
	///
	/// If this {@code Class} object represents an inner class
	/// declared in a non-static context, the formal parameter types
	/// include the explicit enclosing instance as the first parameter.
	///
	/// The constructor to reflect is the public constructor of the class
	/// represented by this {@code Class} object whose formal parameter
	/// types match those specified by {@code parameterTypes}.
    /// 
    /// @param parameterTypes
	///     the parameter array
	/// @return the {@code Constructor} object for the public constructor that
	///         matches the specified {@code parameterTypes}
	/// @throws NoSuchMethodException
	///             if a matching constructor is not found.
	/// @throws SecurityException
	///         If a security manager, <i>s</i>, is present and any of the
	///         following conditions is met:
	///
    /// <blockquote>
	/// <ul>
	/// <li> {@code s.checkPackageAccess} denies access to the package
	/// of this class.
	///
	/// <li> the caller's class loader is not the same as the
	/// class loader of this class and invocation of
	/// {@link SecurityManager#checkPermission s.checkPermission} method with
	/// {@code RuntimePermission("getClassLoader")} permission
	/// denies access to the class loader for this class.
	/// </ul>
    /// </blockquote>
    /// <p>
	/// </summary>
	/// <since>1.1</since>
    public Object getConstructor(params Class[] arg0)
            {
                // The params array is sent as one Java Class[] argument. Calling with no arguments
                // sends a zero-length array, which selects the no-argument constructor.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        // A single "[Ljava.lang.Class;" entry describes the whole varargs array,
                        // not each element.
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getConstructor", new string[] {"[Ljava.lang.Class;"}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
															arg0
														}));
                        return (Object)ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // NoSuchMethodException from Java surfaces here.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }

    /// <summary>
	/// Returns an array containing {@code Constructor} objects reflecting all
	/// the public constructors of the class represented by this
	/// {@code Class} object.  An array of length 0 is returned if the
	/// class has no public constructors, or if the class is an array class, or
	/// if the class reflects a primitive type or void.
	///
	/// Note that while this method returns an array of {@code
	/// Constructor<T>} objects (that is an array of constructors from
	/// this class), the return type of this method is {@code
	/// Constructor<?>[]} and <em>not</em> {@code Constructor<T>[]} as
	/// might be expected.  This less informative return type is
	/// necessary since after being returned from this method, the
	/// array could be modified to hold {@code Constructor} objects for
	/// different classes, which would violate the type guarantees of
	/// {@code Constructor<T>[]}.
	/// </summary>
	/// <returns>the array of {@code Constructor} objects representing the
	///         public constructors of this class</returns>
	/// @throws SecurityException
	///         If a security manager, <i>s</i>, is present and any of the
	///         following conditions is met:
	///
	///          <ul>
	///
	///          <li> the caller's class loader is not the same as the
	///          class loader of this class and invocation of
	///          {@link SecurityManager#checkPermission
	///          s.checkPermission} method with
	///          {@code RuntimePermission("accessDeclaredMembers")}
	///          denies access to the declared constructors of this class
	///
	///          <li> the caller's class loader is not the same as or an
	///          ancestor of the class loader for the current class and
	///          invocation of {@link SecurityManager#checkPackageAccess
	///          s.checkPackageAccess()} denies access to the package
	///          of this class
	///
	///          </ul>
	/// <since>1.1</since>
    public java.lang.Object[] getConstructors()
            {
                // Java Constructor objects are returned as generic Object proxies.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getConstructors", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        return (java.lang.Object[])ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object[], logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /// <summary>
	/// Returns this element's annotation for the specified type if
	/// such an annotation is <em>directly present</em>, else null.
	///
	/// This method ignores inherited annotations. (Returns null if no annotations are directly present on this element. )
	///
	/// The caller of this method is free to modify the returned array; it will have no effect on the arrays returned to other callers.
	/// </summary>
	/// <parameter name="type">the Class object corresponding to the annotation type</parameter>
	/// <returns>this element's annotation for the specified annotation type if
	///     directly present on this element, else null</returns>
	/// @throws NullPointerException if the given annotation class is null
	/// <since>1.8</since>
    public java.lang.Object getDeclaredAnnotation(Class arg0)
            {
                // Same shape as getAnnotation, but Java ignores inherited annotations.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getDeclaredAnnotation", new string[] {"Ljava.lang.Class;"}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
															arg0
														}));
                        return (java.lang.Object)ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /// <summary>
	/// Returns annotations that are directly present on this element.
	/// This method ignores inherited annotations.
	/// If there are no annotations directly present on this element,
	/// the return value is an array of length 0.
	///
	/// The caller of this method is free to modify the returned array;
	/// it will have no effect on the arrays returned to other callers.
	/// </summary>
	/// <returns>annotations directly present on this element</returns>
	/// <since>1.8</since>
    public java.lang.Object[] getDeclaredAnnotations()
            {
                // Java returns an empty array when nothing is directly present.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getDeclaredAnnotations", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        return (java.lang.Object[])ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object[], logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /// <summary>
	/// Returns this element's annotation(s) for the specified type if such
	/// annotations are either directly present or indirectly present.
	/// This method ignores inherited annotations.
	/// If there are no specified annotations directly or indirectly present on this element, the return value is an array of length 0.
	/// The difference between this method and AnnotatedElement.getAnnotationsByType(Class) is that this method detects if its argument
	/// is a repeatable annotation type(JLS  9.6.3), and if so,attempts to find one or more annotations of that type by
	/// "looking through" a container annotation if one is present.
	/// The caller of this method is free to modify the returned array; it will have no
	/// effect on the arrays returned to other callers.
	/// </summary>
	/// <parameter name="type">Class object corresponding to the annotation type</parameter>
	/// <returns>annotations of the specified anntation type if directly or indirectly present on this element, else an empty array</returns>
	/// @throws NullPointerException if the given annotation class is null
	/// <since>1.8</since>
    public java.lang.Object[] getDeclaredAnnotationsByType(Class arg0)
            {
                // A null argument makes Java throw NullPointerException.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getDeclaredAnnotationsByType", new string[] {"Ljava.lang.Class;"}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
															arg0
														}));
                        return (java.lang.Object[])ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object[], logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /// <summary>
	///  Returns an array of {@code Class} objects reflecting all the
	/// classes and interfaces declared as members of the class represented by
	/// this {@code Class} object. This includes public, protected, default
	/// (package) access, and private classes and interfaces declared by the
	/// class, but excludes inherited classes and interfaces.  This method
	/// returns an array of length 0 if the class declares no classes or
	/// interfaces as members, or if this {@code Class} object represents a
	/// primitive type, an array class, or void.
	/// </summary>
	/// <returns> the array of {@code Class} objects representing all the
	///          declared members of this class</returns>
	/// @throws SecurityException
	///         If a security manager, <i>s</i>, is present and any of the
	///         following conditions is met:
	///
	///         <ul>
	///
	///         <li> the caller's class loader is not the same as the
	///         class loader of this class and invocation of
	///         {@link SecurityManager#checkPermission
	///         s.checkPermission} method with
	///         {@code RuntimePermission("accessDeclaredMembers")}
	///         denies access to the declared classes within this class
	///
	///         <li> the caller's class loader is not the same as or an
	///         ancestor of the class loader for the current class and
	///         invocation of {@link SecurityManager#checkPackageAccess
	///         s.checkPackageAccess()} denies access to the package
	///         of this class
	///
	///         </ul>
	/// <since>1.1</since>
    public Class[] getDeclaredClasses()
            {
                // Includes non-public member classes, subject to the Java security manager.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getDeclaredClasses", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        return (Class[])ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Class[], logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }

    /// <summary>
	///  Returns a {@code Constructor} object that reflects the specified
	/// constructor of the class or interface represented by this
	/// {@code Class} object.  The {@code parameterTypes} parameter is
	/// an array of {@code Class} objects that identify the constructor's
	/// formal parameter types, in declared order.
	///
	/// If this {@code Class} object represents an inner class
	/// declared in a non-static context, the formal parameter types
	/// include the explicit enclosing instance as the first parameter.
	/// </summary>
	/// <parameter name="parameterTypes">the parameter array</parameter>
	/// <returns> The {@code Constructor} object for the constructor with the
	///         specified parameter list</returns>
	/// @throws NoSuchMethodException
	///         if a matching constructor is not found, including
	///         when this {@code Class} object represents
	///         an interface, a primitive type, an array class, or void.
	/// @throws SecurityException
	///         If a security manager, <i>s</i>, is present and any of the
	///         following conditions is met:
	///
	///         <ul>
	///
	///         <li> the caller's class loader is not the same as the
	///         class loader of this class and invocation of
	///         {@link SecurityManager#checkPermission
	///         s.checkPermission} method with
	///         {@code RuntimePermission("accessDeclaredMembers")}
	///         denies access to the declared constructor
	///
	///         <li> the caller's class loader is not the same as or an
	///         ancestor of the class loader for the current class and
	///         invocation of {@link SecurityManager#checkPackageAccess
	///         s.checkPackageAccess()} denies access to the package
	///         of this class
	///
	///         </ul>
	/// <since>1.1</since>
    public java.lang.Object getDeclaredConstructor(params Class[] arg0)
            {
                // As with getConstructor, the params array travels as a single Class[] argument.
                // An empty list selects the nullary constructor.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getDeclaredConstructor", new string[] {"[Ljava.lang.Class;"}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
															arg0
														}));
                        return (java.lang.Object)ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /// <summary>
    /// Returns an array of {@code Constructor} objects reflecting all the constructors declared by the class represented by this {@code Class} object. These are public, protected, default (package) access, and private constructors.
    /// The elements in the array returned are not sorted and are not in any particular order. If the class has a default constructor, it is included in the returned array.This method returns an array of length 0 if this {@code Class} object represents an interface, a primitive type, an array class, or void.
    /// See <em>The Java Language Specification</em>, section 8.2.
    /// </summary>
	/// <returns> the array of {@code Constructor} objects representing all the
	///         declared constructors of this class</returns>
	/// @throws SecurityException
	///         If a security manager, <i>s</i>, is present and any of the
	///         following conditions is met:
	///
	///         <ul>
	///
	///         <li> the caller's class loader is not the same as the
	///         class loader of this class and invocation of
	///         {@link SecurityManager#checkPermission
	///         s.checkPermission} method with
	///         {@code RuntimePermission("accessDeclaredMembers")}
	///         denies access to the declared constructors of this class
	///
	///         <li> the caller's class loader is not the same as or an
	///         ancestor of the class loader for the current class and
	///         invocation of {@link SecurityManager#checkPackageAccess
	///         s.checkPackageAccess()} denies access to the package
	///         of this class
	///
	///         </ul>
	/// <since>1.1</since>
    public java.lang.Object[] getDeclaredConstructors()
            {
                // Java gives no ordering guarantee for the returned constructors.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getDeclaredConstructors", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        return (java.lang.Object[])ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object[], logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /// <summary>
	/// Returns a {@code Field} object that reflects the specified declared field of the
	/// class or interface represented by this {@code Class} object. The {@code name}
	/// parameter is a {@code String} that specifies the simple name of the desired field.
	///
	/// If this {@code Class} object represents an inner class then getDeclaredField can be used to obtain the synthetic fields representing any captured locals
	/// from an immediately enclosing method. Whether locals are captured depends upon the usage and implementation of the compiler. The names and types of
	/// the synthetic fields are implementation specific. The synthetic fields are considered implementation artifacts and cannot be used as if they were
	/// declared in source code.
    /// </summary>
	/// <returns> the {@code Field} object for the specified field in this
	///         class</returns>
	/// @throws NoSuchFieldException
	///         if a field with the specified name is not found.
	/// @throws SecurityException
	///         If a security manager, <i>s</i>, is present and any of the
	///         following conditions is met:
	///
	///         <ul>
	///
	///         <li> the caller's class loader is not the same as the
	///         class loader of this class and invocation of
	///         {@link SecurityManager#checkPermission
	///         s.checkPermission} method with
	///         {@code RuntimePermission("accessDeclaredMembers")}
	///         denies access to the declared field
	///
	///         <li> the caller's class loader is not the same as or an
	///         ancestor of the class loader for the current class and
	///         invocation of {@link SecurityManager#checkPackageAccess
	///         s.checkPackageAccess()} denies access to the package
	///         of this class
	///
	///         </ul>
	/// <since>1.1</since>
    public java.lang.Object getDeclaredField(string arg0)
            {
                // The name must be a simple field name. A missing field raises
                // NoSuchFieldException in Java.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getDeclaredField", new string[] {"Ljava.lang.String;"}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
															arg0
														}));
                        return (java.lang.Object)ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }

    /// <summary>
	/// Returns an array of {@code Field} objects reflecting all the fields declared by
	/// the class or interface represented by this {@code Class} object. This includes public, protected, default (package) access, and private fields,
	/// but excludes inherited fields.Note that there is no guarantee as to the order in
	/// which the fields are returned, nor is the order stable between
	/// calls to this method.
	///
	/// If this {@code Class} object represents an inner class
	/// then getDeclaredFields returns the synthetic fields representing
	/// any captured locals from an immediately enclosing method. Whether locals
	/// are captured depends upon the usage and implementation of the compiler.
	/// The names and types of the synthetic fields are implementation specific.
	/// The synthetic fields are considered implementation artifacts and cannot
	/// be used as if they were declared in source code.
    /// </summary>
	/// <returns> the array of {@code Field} objects representing all the
	///         declared fields of this class</returns>
	/// @throws SecurityException
	///         If a security manager, <i>s</i>, is present and any of the
	///         following conditions is met:
	///
	///         <ul>
	///
	///         <li> the caller's class loader is not the same as the
	///         class loader of this class and invocation of
	///         {@link SecurityManager#checkPermission
	///         s.checkPermission} method with
	///         {@code RuntimePermission("accessDeclaredMembers")}
	///         denies access to the declared fields within this class
	///
	///         <li> the caller's class loader is not the same as or an
	///         ancestor of the class loader for the current class and
	///         invocation of {@link SecurityManager#checkPackageAccess
	///         s.checkPackageAccess()} denies access to the package
	///         of this class
	///
	///         </ul>
	/// <since>1.1</since>
    public java.lang.Object[] getDeclaredFields()
            {
                // The order of the result may differ between calls.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getDeclaredFields", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        return (java.lang.Object[])ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object[], logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /// <summary>
    /// Returns a {@code Method} object that reflects the specified declared method of the class or interface represented by this {@code Class} object.
    /// The {@code name} parameter is a {@code String} specifying the simple name the desired method. The
	/// {@code parameterTypes} parameter is an array of {@code Class}
	/// objects that identify the method's formal parameter types, in declared
	/// order.
	///
	/// If more than one method with the same parameter types is declared
	/// in a class, and one of these methods has a {@code ACC_BRIDGE}
	/// flag, the method with that flag set is returned. Otherwise, one of these methods is returned.
	/// This method acts as if the ACC_BRIDGE flag determination is performed atomically with respect to all method declarations.
	/// If there is more than one method of the declared name with the same ACC_BRIDGE flag and the same parameter type, then it is undefined which
	/// of those method's will be returned.
	///
	/// If this {@code Class} object represents an inner class
	/// declared in a non-static context, the formal parameter types
	/// include the explicit enclosing instance as the first parameter.
    /// </summary>
	/// <returns> the {@code Method} object for the method of this class
	///         matching the specified name and parameters</returns>
	/// @throws NoSuchMethodException
	///         if a matching method is not found.
	/// @throws SecurityException
	///         If a security manager, <i>s</i>, is present and any of the
	///         following conditions is met:
	///
	///         <ul>
	///
	///         <li> the caller's class loader is not the same as the
	///         class loader of this class and invocation of
	///         {@link SecurityManager#checkPermission
	///         s.checkPermission} method with
	///         {@code RuntimePermission("accessDeclaredMembers")}
	///         denies access to the declared method
	///
	///         <li> the caller's class loader is not the same as or an
	///         ancestor of the class loader for the current class and
	///         invocation of {@link SecurityManager#checkPackageAccess
	///         s.checkPackageAccess()} denies access to the package
	///         of this class
	///
	///         </ul>
	/// <since>1.1</since>
    public java.lang.Object getDeclaredMethod(string arg0, params Class[] arg1)
            {
                // The name is the first argument and the parameter types follow as one Class[].
                // The signature array lists them in the same order.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getDeclaredMethod", new string[] {"Ljava.lang.String;", "[Ljava.lang.Class;"}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
															arg0, arg1
														}));
                        return (java.lang.Object)ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /// <summary>
	/// Returns an array containing {@code Method} objects reflecting all the
	/// declared methods of the class or interface represented by this
	/// {@code Class} object, including public, protected, default (package)
	/// access, and private methods, but excluding inherited methods.
    /// </summary>
	/// <returns> the array of {@code Method} objects representing all the
	///         declared methods of this class</returns>
	/// @throws SecurityException
	///         If a security manager, <i>s</i>, is present and any of the
	///         following conditions is met:
	///
	///         <ul>
	///
	///         <li> the caller's class loader is not the same as the
	///         class loader of this class and invocation of
	///         {@link SecurityManager#checkPermission
	///         s.checkPermission} method with
	///         {@code RuntimePermission("accessDeclaredMembers")}
	///         denies access to the declared methods within this class
	///
	///         <li> the caller's class loader is not the same as or an
	///         ancestor of the class loader for the current class and
	///         invocation of {@link SecurityManager#checkPackageAccess
	///         s.checkPackageAccess()} denies access to the package
	///         of this class
	///
	///         </ul>
	/// <since>1.1</since>
    public java.lang.Object[] getDeclaredMethods()
            {
                // Excludes inherited methods. Order is not defined by Java.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getDeclaredMethods", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        return (java.lang.Object[])ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object[], logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /// <summary>
    /// Returns the {@code Class} object representing the class or interface that declares the class or interface represented by this {@code Class} object.
    /// If this {@code Class} object represents a top level class or interface, a
	/// class or interface that is not a nested type, then the result is {@code null} .
    /// </summary>
	/// <returns> the declaring class for this class</returns>
	/// @throws SecurityException
	///         If a security manager, <i>s</i>, is present and the caller's
	///         class loader is not the same as or an ancestor of the class
	///         loader for the declaring class and invocation of {@link
	///         SecurityManager#checkPackageAccess s.checkPackageAccess()}
	///         denies access to the package of the declaring class
	/// <since>1.1</since>
    public Class getDeclaringClass()
            {
                // Top-level classes yield null from Java.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getDeclaringClass", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        return (Class)ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Class, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }

    /**
	 * Returns the immediately enclosing class of the underlying
	 * class.  If the underlying class is a top level class this
	 * method returns {@code null}.
	 * @return the immediately enclosing class of the underlying class
	 * @exception SecurityException
	 *    If a security manager, <i>s</i>, is present and the caller's
	 *    class loader is not the same as or an ancestor of the class
	 *    loader for the enclosing class and invocation of {@link
	 *    SecurityManager#checkPackageAccess s.checkPackageAccess()}
	 *    denies access to the package of the enclosing class
	 * @since 1.5
	 */
    public Class getEnclosingClass()
            {
                // Top-level classes yield null from Java.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getEnclosingClass", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        return (Class)ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Class, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }

    /**
	 * If the class or interface represented by this {@code Class} object
	 * is a local or anonymous class within a constructor, returns the
	 * {@code Constructor} object representing the immediately enclosing
	 * constructor.  Otherwise, returns {@code null}.
	 *
	 * @return the immediately enclosing constructor of the underlying class,
	 * if that class is a local or anonymous class; otherwise {@code null}.
	 *
	 * @throws SecurityException
	 *    If a security manager, <i>s</i>, is present and any of the
	 *    following conditions is met:
	 *
	 * <ul>
	 *
	 * <li> the caller's class loader is not the same as the
	 * class loader of the enclosing class and invocation of
	 * {@link SecurityManager#checkPermission s.checkPermission} method with
	 * {@code RuntimePermission("accessDeclaredMembers")} denies access to
	 * the constructors within the enclosing class
	 *
	 * <li> the caller's class loader is not the same as or an ancestor of
	 * the class loader for the enclosing class and invocation of {@link
	 * SecurityManager#checkPackageAccess s.checkPackageAccess()} denies
	 * access to the package of the enclosing class
	 *
	 * </ul>
	 * @since 1.5
	 */
    public java.lang.Object getEnclosingConstructor()
            {
                // Returns null unless the class is local or anonymous inside a constructor.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getEnclosingConstructor", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        return (java.lang.Object)ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }

    /**
	 * If the class or interface represented by this {@code Class} object
	 * is a local or anonymous class within a method, returns the
	 * {@code Method} object representing the immediately enclosing method.
	 * Otherwise, returns {@code null}.
	 *
	 * @return the immediately enclosing method of the underlying class, if
	 * that class is a local or anonymous class; otherwise {@code null}.
	 *
	 * @throws SecurityException
	 *    If a security manager, <i>s</i>, is present and any of the
	 *    following conditions is met:
	 *
	 * <ul>
	 *
	 * <li> the caller's class loader is not the same as the
	 * class loader of the enclosing class and invocation of
	 * {@link SecurityManager#checkPermission s.checkPermission} method with
	 * {@code RuntimePermission("accessDeclaredMembers")} denies access to
	 * the methods within the enclosing class
	 *
	 * <li> the caller's class loader is not the same as or an ancestor of
	 * the class loader for the enclosing class and invocation of {@link
	 * SecurityManager#checkPackageAccess s.checkPackageAccess()} denies
	 * access to the package of the enclosing class
	 *
	 * </ul>
	 * @since 1.5
	 */
    public java.lang.Object getEnclosingMethod()
            {
                // Returns null unless the class is local or anonymous inside a method.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getEnclosingMethod", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        return (java.lang.Object)ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }

    /**
	 * Returns the elements of this enum class or null if this
	 * Class object does not represent an enum type.
	 *
	 * @return an array containing the values comprising the enum class
	 *     represented by this <tt>Class</tt> object in the order they're
	 *     declared, or null if this <tt>Class</tt> object does not
	 *     represent an enum type.
	 * @since 1.5
	 */
    public java.lang.Object[] getEnumConstants()
            {
                // A non-enum class yields null, not an empty array, so callers must check for
                // null.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getEnumConstants", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        return (java.lang.Object[])ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object[], logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /**
	 * Returns a {@code Field} object that reflects the specified public member
	 * field of the class or interface represented by this {@code Class}
	 * object. The {@code name} parameter is a {@code String} specifying the
	 * simple name of the desired field.
	 *
	 * <p> The field to be reflected is determined by the algorithm that
	 * follows.  Let C be the class represented by this object:
	 * <OL>
	 * <LI> If C declares a public field with the name specified, that is the
	 *      field to be reflected.
	 * <LI> If no field was found in step 1 above, this algorithm is applied
	 *      recursively to each direct superinterface of C. The direct
	 *      superinterfaces are searched in the order they were declared.
	 * <LI> If no field was found in steps 1 and 2 above, and C has a
	 *      superclass S, then this algorithm is invoked recursively upon S.
	 *      If C has no superclass, then a {@code NoSuchFieldException}
	 *      is thrown.
	 * </OL>
	 *
	 * @return the {@code Field} object of this class specified by
	 *         {@code name}
	 * @throws NoSuchFieldException
	 *         if a field with the specified name is not found.
	 * @throws NullPointerException
	 *         if {@code name} is {@code null}
	 * @throws SecurityException
	 *         If a security manager, <i>s</i>, is present and any of the
	 *         following conditions is met:
	 *
	 *         <ul>
	 *
	 *         <li> the caller's class loader is not the same as the
	 *         class loader of this class and invocation of
	 *         {@link SecurityManager#checkPermission
	 *         s.checkPermission} method with
	 *         {@code RuntimePermission("accessDeclaredMembers")}
	 *         denies access to the field
	 *
	 *         <li> the caller's class loader is not the same as or an
	 *         ancestor of the class loader for the current class and
	 *         invocation of {@link SecurityManager#checkPackageAccess
	 *         s.checkPackageAccess()} denies access to the package
	 *         of this class
	 *
	 *         </ul>
	 * @since 1.1
	 */
    public java.lang.Object getField(string arg0)
            {
                // A null name makes Java throw NullPointerException, which is rethrown here.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getField", new string[] {"Ljava.lang.String;"}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
															arg0
														}));
                        return (java.lang.Object)ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /// <summary>
	/// Returns an array containing Field objects reflecting all the accessible public fields of the class or interface represented by this {@code Class} object.
	///
	/// If this {@code Class} object represents a class or interface with no accessible public fields, then this method returns an array of length 0.
	///
	/// If this {@code Class} object represents a class, then this method returns the public fields of the class and of all its superclasses and
	/// superinterfaces.
	///
	/// If this {@code Class} object represents an interface, then this method returns the fields of the interface and of all its superinterfaces.
	///
	/// If this {@code Class} object represents an array type, a primitive type, or void, then this method returns an array of length 0.
	///
	/// The elements in the returned array are not sorted and are not in any particular order
	/// </summary>
	/// <returns> the array of {@code Field} objects representing the
	///         public fields</returns>
	/// @throws SecurityException
	///         If a security manager, <i>s</i>, is present and any of the
	///         following conditions is met:
	///
	///         <ul>
	///
	///         <li> the caller's class loader is not the same as the
	///         class loader of this class and invocation of
	///         {@link SecurityManager#checkPermission
	///         s.checkPermission} method with
	///         {@code RuntimePermission("accessDeclaredMembers")}
	///         denies access to the fields within this class
	///
	///         <li> the caller's class loader is not the same as or an
	///         ancestor of the class loader for the current class and
	///         invocation of {@link SecurityManager#checkPackageAccess
	///         s.checkPackageAccess()} denies access to the package
	///         of this class
	///
	///         </ul>
	/// <since>1.1</since>
    public java.lang.Object[] getFields()
            {
                // Includes inherited public fields. Order is unspecified.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getFields", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        return (java.lang.Object[])ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object[], logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /// <summary>
    /// Returns the interfaces directly implemented by the class or interface represented by this object.
    /// If this {@code Class} object represents a class, the return value is an array containing objects representing all interfaces directly implemented
    /// by the class. The order of the interface objects in the array corresponds to the order of the interface names in the {@code implements} clause of
    /// the declaration of this class.
    /// If this {@code Class} object represents an interface, the array contains objects representing all interfaces directly extended by the interface.
    /// The order of the interface objects in the array corresponds to the order of the interface names in the {@code extends} clause of the declaration of this interface.
    /// If this {@code Class} object represents a class or interface that implements no interfaces, the method returns an array of length 0.
    /// If this {@code Class} object represents a primitive type or void, the method returns an array of length 0.
    /// If this {@code Class} object represents an array type, the interfaces Cloneable and Serializable are returned in that order.
    /// </summary>
	/// <returns> an array of interfaces implemented by this class</returns>
    public Class[] getInterfaces()
            {
                // The order follows the implements or extends clause in the Java declaration.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getInterfaces", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        return (Class[])ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Class[], logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /// <summary>
	/// Returns a {@code Method} object that reflects the specified public
	/// member method of the class or interface represented by this
	/// {@code Class} object. The {@code name} parameter is a
	/// {@code String} specifying the simple name of the desired method. The
	/// {@code parameterTypes} parameter is an array of {@code Class}
	/// objects that identify the method's formal parameter types, in
	/// declared order. If {@code parameterTypes} is {@code null}, it is
	/// treated as if it were an empty array.
	///
	/// <p>If the {@code name} is "{@code <init>};"or "{@code <clinit>}" a {@code NoSuchMethodException} is raised. Otherwise, the method to
	/// be reflected is determined by the algorithm that follows.  Let C be the class represented by this object:
	/// <OL>
	/// <LI> C is searched for any <I>matching methods</I>. If no matching
	/// method is found, the algorithm of step 1 is invoked recursively on
	/// the superclass of C.
	/// <LI> If no method was found in step 1 above, the superinterfaces of C
	/// are searched for a matching method. If any such method is found, it
	/// is reflected.
	/// </OL>
	///
	/// To find a matching method in a class or interface C:&nbsp; If C
	/// declares exactly one public method with the specified name and exactly
	/// the same formal parameter types, that is the method reflected. If more
	/// than one such method is found in C, and one of these methods has a
	/// return type that is more specific than any of the others, that method is
	/// reflected; otherwise one of the methods is chosen arbitrarily.
	/// </summary>
	/// <returns> the {@code Method} object that matches the specified
	///         {@code name} and {@code parameterTypes}</returns>
	/// @throws NoSuchMethodException
	///         if a matching method is not found
	///         or if the name is "&lt;init&gt;"or "&lt;clinit&gt;".
	/// @throws NullPointerException
	///         if {@code name} is {@code null}
	/// @throws SecurityException
	///         If a security manager, <i>s</i>, is present and any of the
	///         following conditions is met:
	///
    /// <ul>
	///
	/// <li> the caller's class loader is not the same as the
	/// class loader of this class and invocation of
	/// {@link SecurityManager#checkPermission s.checkPermission} method with
	/// {@code RuntimePermission("accessDeclaredMembers")} denies access to the method
	///
	/// <li> the caller's class loader is not the same as or an
	/// ancestor of the class loader for the current class and
	/// invocation of {@link SecurityManager#checkPackageAccess
	/// s.checkPackageAccess()} denies access to the package
	/// of this class
	///
	/// </ul>
	/// <since>1.1</since>
    public java.lang.Object getMethod(string arg0, params Class[] arg1)
            {
                // A zero-length params array is sent as an empty Class[], matching a no-argument
                // method.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getMethod", new string[] {"Ljava.lang.String;", "[Ljava.lang.Class;"}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
															arg0, arg1
														}));
                        return (java.lang.Object)ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // NoSuchMethodException from Java surfaces here.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /// <summary>
	/// Returns an array containing {@code Method} objects reflecting all the
	/// public <em>member</em> methods of the class or interface represented by
	/// this {@code Class} object, including those declared by the class or
	/// interface and those inherited from superclasses and superinterfaces.
	/// </summary>
	/// <returns> the array of {@code Method} objects representing the
	///         public methods of this class</returns>
	/// @throws SecurityException
	///         If a security manager, <i>s</i>, is present and any of the
	///         following conditions is met:
	///
	///         <ul>
	///
	///         <li> the caller's class loader is not the same as the
	///         class loader of this class and invocation of
	///         {@link SecurityManager#checkPermission
	///         s.checkPermission} method with
	///         {@code RuntimePermission("accessDeclaredMembers")}
	///         denies access to the methods within this class
	///
	///         <li> the caller's class loader is not the same as or an
	///         ancestor of the class loader for the current class and
	///         invocation of {@link SecurityManager#checkPackageAccess
	///         s.checkPackageAccess()} denies access to the package
	///         of this class
	///
	///         </ul>
	/// <since>1.1</since>
    public java.lang.Object[] getMethods()
            {
                // Includes inherited public methods.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getMethods", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        return (java.lang.Object[])ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object[], logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /// <summary>
	/// Gets the package for this class.  The class loader of this class is used
	/// to find the package.  If the class was loaded by the bootstrap class
	/// loader the set of packages loaded from CLASSPATH is searched to find the
	/// package of the class. Null is returned if no package object was created
	/// by the class loader of this class.
	///
	/// Packages have attributes for versions and specifications only if the class loader
	/// created the package instance with the attributes from the file manifest.
	/// </summary>
	/// <returns> the package of the class, or null if no package
	///         information is available from the archive or codebase.</returns>
	/// <since>1.2</since>
    public java.lang.Object getPackage()
            {
                // A null package is a valid Java answer and passes through.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getPackage", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        return (java.lang.Object)ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }

    /**
	 * Finds a resource with a given name.  The rules for searching resources
	 * associated with a given class are implemented by the defining
	 * {@linkplain ClassLoader class loader} of the class.  This method
	 * delegates to this object's class loader.  If this object was loaded by
	 * the bootstrap class loader, the method delegates to {@link
	 * ClassLoader#getSystemResource}.
	 *
	 * <p> Before delegation, an absolute resource name is constructed from the
	 * given resource name using this algorithm:
	 *
	 * <ul>
	 *
	 * <li> If the {@code name} begins with a {@code '/'}
	 * (<tt>'&#92;u002f'</tt>), then the absolute name of the resource is the
	 * portion of the {@code name} following the {@code '/'}.
	 *
	 * <li> Otherwise, the absolute name is of the following form:
	 *
	 * <blockquote>
	 *   {@code modified_package_name/name}
	 * </blockquote>
	 *
	 * <p> Where the {@code modified_package_name} is the package name of this
	 * object with {@code '/'} substituted for {@code '.'}
	 * (<tt>'&#92;u002e'</tt>).
	 *
	 * </ul>
	 *
	 * @param  name name of the desired resource
	 * @return      A  {@link java.net.URL} object or {@code null} if
	 *              no resource with this name is found
	 * @throws  NullPointerException If {@code name} is {@code null}
	 * @since  JDK1.1
	 */
    public java.lang.Object getResource(string arg0)
            {
                // Java resolves the name relative to this class's package unless it starts with
                // '/'. For example, "a.txt" on class p.q.C looks up "p/q/a.txt".
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getResource", new string[] {"Ljava.lang.String;"}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
															arg0
														}));
                        return (java.lang.Object)ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }

    /**
	 * Finds a resource with a given name.  The rules for searching resources
	 * associated with a given class are implemented by the defining
	 * {@linkplain ClassLoader class loader} of the class.  This method
	 * delegates to this object's class loader.  If this object was loaded by
	 * the bootstrap class loader, the method delegates to {@link
	 * ClassLoader#getSystemResourceAsStream}.
	 *
	 * <p> Before delegation, an absolute resource name is constructed from the
	 * given resource name using this algorithm:
	 *
	 * <ul>
	 *
	 * <li> If the {@code name} begins with a {@code '/'}
	 * (<tt>'&#92;u002f'</tt>), then the absolute name of the resource is the
	 * portion of the {@code name} following the {@code '/'}.
	 *
	 * <li> Otherwise, the absolute name is of the following form:
	 *
	 * <blockquote>
	 *   {@code modified_package_name/name}
	 * </blockquote>
	 *
	 * <p> Where the {@code modified_package_name} is the package name of this
	 * object with {@code '/'} substituted for {@code '.'}
	 * (<tt>'&#92;u002e'</tt>).
	 *
	 * </ul>
	 *
	 * @param  name name of the desired resource
	 * @return      A  {@link java.io.InputStream} object or {@code null} if
	 *              no resource with this name is found
	 * @throws  NullPointerException If {@code name} is {@code null}
	 * @since  JDK1.1
	 */
    public java.lang.Object getResourceAsStream(string arg0)
            {
                // Same name rules as getResource. The Java stream is returned as a generic proxy.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getResourceAsStream", new string[] {"Ljava.lang.String;"}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
															arg0
														}));
                        return (java.lang.Object)ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }

    /**
	 * Gets the signers of this class.
	 *
	 * @return  the signers of this class, or null if there are no signers.  In
	 *          particular, this method returns null if this object represents
	 *          a primitive type or void.
	 * @since   JDK1.1
	 */
    public java.lang.Object[] getSigners()
            {
                // Java returns null when there are no signers.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getSigners", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        return (java.lang.Object[])ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object[], logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /// <summary>
    /// Returns the simple name of the underlying class as given in the source code.
    /// Returns an empty string if the underlying class is anonymous.
    /// The simple name of an array is the simple name of the component type with "[]" appended.
    /// In particular the simple name of an array whose component type is anonymous is "[]".
    /// </summary>
	/// <returns> the simple name of the underlying class</returns>
	/// <since>1.5</since>
    public string getSimpleName()
            {
                // Anonymous classes give an empty string. Array classes give the component's
                // simple name plus "[]".
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getSimpleName", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        return (string)ObjectWrapper.convertObjFromJava(this, System.Type.GetType("System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }

    /**
	 * Returns the fully qualified name of a type, which is the same as the
	 * String representation of the type.
	 *
	 * @return the fully qualified name of the type represented by this
	 * object.
	 *
	 * @see java.lang.reflect.TypeVariable
	 * @since 1.8
	 */
	public string getTypeName()
            {
                // Unlike getName, arrays come back in source form, for example "int[]".
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getTypeName", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        return (string)ObjectWrapper.convertObjFromJava(this, System.Type.GetType("System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /// <summary>
    /// Returns an array of {@code TypeVariable} objects that represent the
	/// type variables declared by the generic declaration represented by this
	/// {@code GenericDeclaration} object, in declaration order.  Returns an
	/// array of length 0 if the underlying generic declaration declares no type
	/// variables.
    /// </summary>
	/// <returns> an array of {@code TypeVariable} objects that represent
	///     the type variables declared by this generic declaration
	/// @throws GenericSignatureFormatError if the generic
	///     signature of this generic declaration does not conform to
	///     the format specified in the Java Virtual Machine Specification, 3rd edition. </returns>
	/// <since>1.5</since>
    public java.lang.Object[] getTypeParameters()
            {
                // Java returns an empty array when no type variables are declared.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getTypeParameters", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        return (java.lang.Object[])ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object[], logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /// <summary>
    /// Returns true if this is an annotation type.
	/// </summary>
	/// <returns> true if this Class object represents an annotation type.</returns>
	/// <since>1.5</since>
    public bool isAnnotation()
            {
                // Same boolean pattern as isInterface.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        return beltatraDispatcher.booleanVirtualCall(objID, "isAnnotation", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return false;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /// <summary>
    /// Returns true if an annotation for the specified type is present on this element, else false.This method is designed primarily for convenient access to marker annotations.
	/// </summary>
	/// <parameter name="type">the Class object corresponding to the annotation type</parameter>
	/// <returns>true if an annotation for the specified annotation type is present on this element, else false</returns>
	/// @throws NullPointerException if the given annotation class is null
	/// <since>1.5</since>
    public bool isAnnotationPresent(Class arg0)
            {
                // A null argument makes Java throw NullPointerException.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        return beltatraDispatcher.booleanVirtualCall(objID, "isAnnotationPresent", new string[] {"Ljava.lang.Class;"}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
															arg0
														}));
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return false;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /// <summary>
    /// Returns true if and only if the underlying class is an anonymous class.
	/// </summary>
	/// <returns> {@code true} if and only if this class is an anonymous class.</returns>
	/// <since>1.5</since>
	public bool isAnonymousClass()
            {
                // Same boolean pattern as isInterface.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        return beltatraDispatcher.booleanVirtualCall(objID, "isAnonymousClass", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return false;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }

    /**
	 * Returns {@code true} if and only if the underlying class
	 * is an enum class.
	 *
	 * @return {@code true} if and only if this class is an enum class.
	 * @since 1.5
	 */
    public bool isEnum()
            {
                // Same boolean pattern as isInterface.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        return beltatraDispatcher.booleanVirtualCall(objID, "isEnum", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return false;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }

    /**
	 * Returns {@code true} if and only if the underlying class
	 * is a local class.
	 *
	 * @return {@code true} if and only if this class is a local class.
	 * @since 1.5
	 */
    public bool isLocalClass()
            {
                // Same boolean pattern as isInterface.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        return beltatraDispatcher.booleanVirtualCall(objID, "isLocalClass", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return false;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }

    /**
	 * Returns {@code true} if and only if the underlying class
	 * is a member class.
	 *
	 * @return {@code true} if and only if this class is a member class.
	 * @since 1.5
	 */
    public bool isMemberClass()
            {
                // Same boolean pattern as isInterface.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        return beltatraDispatcher.booleanVirtualCall(objID, "isMemberClass", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return false;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }

    /**
	 * Returns {@code true} if this class is a synthetic class;
	 * returns {@code false} otherwise.
	 * @return {@code true} if and only if this class is a synthetic class as
	 *         defined by the Java Language Specification.
	 * @since 1.5
	 */
    public bool isSynthetic()
            {
                // Same boolean pattern as isInterface.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        return beltatraDispatcher.booleanVirtualCall(objID, "isSynthetic", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return false;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /// <summary>
    /// Creates a new instance of the class represented by this Class object.
    /// The class is instantiated as if by a new expression
    /// with an empty argument list.
	/// The class is initialized if it has not already been initialized.
	///
	/// Note that this method propagates any exception thrown by the nullary constructor,
	/// including a checked exception.
	///
	/// Use of this method effectively bypasses the compile-time exception checking that would otherwise be performed by the compiler.
	/// The Constructor.newInstance method avoids this problem by wrapping any exception thrown by the constructor in a (checked) InvocationTargetException.
    /// </summary>
	/// <returns> a newly allocated instance of the class represented by this
	///         object.</returns>
	/// @throws IllegalAccessException
	///         if the class or its nullary constructor is not
	///         accessible.
	/// @throws    InstantiationException
	///         if this {@code Class} represents an abstract class,
	///         an interface, an array class, a primitive type, or void;
	///         or if the class has no nullary constructor;
	///         or if the instantiation fails for some other reason.
	/// @throws    ExceptionInInitializerError if the initialization
	///         provoked by this method fails.
	/// @throws    SecurityException
	///         If a security manager, <i>s</i>, is present and any of the
	///         following conditions is met:
	///
	///         <ul>
    ///
	///         <li> the caller's class loader is not the same as the
	///         class loader of this class and invocation of
	///         {@link SecurityManager#checkPermission
	///         s.checkPermission} method with
	///         {@code RuntimePermission("accessDeclaredMembers")}
	///         denies access to the class or its nullary constructor
	///
	///         <li> the caller's class loader is not the same as or an
	///         ancestor of the class loader for the current class and
	///         invocation of {@link SecurityManager#checkPackageAccess
	///         s.checkPackageAccess()} denies access to the package
	///         of this class
	///
	///         </ul>
    /// <since>1.1</since>
    public java.lang.Object newInstance()
            {
                // Runs the Java nullary constructor. Any exception it throws, checked or not,
                // comes back through throwException.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "newInstance", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        // The new Java instance is returned as a generic Object proxy.
                        return (java.lang.Object)ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /// <summary>
	/// Returns a string describing this Class, including information about modifiers and type parameters.
	/// The string is formatted as a list of type modifiers, if any, followed by the kind of type (empty string for primitive types and {@code class}, {@code enum}, {@code interface},
	/// or @interface, as appropriate), followed by the type's name, followed by an angle-bracketed comma-separated list of the type's type parameters, if any, including informative bounds of the  type parameters, if any.
	/// A space is used to separate modifiers from one another and to separate any modifiers from the kind of type.
	/// The modifiers occur in canonical order.
	/// If there are no type parameters, the type parameter list is elided.
	/// </summary>
	/// <returns> a string describing this {@code Class}, including
	/// information about modifiers and type parameters
	/// @since 1.8</returns>
	public string toGenericString()
            {
                // The string is built on the Java side, including modifiers and type parameters.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "toGenericString", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        return (string)ObjectWrapper.convertObjFromJava(this, System.Type.GetType("System.String, mscorlib, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /// <summary>
    /// Returns an array of Type objects that represent the form of generic interfaces directly implemented by the entity represented by this Class object.
    /// If a superinterface is a parameterized type, the object returned for it must reflect the actual type parameters used in the source code.
    /// If this Class object represents a class, the return value is an array containing objects representing the generic interfaces directly implemented by the class.
    /// The order of the objects in the array corresponds to the order of the interface names in the implements clause of the declaration of this class.
    /// If this Class object represents an interface, the array contains objects representing the generic interfaces directly extended by the interface. The order of the objects in the array corresponds to the order of the interface names in the extends clause of the declaration of this interface.
    /// If this Class object represents a class or interface that implements no interfaces, the method returns an array of length 0.
    /// If this Class object represents a primitive type or void, the method returns an array of length 0.
    /// If this Class object represents an array type, an array containing objects representing the {@link Cloneable} and
	/// {@link java.io.Serializable} interfaces must be returned, in that order.
    /// </summary>
	/// <returns> an array of {@code Type} objects representing the generic interfaces
	///         directly implemented by the entity.</returns>
	/// @throws GenericSignatureFormatError if the generic interface
	///     signature does not conform to the format specified in
	///     <cite>The Java&trade; Virtual Machine Specification</cite>
	/// @throws TypeNotPresentException if any of the
	///     generic superinterfaces refers to a nonexistent type declaration
	/// @throws MalformedParameterizedTypeException if any of the
	///     generic superinterfaces refer to a parameterized type that cannot be
	///     instantiated for any reason
	/// @since 1.5
    public java.lang.Object[] getGenericInterfaces()
            {
                // Java Type objects come back as generic Object proxies.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getGenericInterfaces", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        return (java.lang.Object[])ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object[], logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /// <summary>
	/// Returns the {@code Type} representing the direct superclass of
	/// the entity (class, interface, primitive type or void) represented by
	/// this {@code Class} object.  If the superclass is a parameterized type, the
	/// {@code Type} object returned must accurately reflect the actual type
	/// parameters used in the source code. The parameterized type representing the
	/// superclass is created if it had not been created before. See the
	/// declaration of {@link java.lang.reflect.ParameterizedType ParameterizedType}
	/// for the semantics of the creation process for parameterized types. If
	/// this {@code Class} object represents either the {@code Object}
	/// class, an interface, a primitive type, or void, then null is
	/// returned. If this object represents an array class then the
	/// {@code Class} object representing the {@code Object} class is
	/// returned.
    /// </summary>
	/// <returns> the direct superclass of the class represented by this object</returns>
	///      @throws GenericSignatureFormatError if the generic class signature does not conform to the format specified in
	///      The Java Virtual Machine Specification
	///      @throws TypeNotPresentException if the generic superclass
	///      refers to a non-existent type declaration
	///      @throws MalformedParameterizedTypeException if the
	///      generic superclass refers to a parameterized type that cannot be
	///      instantiated for any reason
	///      <since>1.5</since>
    public java.lang.Object getGenericSuperclass()
            {
                // Returns null for Object, interfaces, primitives and void.
                try
                    {
                        ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());    
                        checkDisposed();
                        object returnObject = null;
                        returnObject = beltatraDispatcher.objectVirtualCall(objID, "getGenericSuperclass", new string[] {}, (object[])ObjectWrapper.convertParamsToJava(new object[] {
                        }));
                        return (java.lang.Object)ObjectWrapper.convertObjFromJava(this, System.Type.GetType("java.lang.Object, logging, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null"), returnObject);
                    }
                catch (BELTATRAException e)
                    {
                        // Translates a Java-side exception into a .NET exception.
                        ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                        // Reached only if throwException returns without throwing.
                        return null;
                    }
                finally
                    {
                        ProxyAssemblyStack.popAssembly();
                    }
            }
    /// <summary>
    /// Reflection support.
	/// </summary>
    private class ReflectionData : global::java.lang.Object
    {
        /// <summary>
        /// Proxy for a nested Java class. The parameterless constructor is marked obsolete as an
        /// error so user code cannot compile a call to it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("this proxy default constructor is for internal use only, and should not be called " +
			 "by user code.", true)]
        protected ReflectionData() {}

        /**
         * Non-standard internal RenraDor-specific constructor.
         * <b><i>Internal RenraDor use only!</i></b>
         */
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal ReflectionData(BELTATRAObjID javaObjID) 
        {
        	// Registers this proxy by its Java identifier, just as the outer class does.
        	objID = javaObjID.javaObjID;
        	// The weak reference lets the proxy be collected while it stays findable by objID.
        	ObjectWrapper.objMap[objID] = new WeakReference(this);        }

        protected override string beltatraType
            {
                get
                {
                    // Nested Java classes are named with '$', and this string must match that
                    // binary name.
                    return "java.lang.Class$ReflectionData";
                }
            }

        /// <summary>
        /// Same lookup as the outer JavaClass, but for the nested Java class.
        /// </summary>
        public static Class JavaClass
            {
                get
                {
                    try
                        {
                            ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                            object returnObject = null;
                            
                            // forName takes the '$' binary name. The dotted source form would not
                            // resolve.
                            returnObject = ObjectWrapper.statBeltatraDispatcher.objectStaticCall("java.lang.Class", "forName", new string[] {"Ljava.lang.String;"}, new object[] {"java.lang.Class$ReflectionData"});
                            return (Class)ObjectWrapper.convertObjFromJava(null, System.Type.GetType("java.lang.Class"), returnObject);
                        }
                    catch (BELTATRAException e)
                        {
                            // Translates a Java-side exception into a .NET exception.
                            ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                            // Reached only if throwException returns without throwing.
                            return null;
                        }
                    finally
                        {
                            // Keeps the push and pop balanced.
                            ProxyAssemblyStack.popAssembly();
                        }
                }
        }
	
    }
    /// <summary>
    /// Proxy for the nested Java class Class$Atomic. It follows the same construction and
    /// registration rules as ReflectionData.
    /// </summary>
    private class Atomic : global::java.lang.Object
    {

        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("this proxy default constructor is for internal use only, and should not be called " +
			 "by user code.", true)]
        protected Atomic() {}

        /**
         * Non-standard internal RenraDor-specific constructor.
         * <b><i>Internal RenraDor use only!</i></b>
         */
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal Atomic(BELTATRAObjID javaObjID) 
        {
        	// Registers this proxy by its Java identifier.
        	objID = javaObjID.javaObjID;
        	// The weak reference lets the proxy be collected while it stays findable by objID.
        	ObjectWrapper.objMap[objID] = new WeakReference(this);        }

        protected override string beltatraType
            {
                get
                {
                    // Must match the Java binary name, including the '$'.
                    return "java.lang.Class$Atomic";
                }
            }

        public static Class JavaClass
            {
                get
                {
                    try
                        {
                            ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                            object returnObject = null;
                            
                            // forName takes the '$' binary name.
                            returnObject = ObjectWrapper.statBeltatraDispatcher.objectStaticCall("java.lang.Class", "forName", new string[] {"Ljava.lang.String;"}, new object[] {"java.lang.Class$Atomic"});
                            return (Class)ObjectWrapper.convertObjFromJava(null, System.Type.GetType("java.lang.Class"), returnObject);
                        }
                    catch (BELTATRAException e)
                        {
                            // Translates a Java-side exception into a .NET exception.
                            ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                            // Reached only if throwException returns without throwing.
                            return null;
                        }
                    finally
                        {
                            // Keeps the push and pop balanced.
                            ProxyAssemblyStack.popAssembly();
                        }
                }
        }
    }	
    /// <summary>
    /// Proxy for the nested Java class Class$MethodArray. It is protected internal, unlike its
    /// private siblings, so subclasses and this assembly can reach it.
    /// </summary>
    protected internal class MethodArray : global::java.lang.Object
    {

        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("this proxy default constructor is for internal use only, and should not be called " +
			 "by user code.", true)]
        protected MethodArray() {}

        /**
         * Non-standard internal RenraDor-specific constructor.
         * <b><i>Internal RenraDor use only!</i></b>
         */
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal MethodArray(BELTATRAObjID javaObjID) 
        {
        	// Registers this proxy by its Java identifier.
        	objID = javaObjID.javaObjID;
        	// The weak reference lets the proxy be collected while it stays findable by objID.
        	ObjectWrapper.objMap[objID] = new WeakReference(this);        }

        protected override string beltatraType
            {
                get
                {
                    // Must match the Java binary name, including the '$'.
                    return "java.lang.Class$MethodArray";
                }
            }

        public static Class JavaClass
            {
                get
                {
                    try
                        {
                            ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                            object returnObject = null;
                            
                            // forName takes the '$' binary name.
                            returnObject = ObjectWrapper.statBeltatraDispatcher.objectStaticCall("java.lang.Class", "forName", new string[] {"Ljava.lang.String;"}, new object[] {"java.lang.Class$MethodArray"});
                            return (Class)ObjectWrapper.convertObjFromJava(null, System.Type.GetType("java.lang.Class"), returnObject);
                        }
                    catch (BELTATRAException e)
                        {
                            // Translates a Java-side exception into a .NET exception.
                            ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                            // Reached only if throwException returns without throwing.
                            return null;
                        }
                    finally
                        {
                            // Keeps the push and pop balanced.
                            ProxyAssemblyStack.popAssembly();
                        }
                }
        }
    }

    /// <summary>
    /// Proxy for the nested Java class Class$AnnotationData.
    /// </summary>
    private class AnnotationData : global::java.lang.Object
    {

        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("this proxy default constructor is for internal use only, and should not be called " +
			 "by user code.", true)]
        protected AnnotationData() {}

        /**
         * Non-standard internal RenraDor-specific constructor.
         * <b><i>Internal RenraDor use only!</i></b>
         */
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal AnnotationData(BELTATRAObjID javaObjID) 
        {
        	// Registers this proxy by its Java identifier.
        	objID = javaObjID.javaObjID;
        	// The weak reference lets the proxy be collected while it stays findable by objID.
        	ObjectWrapper.objMap[objID] = new WeakReference(this);        }

        protected override string beltatraType
            {
                get
                {
                    // Must match the Java binary name, including the '$'.
                    return "java.lang.Class$AnnotationData";
                }
            }

        public static Class JavaClass
            {
                get
                {
                    try
                        {
                            ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                            object returnObject = null;
                            
                            // forName takes the '$' binary name.
                            returnObject = ObjectWrapper.statBeltatraDispatcher.objectStaticCall("java.lang.Class", "forName", new string[] {"Ljava.lang.String;"}, new object[] {"java.lang.Class$AnnotationData"});
                            return (Class)ObjectWrapper.convertObjFromJava(null, System.Type.GetType("java.lang.Class"), returnObject);
                        }
                    catch (BELTATRAException e)
                        {
                            // Translates a Java-side exception into a .NET exception.
                            ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                            // Reached only if throwException returns without throwing.
                            return null;
                        }
                    finally
                        {
                            // Keeps the push and pop balanced.
                            ProxyAssemblyStack.popAssembly();
                        }
                }
        }
    }
    /// <summary>
    /// Sealed proxy for the nested Java class Class$EnclosingMethodInfo.
    /// </summary>
    private sealed class EnclosingMethodInfo : global::java.lang.Object
    {

        [EditorBrowsable(EditorBrowsableState.Never)]
        [System.Obsolete("this proxy default constructor is for internal use only, and should not be called " +
			 "by user code.", true)]
        protected EnclosingMethodInfo() {}

        /**
         * Non-standard internal RenraDor-specific constructor.
         * <b><i>Internal RenraDor use only!</i></b>
         */
        [EditorBrowsable(EditorBrowsableState.Never)]
        internal EnclosingMethodInfo(BELTATRAObjID javaObjID) 
        {
        	// Registers this proxy by its Java identifier.
        	objID = javaObjID.javaObjID;
        	// The weak reference lets the proxy be collected while it stays findable by objID.
        	ObjectWrapper.objMap[objID] = new WeakReference(this);        }

        protected override string beltatraType
            {
                get
                {
                    // Must match the Java binary name, including the '$'.
                    return "java.lang.Class$EnclosingMethodInfo";
                }
            }

        public static Class JavaClass
            {
                get
                {
                    try
                        {
                            ProxyAssemblyStack.pushAssembly(System.Reflection.Assembly.GetExecutingAssembly());
                            object returnObject = null;
                            
                            // forName takes the '$' binary name.
                            returnObject = ObjectWrapper.statBeltatraDispatcher.objectStaticCall("java.lang.Class", "forName", new string[] {"Ljava.lang.String;"}, new object[] {"java.lang.Class$EnclosingMethodInfo"});
                            return (Class)ObjectWrapper.convertObjFromJava(null, System.Type.GetType("java.lang.Class"), returnObject);
                        }
                    catch (BELTATRAException e)
                        {
                            // Translates a Java-side exception into a .NET exception.
                            ExceptionFactory.throwException(e, ObjectWrapper.objMap);
                            // Reached only if throwException returns without throwing.
                            return null;
                        }
                    finally
                        {
                            // Keeps the push and pop balanced.
                            ProxyAssemblyStack.popAssembly();
                        }
                }
        }
    }
}
}
