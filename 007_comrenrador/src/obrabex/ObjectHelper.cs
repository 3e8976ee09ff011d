/*
 * Converts values passing between .NET and Java through a dispatcher. convertObjFromJava turns
 * incoming strings, enums, remote ids, value objects and arrays into .NET values and proxies, and
 * convertObjToJava turns outgoing values into primitives, ids, callbacks, value objects or array
 * wrappers. objMap holds weak references to proxies by remote id, so a collected proxy is rebuilt
 * when its id comes back. A Java class with no proxy gets a substitute type, generated from its
 * superclass chain. The static constructor registers proxy assemblies and resolves the base,
 * string, array and enum types before any conversion runs.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;

using com.renrador.solmeno;

namespace com.renrador.obrabex
{
	public sealed class ObjectHelper
	{

		/// <summary>
		/// Read from JavaSides.Current on each access; used when no proxy object supplies its own
		/// dispatcher.
		/// </summary>
		internal static IJNBDispatcher statBeltatraDispatcher {
			get {
			return JavaSides.Current;
			}
		}

		private static bool isJSharpCompatible = false;

		private static String baseObjectName = "java.lang.Object";

		/// <summary>
		/// Setting the flag re-resolves the base object name and the string, array and enum wrapper
		/// types; javaObjectType and JavaWrapperFactory's cached constructors stay as they were.
		/// </summary>
		public static bool IsJSharpCompatible
		{
			get
			{
				return isJSharpCompatible;
			}
			set
			{
				isJSharpCompatible = value;
				if (isJSharpCompatible)
				{
					baseObjectName = "jnbjava.lang.Object";
					javaStringType = getType("jnbjava.lang.JavaString");
					javaArrayType = getType("jnbjava.lang.JavaArray");
					javaEnumType = getType("jnbjava.lang.JavaEnum");
				}
				else
				{
					baseObjectName = "java.lang.Object";
					javaStringType = getType("java.lang.JavaString");
					javaArrayType = getType("java.lang.JavaArray");
					javaEnumType = getType("java.lang.JavaEnum");
				}
			}
		}

		public static string BaseObjectName
		{
			get 
			{
				return baseObjectName;
			}
		}


		/// <summary>
		/// Also serves as the expected type meaning "any Java object": conversions from Java that
		/// are asked for it wrap strings, enums and arrays.
		/// </summary>
		private static Type javaObjectType;

		internal static Type JavaObjectType {
			get {
			return javaObjectType;
			}
		}


		private static Type javaStringType;
		private static Type javaArrayType;
		private static Type javaEnumType;

		private static ProxyAssembly transientProxyAssembly;

		internal static ModuleBuilder TransientModuleBuilder 
		{
			get
			{
				return transientProxyAssembly.TheModuleBuilder;
			}
		}

		/// <summary>
		/// Adds proxy assemblies loaded after startup; it does not check for
		/// JSharpCompatibleAttribute.
		/// </summary>
		private static void assemblyLoadEventHandler(Object sender, AssemblyLoadEventArgs args)
		{

			AssemblyDescriptionAttribute theAttribute = (AssemblyDescriptionAttribute) Attribute.GetCustomAttribute(args.LoadedAssembly, 
					typeof(AssemblyDescriptionAttribute));
			if (theAttribute == null)
				return;

			if (theAttribute.Description == "jnbproxies")
			{
				ObjectHelper.assemblyList.Add(args.LoadedAssembly);
			}
		}

		static ObjectHelper() 
		{	
			// Maps each remote object id to a WeakReference to its proxy, so the map never keeps a
			// proxy alive.
			objMap = Hashtable.Synchronized(new Hashtable());

			// These lists are shared with ObjWrapperInfo, so assemblies registered here are
			// searched by its getType.
			substituteProxyTable = ObjWrapperInfo.substituteProxyTable;
			assemblyList = ObjWrapperInfo.assemblyList;

			transientProxyAssembly = new ProxyAssembly();

			AppDomain currentDomain = AppDomain.CurrentDomain;

			Assembly[] theAssemblies = currentDomain.GetAssemblies();
			for (int i = 0; i < theAssemblies.Length; i++)
			{
				AssemblyDescriptionAttribute theAttribute = (AssemblyDescriptionAttribute) Attribute.GetCustomAttribute(theAssemblies[i], 
						typeof(AssemblyDescriptionAttribute));
				if (theAttribute == null)
					continue;

				// One J#-compatible proxy assembly is enough to switch the whole process to the
				// "beltatra" prefix, and that must happen before the base object type is resolved
				// below.
				if (theAttribute.Description == "jnbproxies")
				{
					ObjectHelper.assemblyList.Add(theAssemblies[i]);

					Attribute theSharpAttribute = Attribute.GetCustomAttribute(theAssemblies[i], 
							typeof(JSharpCompatibleAttribute));

					if (theSharpAttribute != null)
					{
						IsJSharpCompatible = true;
					}
				}
			}

			currentDomain.AssemblyLoad += new AssemblyLoadEventHandler(assemblyLoadEventHandler);

			javaObjectType = getType(BaseObjectName);
			// If no proxy assembly defines the base object class, ObjectWrapper acts as the base
			// type of all proxies.
			if (javaObjectType == null)
				javaObjectType = typeof(ObjectWrapper);

			String javaStringName;
			String javaArrayName;
			String javaEnumName;

			if (IsJSharpCompatible)
			{
				javaStringName = "jnbjava.lang.JavaString";
				javaArrayName = "jnbjava.lang.JavaArray";
				javaEnumName = "jnbjava.lang.JavaEnum";
			}
			else
			{
				javaStringName = "java.lang.JavaString";
				javaArrayName = "java.lang.JavaArray";
				javaEnumName = "java.lang.JavaEnum";
			}

			// Needed because the IsJSharpCompatible setter only ran if the scan found a J#
			// assembly.
			javaStringType = getType(javaStringName);
			javaArrayType = getType(javaArrayName);
			javaEnumType = getType(javaEnumName);
			JavaSides.setDefault(JavaSides.getInitialEntry());
		}

	internal static Hashtable objMap;
	internal static Hashtable substituteProxyTable;
	private static ArrayList assemblyList;

	/// <summary>
	/// Turns a value from Java into what expectedType calls for, and returns null for null whatever
	/// the expected type. currentObject, if given, supplies the dispatcher for follow-up calls. The
	/// checks run in this order: string, enum forms, remote id, value object, array, char
	/// conversion. Anything else is returned unchanged.
	/// </summary>
	internal static Object convertObjFromJava(ObjectWrapper currentObject, Type expectedType, Object inputObj)
	{

		Type origType = null;
		if (inputObj != null)
			origType = inputObj.GetType();

		if (inputObj == null)
			return inputObj;

		if (inputObj is String)
		{
			if (expectedType == javaObjectType)
				return JavaWrapperFactory.newJavaString((String) inputObj);
			else
				return inputObj;
		}

		// A BELTATRADotNetEnum is unwrapped to its Enum and then handled as a plain enum.
		if (inputObj is BELTATRADotNetEnum)
		{
			Enum theEnum = (Enum) ((BELTATRADotNetEnum) inputObj).getEnum();
			if (expectedType == javaObjectType || expectedType == javaEnumType)
				return JavaWrapperFactory.newJavaEnum(theEnum);
			else
				return theEnum;
		}

		if (inputObj is Enum)
		{
			if (expectedType == javaObjectType  || expectedType == javaEnumType)
				return JavaWrapperFactory.newJavaEnum((Enum) inputObj);
			else
				return inputObj;
		}

		if (inputObj is BELTATRAObjID)
		{
			BELTATRAObjID theBeltatraObj = (BELTATRAObjID) inputObj;
			// If no proxy type exists for the reported class, a generated substitute is used
			// instead.
			String fullActualClassName = NestedClassConverter.dotNetFullName(
					NestedClassConverter.removeDoubleDollarSigns(theBeltatraObj.actualClassName), 
					false);

			Type actualType = getType(fullActualClassName);
			if (actualType == null)
				actualType = getSubstituteProxy(theBeltatraObj.actualClassName, expectedType);

			// The ByValue lookup is cached per type. A NotSupportedException while reading
			// attributes is cached as "no attributes".
			Object[] theAttributes = (Object[]) byValueAttributes[actualType];
			if (theAttributes == null)
			{
				try
				{
					theAttributes = actualType.GetCustomAttributes(typeof(ByValueAttribute), true);
					byValueAttributes[actualType] = theAttributes;
				}
				catch (NotSupportedException)
				{
					theAttributes = new Object[0];
					byValueAttributes[actualType] = theAttributes;
				}
			}


			// A by-value type is never proxied. Its value is fetched from Java, in JavaBeans form
			// for ByValueJavaBeans, and is then converted again against the same expected type.
			if (theAttributes.Length > 0)
			{
				ByValueAttribute theAttribute = (ByValueAttribute) theAttributes[0];
				bool javaBeanFormat;
				if (theAttribute.ByValueType == ReferenceValueOptions.ByValueJavaBeans)
					javaBeanFormat = true;
				else
					javaBeanFormat = false;

				if (currentObject == null)
					return convertObjFromJava(currentObject, expectedType, statBeltatraDispatcher.getValue(theBeltatraObj.javaObjID, javaBeanFormat));
				else
					return convertObjFromJava(currentObject, expectedType, currentObject.beltatraDispatcher.getValue(theBeltatraObj.javaObjID, javaBeanFormat));

			}

			// A live proxy for the id is reused. A dead or unreadable reference, or a missing
			// entry, leads to a new proxy. Unless the id is marked FirstTime, addReference is
			// called on the dispatcher before the new proxy is built.
			Object objValue = objMap[theBeltatraObj.javaObjID];

			if (objValue != null)
			{
				try
				{
					if (((WeakReference) objValue).IsAlive)
					{
						return ((WeakReference) objValue).Target;
					}
					else
					{
						IJNBDispatcher theDispatcher;
						if (currentObject != null)
							theDispatcher = currentObject.beltatraDispatcher;
						else
							theDispatcher = statBeltatraDispatcher;
						if (!theBeltatraObj.FirstTime)
							addReference(theDispatcher, theBeltatraObj.javaObjID);

						return createNewObject(theBeltatraObj, expectedType);
					}
				}
				catch (InvalidOperationException)
				{
					IJNBDispatcher theDispatcher;
					if (currentObject != null)
						theDispatcher = currentObject.beltatraDispatcher;
					else
						theDispatcher = statBeltatraDispatcher;
					if (!theBeltatraObj.FirstTime)
						addReference(theDispatcher, theBeltatraObj.javaObjID);
					return createNewObject(theBeltatraObj, expectedType);
				}
			}
			else
			{

				IJNBDispatcher theDispatcher;
				if (currentObject != null)
					theDispatcher = currentObject.beltatraDispatcher;
				else
					theDispatcher = statBeltatraDispatcher;
				if (!theBeltatraObj.FirstTime)
					addReference(theDispatcher, theBeltatraObj.javaObjID);
				return createNewObject(theBeltatraObj, expectedType);
			}
		}

		else if (inputObj is BELTATRAValueObject)
			return ((BELTATRAValueObject) inputObj).coreObject;
		else if (origType.IsArray || origType == typeof(BELTATRAArrayWrapper))
		{
			// An array arrives bare or in a BELTATRAArrayWrapper that names its Java type. The
			// element type comes from expectedType if the named type can be assigned from it, and
			// otherwise from the named type. Without a name it comes from expectedType's element
			// type, and it falls back to javaObjectType.
			String realType = null;
			BELTATRAArrayWrapper theWrapper = inputObj as BELTATRAArrayWrapper;
			if (theWrapper != null)
			{
				inputObj = theWrapper.Array;
				realType = ArgConverter.convertToDotNetTypeName(theWrapper.ArrayName, expectedType);
			}

			Array inputArray = (Array) inputObj;
			int arrayLength = inputArray.Length;

			Type elemType;

			if (realType != null)
			{
				Type arrayLevelType = ArgConverter.getType(realType);
				if (expectedType != null && arrayLevelType.IsAssignableFrom(expectedType))
				{
					elemType = expectedType.GetElementType();
					realType = expectedType.FullName;
				}
				else
				{
					elemType = arrayLevelType.GetElementType();
				}
			}
			else if (realType == null && expectedType != null)
			{
				elemType = expectedType.GetElementType();
			}
			else
			{
				elemType = null;
			}


			if (elemType == null)
				elemType = javaObjectType;

			Array returnArray = null;

			// Primitive elements are bulk-copied. char and ushort elements take the per-element
			// path, where each UInt16 becomes a char.
			if (elemType.IsPrimitiveNotPtr() && elemType != typeof(char) && elemType != typeof(ushort))
			{
				returnArray = Array.CreateInstance(elemType, arrayLength);
				inputArray.CopyTo(returnArray, 0);
			}
			else
			{

				Type finalType = null;
				ArrayList convertedObjList = new ArrayList();

				// Each element is converted against elemType, and combineTypes folds the converted
				// elements' types into the element type of the result.
				for (int j = 0; j < arrayLength; j++)
				{
					Object convertedInput = convertObjFromJava(currentObject, elemType, inputArray.GetValue(j));
					
					Type curElemType = null;
					if (convertedInput != null)
					{
						curElemType = convertedInput.GetType();
						// When the expected element type is javaObjectType, or expectedType is not
						// an array, bare enums get wrapped. Bare strings are wrapped only in the
						// first case.
						if (curElemType == typeof(String) || curElemType.IsArray || curElemType.IsEnum)
						{
							if (expectedType != null)
							{
								if ((expectedType.GetElementType() == javaObjectType)
								       ||
								       (expectedType.GetElementType() == null))
								{
									if (curElemType == typeof(String))
									{
										if (expectedType.GetElementType() != null)
										{
											convertedInput = JavaWrapperFactory.newJavaString((String) convertedInput);
											curElemType = javaStringType;
										}
									}
									else if (curElemType.IsEnum)
									{
										convertedInput = JavaWrapperFactory.newJavaEnum((Enum) convertedInput);
										curElemType = javaEnumType;
									}
								}
							}
						}
					}

					finalType = combineTypes(finalType, curElemType);

					convertedObjList.Add(convertedInput);
				}

				// An array of nulls takes elemType. An interface elemType replaces the combined
				// type, because combineTypes only follows base classes.
				if (finalType == null)
					finalType = elemType;
				else
					if (elemType.IsInterface)
						finalType = elemType;

				// ArrayList.ToArray throws InvalidCastException if any element does not fit
				// finalType.
				returnArray = convertedObjList.ToArray(finalType); 
			}			


			if (expectedType == javaObjectType)
				return JavaWrapperFactory.newJavaArray(returnArray);
			else
				return returnArray;

		}
		else if (expectedType == typeof(char))
		{
			// A boxed char passes through unchanged. Any other input must be a boxed UInt16, or
			// the unboxing throws InvalidCastException.
			char returnValue;

			if (inputObj is char)
			{
				UInt16 inputValue = Convert.ToUInt16((char) inputObj);
				returnValue = (char) inputValue;
			}
			else 
			{
				UInt16 inputValue = (UInt16) inputObj;
				returnValue = (char) inputValue;
			}

			return returnValue;
		}
		else if (origType == typeof(UInt16))
		{
			UInt16 inputValue = (UInt16) inputObj;
			char inputChar = (char) inputValue;

			return inputChar;
		}
		else
			return inputObj;
	}

	/// <summary>
	/// Creates the proxy through its non-public (BELTATRAObjID) constructor, falling back to a
	/// generated substitute type, and records it under the remote id.
	/// </summary>
	private static Object createNewObject(
		BELTATRAObjID beltatraObj, 
		Type expectedType)
	{
		String currProxyClassName = NestedClassConverter.dotNetFullName(beltatraObj.actualClassName, false);

		Type newProxyClass = getType(currProxyClassName);
		if (newProxyClass == null)
		{
			newProxyClass = getSubstituteProxy(beltatraObj.actualClassName, expectedType);
		}

		// Only a non-public instance constructor taking exactly one BELTATRAObjID matches.
		ConstructorInfo ci = newProxyClass.GetConstructor(
			BindingFlags.NonPublic 
			| BindingFlags.Instance, 
			null, 
			new Type[] { typeof(BELTATRAObjID) }, 
			null);

		Object[] parameters = new Object[]{beltatraObj};

		Object newProxy = ci.Invoke(parameters);
		
		// A new proxy for an id that is already mapped replaces the old entry.
		objMap[beltatraObj.javaObjID] = new WeakReference(newProxy);

		return newProxy;
	}

	/// <summary>
	/// Once any dispatcher throws here, noAddReference stays true and every later call returns at
	/// once.
	/// </summary>
	public static void addReference(IJNBDispatcher beltatraDispatcher, long objID)
	{
		if (noAddReference)
			return;

		try
		{
			beltatraDispatcher.addReference(objID);
		}
		catch (Exception)
		{
			noAddReference = true;
		}
	}

	private static Hashtable proxyEnumClasses = new Hashtable();

	/// <summary>
	/// Each argument is converted against its own runtime type. A null argument passes a null type
	/// and stays null.
	/// </summary>
	internal static Object[] convertParamsToJava(Object[] origParams)
	{
		int numParams = origParams.Length;
		Object[] convertedParams = new Object[numParams];

		for (int i = 0; i < numParams; i++)
		{
			Object theParam = origParams[i];
			Type argType;
			if (theParam != null)
				argType = theParam.GetType();
			else
				argType = null;

			convertedParams[i] = convertObjToJava(argType, theParam);
		}

		return convertedParams;
	}

	/// <summary>
	/// Turns a .NET value into what the dispatcher sends to Java. First, wrapper types given as
	/// expectedType are swapped for the plain types they wrap. Then the checks run in this order:
	/// null, primitives (char becomes UInt16), proxy enums, strings, wrapper objects, sync and
	/// async callbacks, ByValue types, proxies, arrays, and a proxy match by name. Anything else
	/// throws SerializationException.
	/// </summary>
	internal static Object convertObjToJava(Type expectedType, Object inputObj)
	{

		bool byValue = false;
		if (javaArrayType != null && expectedType == javaArrayType)
		{
			expectedType = ((JavaWrapper)inputObj).WrappedObject.GetType();
		}
		else if (javaStringType != null && expectedType == javaStringType)
		{
			expectedType = typeof(String);
		}
		else if (javaEnumType != null && expectedType == javaEnumType)
		{
			expectedType = typeof(Enum);
		}


		if (inputObj == null)
		{
			return inputObj;
		}

		Type argType = inputObj.GetType();

		Attribute[] attr = null;

		if (argType.IsPrimitiveNotPtr())
		{
			if (argType == typeof(char))
			{
				UInt16 result = Convert.ToUInt16((char) inputObj);
				return result;
			}
			return inputObj;
		}

		// Only enums marked with ProxyEnumAttribute pass through here; other enums go on to the
		// later checks.
		if (argType.IsEnum && isProxyEnum(argType))
			return inputObj;

		if (inputObj is String)
		{
			return inputObj;
		}

		if (inputObj.GetType() == javaStringType)
		{
			return (String) ((JavaWrapper) inputObj).WrappedObject;
		}

		if (inputObj.GetType() == javaArrayType)
		{
			return convertObjToJava(expectedType, ((JavaWrapper) inputObj).WrappedObject);
		}

		if (inputObj.GetType() == javaEnumType)
		{
			return ((JavaWrapper) inputObj).WrappedObject;
		}

		// A type may be a sync or an async callback but not both, and carrying both attributes
		// throws. The object stays in CallbackRegistry, and Java receives its id, its attributes
		// and the Java form of its class name.
		if (isCallback(inputObj.GetType(), out attr))
		{
			Attribute[] asyncAttr;
			if (isAsyncCallback(inputObj.GetType(), out asyncAttr))
				throw new InvalidCallbackAttributeException();

			long callbackId = CallbackRegistry.Instance.registerCallback(inputObj, CallbackType.sync);

			return new BELTATRACallback(true, callbackId, attr, NestedClassConverter.javaFullName(argType.FullName));
		}

		if (isAsyncCallback(inputObj.GetType(), out attr))
		{
			Attribute[] theAttr;
			if (isCallback(inputObj.GetType(), out theAttr))
				throw new InvalidCallbackAttributeException();

			long callbackId = CallbackRegistry.Instance.registerCallback(inputObj, CallbackType.async);

			return new BELTATRACallback(false, callbackId, attr, NestedClassConverter.javaFullName(argType.FullName));
		}

		// The JavaBeans flag comes from the type's ByValueAttribute.
		if (isByValue(inputObj, out byValue))
		{
			return new BELTATRAValueObject(inputObj, byValue);
		}

		// Proxies, the runtime's own among them, are sent as their id plus the Java class name,
		// never as a copy.
		if (javaObjectType.IsAssignableFrom(inputObj.GetType()) || inputObj is ObjectWrapper)
		{
			return new BELTATRAObjID(((ObjectWrapper) inputObj).objID, NestedClassConverter.javaFullName(argType.FullName));
		}

		// The element type comes from expectedType, or from the array itself when expectedType has
		// none. For arrays of proxies, the text from the first '[' in the converted element name,
		// if there is one, is appended to System.Object to name the element type.
		if (argType.IsArray)
		{
			Array inputArray = (Array) inputObj;
			int arrayLength = inputArray.Length;
			Type elemType = expectedType.GetElementType();
			if (elemType == null)
				elemType = inputArray.GetType().GetElementType();

			Type fileType;
			Array returnArray;
			if (isJavaObjectArray(argType))
			{
				String elemAssembly = NestedClassConverter.javaFullName(elemType.FullName);
				int assemblyIndex = elemAssembly.IndexOf('[');
				if (assemblyIndex == -1)
				{
					elemAssembly = "System.Object";
				}
				else
				{
					elemAssembly = "System.Object" + elemAssembly.Substring(assemblyIndex);
				}

				fileType = Type.GetType(elemAssembly);
				returnArray = Array.CreateInstance(fileType, arrayLength);

			}
			else
			{
				// Here char becomes ushort, including inside array type names. Element types other
				// than primitives, proxy enums and strings make transformElementType throw.
				fileType = transformElementType(elemType);
				returnArray = Array.CreateInstance(fileType, arrayLength);
			}

			// Primitives other than char, and proxy enums, are bulk-copied. Other elements are
			// converted one by one, and nested BELTATRAArrayWrapper results are unwrapped so that
			// the outer array holds plain arrays.
			if (fileType.IsPrimitiveNotPtr() && elemType != typeof(char) || fileType.IsEnum && isProxyEnum(fileType))
			{
				inputArray.CopyTo(returnArray, 0);
			}
			else
			{
				for (int i = 0; i < arrayLength; i++)
				{
					Object convertedParamValue = convertObjToJava(fileType, inputArray.GetValue(i));
					
					BELTATRAArrayWrapper wrapper = convertedParamValue as BELTATRAArrayWrapper;
					if (wrapper != null)
						convertedParamValue = wrapper.Array;

					returnArray.SetValue(convertedParamValue, i);
				}
			}

			return new BELTATRAArrayWrapper(argType.FullName, returnArray);
		}

		// Matches javaObjectType by full name among base classes and interfaces when
		// IsAssignableFrom says no.
		if (isAssignableFrom(javaObjectType, inputObj.GetType()))
		{
			return new BELTATRAObjID(((ObjectWrapper) inputObj).objID, NestedClassConverter.javaFullName(argType.FullName));
		}

		throw new SerializationException(Messages.getMessage("OBJECTHELPER_1"));

	}

	/// <summary>
	/// Cached per type through two sentinel objects, because a Hashtable miss also returns null.
	/// Only attributes declared on the type itself count.
	/// </summary>
	internal static bool isProxyEnum(Type theType)
	{
		object inProxyEnums = proxyEnumClasses[theType];
		if (inProxyEnums != null)
		{
			if (inProxyEnums == notProxyEnumObject)
				return false;
			else
				return true;
		}
		object[] attr = theType.GetCustomAttributes(typeof(ProxyEnumAttribute), false);
		if (attr.Length > 0)
		{
			proxyEnumClasses[theType] = isProxyEnumObject;
			return true;
		}

		proxyEnumClasses[theType] = notProxyEnumObject;
		return false;

	}

	private static readonly object isProxyEnumObject = new object();
	private static readonly object notProxyEnumObject = new object();

	/// <summary>
	/// Each entry holds the callback attributes found on a type, or the sentinel when it has none;
	/// asyncCallbackClasses works the same way for async callbacks.
	/// </summary>
	private static Hashtable callbackClasses = new Hashtable();
	private static readonly object notCallbackObject = new object();

	private static Hashtable asyncCallbackClasses = new Hashtable();
	private static readonly object notAsyncCallbackObject = new object();

	/// <summary>
	/// Example: two distinct Type objects that are both named java.lang.Object fail
	/// IsAssignableFrom, but match here by name.
	/// </summary>
	private static bool isAssignableFrom(Type baseType, Type actual)
	{
		if (baseType.IsAssignableFrom(actual))
			return true;

		String baseFullName = baseType.FullName;


		for (Type curr = actual; curr != null; curr = curr.BaseType)
		{
			if (baseFullName == curr.FullName)
				return true;
		}

		Type[] interfaces = actual.GetInterfaces();
		foreach (Type inter in interfaces)
		{
			if (baseFullName == inter.FullName)
				return true;
		}

		return false;
	}
	
	private static bool isCallback(Type theType, out Attribute[] attr)
	{
		object isCallback = callbackClasses[theType];
		if (isCallback != null)
		{
			if (isCallback == notCallbackObject)
			{
				attr = null;
				return false;
			}
			else
			{
				attr = (Attribute[]) isCallback;
				return true;
			}
		}

		attr = Attribute.GetCustomAttributes(theType, typeof(CallbackAttribute));

		if (attr.Length == 0)
		{
			callbackClasses[theType] = notCallbackObject;
			return false;
		}

		callbackClasses[theType] = attr;
		return true;
	}

	private static bool isAsyncCallback(Type theType, out Attribute[] attr)
	{
		object isCallback = asyncCallbackClasses[theType];
		if (isCallback != null)
		{
			if (isCallback == notAsyncCallbackObject)
			{
				attr = null;
				return false;
			}
			else
			{
				attr = (Attribute[]) isCallback;
				return true;
			}
		}

		attr = Attribute.GetCustomAttributes(theType, typeof(AsyncCallbackAttribute));

		if (attr.Length == 0)
		{
			asyncCallbackClasses[theType] = notAsyncCallbackObject;
			return false;
		}

		asyncCallbackClasses[theType] = attr;
		return true;
	}

	private static Hashtable threadTrueClasses = new Hashtable();
	private static readonly object isThreadTrueObject = new Object();
	private static readonly object notThreadTrueObject = new Object();


	/// <summary>
	/// Each overload reports whether a class, a class name, or the live proxy for an id carries
	/// ThreadTrueAttribute, inherited ones included. An unknown name or a missing or collected
	/// proxy gives false.
	/// </summary>
	internal static bool isThreadTrue(String className)
	{
		Type theType = getType(className);
		return isThreadTrue(theType);
	}

	internal static bool isThreadTrue(long objID)
	{
		WeakReference objRef = (WeakReference) objMap[objID];
		try
		{
			if (objRef != null && objRef.IsAlive)
			{
				object theObject = objRef.Target;
				if (theObject == null)
					return false;
				return isThreadTrue(theObject.GetType());
			}

			return false;
		}
		catch (InvalidOperationException)
		{
			return false;
		}
	}

	private static bool isThreadTrue(Type theClass)
	{
		if (theClass == null)
			return false;

		object inThreadTrueClasses = threadTrueClasses[theClass];
		if (inThreadTrueClasses != null)
		{
			if (inThreadTrueClasses == isThreadTrueObject)
				return true;
			else
				return false;
		}

		object[] attr = theClass.GetCustomAttributes(typeof(ThreadTrueAttribute), true);
		if (attr.Length > 0)
		{
			threadTrueClasses[theClass] = isThreadTrueObject;
			return true;
		}

		threadTrueClasses[theClass] = notThreadTrueObject;
		return false;
	}

	/// <summary>
	/// Returns an empty string when no live proxy is mapped to the id.
	/// </summary>
	public static String classNameForID(long objID)
	{
		WeakReference objRef = (WeakReference) objMap[objID];
		try
		{
			if (objRef != null && objRef.IsAlive)
			{
				object theObject = objRef.Target;
				if (theObject == null)
					return "";
				return theObject.GetType().FullName;
			}

			return "";
		}
		catch (InvalidOperationException)
		{
			return "";
		}
	}

	/// <summary>
	/// Finds a common type: a null input yields the other input, and related types yield the more
	/// general one. Two arrays combine their element types and rebuild the array by name. Otherwise
	/// t1 moves to its base type and the search repeats. Example: String and Int32 move to Object
	/// and Int32, and since Int32 is a subclass of Object, the result is Object.
	/// </summary>
	private static Type combineTypes(Type t1, Type t2)
	{
		if (t1 == null)
			return t2;
		if (t2 == null)
			return t1;
		if (t1 == t2)
			return t1;
		if (t1.IsSubclassOf(t2))
			return t2;
		if (t2.IsSubclassOf(t1))
			return t1;
		if (t1.IsArray && t2.IsArray)
		{
			Type combinedElemType = combineTypes(t1.GetElementType(), t2.GetElementType());
			return getType(combinedElemType.FullName + "[]");
		}
		return combineTypes(t1.BaseType, t2);
	}

	/// <summary>
	/// Array types are renamed as text, so System.Char[][] becomes System.UInt16[][] and is then
	/// resolved again.
	/// </summary>
	private static Type transformElementType(Type theType)
	{
		if (theType == typeof(char))
			return typeof(ushort);

		if (theType.IsArray)
		{
			String typeName = theType.FullName;
			typeName = typeName.Replace("System.Char", "System.UInt16");
			return getType(typeName);
		}

		if (!theType.IsPrimitiveNotPtr())
		{
			if (!theType.IsEnum || !isProxyEnum(theType))
			{
				if (theType != typeof(String))
					throw new SerializationException(Messages.getMessage("OBJECTHELPER_2"));
			}
		}

		return theType;
	}

	private static bool isSpecialChar(char theChar)
	{
		if ((theChar & 0xFFFE) == 0xFFFE)
			return true;
		return false;
	}

	/// <summary>
	/// All array levels are removed first. An interface counts when its assembly has the
	/// "jnbproxies" description; any other type counts when it matches javaObjectType.
	/// </summary>
	private static bool isJavaObjectArray(Type arrayType)
	{
		Type elemType = arrayType;
		while (elemType.IsArray)
			elemType = elemType.GetElementType();

		if (elemType.IsInterface)
		{
			Assembly elemAssembly = elemType.Assembly;
			AssemblyDescriptionAttribute theAttribute = (AssemblyDescriptionAttribute) Attribute.GetCustomAttribute(elemAssembly, 
					typeof(AssemblyDescriptionAttribute));
			if (theAttribute != null && theAttribute.Description == "jnbproxies")
				return true;
			return false;
		}

		return isAssignableFrom(javaObjectType, elemType);
	}

	private static Object proxyGeneratorLock = new Object();

	/// <summary>
	/// Builds a proxy type at most once per class name. The members of each class in the chain Java
	/// reports are merged into one ClassInfo, stopping at the first class that already has a type,
	/// whose members are not merged. In J# mode, the name loses its jnb prefix, and java. or javax.
	/// superclasses are looked up with a "beltatra" prefix. The second table check under the lock
	/// makes concurrent callers get the same type.
	/// </summary>
	internal static Type getSubstituteProxy(String returnedType, Type expectedType)
	{
		String className = NestedClassConverter.dotNetFullName(NestedClassConverter.removeDoubleDollarSigns(returnedType), false);
		Type retval = (Type) substituteProxyTable[className];
		
		if (retval != null)
			return retval;

		String[] superclasses = getSuperclassChain(className);

		if (IsJSharpCompatible)
		{
			if (className.StartsWith("jnbjava.") || className.StartsWith("jnbjavax."))
			{
				returnedType = className.Substring(3);
			}
		}

		ClassInfo currClassInfo = new ClassInfo(returnedType);
		for (int i = 0; i < superclasses.Length; i++)
		{
			String toLookFor;

			if (IsJSharpCompatible)
			{
				if (superclasses[i].StartsWith("java.") || superclasses[i].StartsWith("javax."))
				{
					toLookFor = "beltatra" + superclasses[i];
				}
				else
					toLookFor = superclasses[i];
			}
			else
				toLookFor = superclasses[i];

			if (getType(toLookFor) != null)
			{
				break;
			}

			ClassInfo nextClassInfo = new ClassInfo(superclasses[i]);
			currClassInfo.merge(nextClassInfo);
		}

		lock (proxyGeneratorLock)
		{
			retval = (Type) substituteProxyTable[className];
			if (retval == null)
			{
				retval = transientProxyAssembly.addClass(currClassInfo);
				substituteProxyTable[className] = retval;
			}
		}

		return retval;
	
	}


	public static Type getType(String typeString)
	{
		return ObjWrapperInfo.getType(typeString);
	}

	/// <summary>
	/// Asks Java, through the current dispatcher, for the superclass chain of the Java form of the
	/// name.
	/// </summary>
	public static String[] getSuperclassChain(String className)
	{
		if (IsJSharpCompatible)
		{
			if (className.StartsWith("jnbjava.") || className.StartsWith("jnbjavax."))
			{
				className = className.Substring(3);
			}
		}

		className = NestedClassConverter.javaFullName(className);
		IJNBDispatcher theDispatcher = statBeltatraDispatcher;
		Object obj = theDispatcher.objectStaticCall("com.renrador.obrabex.ClassReporter",
			"getSuperclassChain",
			new String[] { "Ljava.lang.String;" },
			new Object[] { className });

		// With String as the element type, the elements come back as plain strings, not wrappers.
		String[] retVal = (String[]) convertObjFromJava(null, Type.GetType("System.String[]"), obj);

		return retVal;
	}

	/// <summary>
	/// byValueAttributes caches ByValue lookups for convertObjFromJava; noAddReference turns
	/// addReference off after its first failure.
	/// </summary>
	private static Hashtable byValueAttributes = new Hashtable();
	private static bool noAddReference = false;

	private static bool isByValue(Object theObject, out bool isJavaBean) 
	{
		return isByValue(theObject.GetType(), out isJavaBean);
	}

	internal static bool isByValue(Type theType)
	{
		Boolean throwAway;

		return isByValue(theType, out throwAway);
	}

	private static Hashtable m_cachedByValue = new Hashtable();

	/// <summary>
	/// Caches the option of the first ByValueAttribute, inherited ones included, or ByReference
	/// when there is none. ByValueJavaBeans means by value in JavaBeans form, and any option other
	/// than ByReference means by value.
	/// </summary>
	private static bool isByValue(Type theType, out bool isJavaBean)
	{
		object cached = m_cachedByValue[theType];
		ReferenceValueOptions theType1;

		if (cached == null)
		{
			object[] theAttributes = theType.GetCustomAttributes(
						typeof(ByValueAttribute), 
						true);
			if (theAttributes.Length > 0)
			{
				ByValueAttribute theAttribute = (ByValueAttribute) theAttributes[0];
				theType1 = theAttribute.ByValueType;
			}
			else
				theType1 = ReferenceValueOptions.ByReference;

			m_cachedByValue[theType] = theType1;
		}
		else
		{
			theType1 = (ReferenceValueOptions) cached;
		}

		if (theType1 == ReferenceValueOptions.ByValueJavaBeans)
		{
			isJavaBean = true;
			return true;
		}
		else if (theType1 != ReferenceValueOptions.ByReference)
		{
			isJavaBean = false;
			return true;
		}
		else
		{
			isJavaBean = false;
			return false;
		}

		
	}

		private ObjectHelper() {}

	}


}
