using System;
using System.Collections;
using System.Reflection;
using System.IO;
using System.Diagnostics; 
using System.Diagnostics.SymbolStore;

namespace com.renrador.obrabex 
{
	/// <summary>
	/// This class is used to convert incoming function arguments to
	/// .NET types.
	/// </summary>
    public abstract class ArgConverter
    {
        /// <summary>
        /// Keys for the four unsigned .NET types that have no Java counterpart. Both mapping
        /// directions switch on these values.
        /// </summary>
        private enum NonJavaPrimitiveNames
        {
            BYTE,
            USHORT,
            UINT,
            ULONG
        }

        /// <summary>
        /// This hashtable associates .NET types - which are unsigned - 
        /// with the name of the Java type that corresponds (because the Java type
        /// is signed.
        /// </summary>
        private static readonly Hashtable nonJavaPrimitives = new Hashtable();

        /// <summary>
        /// Runs before any static member is used, so isNonJavaPrimitive and both map methods always
        /// see these four entries.
        /// </summary>
        static ArgConverter()
        {
            nonJavaPrimitives[typeof(byte)] = NonJavaPrimitiveNames.BYTE;
            nonJavaPrimitives[typeof(ushort)] = NonJavaPrimitiveNames.USHORT;
            nonJavaPrimitives[typeof(uint)] = NonJavaPrimitiveNames.UINT;
            nonJavaPrimitives[typeof(ulong)] = NonJavaPrimitiveNames.ULONG;
        }

        /// <summary>
        /// The class is only used through its static members.
        /// </summary>
        private ArgConverter()
        {
        }

        /// <summary>
        /// Converts all the elements of the input array to match the entries
        /// in the signature, i.e. the elements will be of the appropriate types
        /// for invoking the function.  This applies only to primitive types (including strings).
        /// </summary>
        /// <param name="theArgs">Array of function arguments.</param>
        /// <param name="signature">A signature (Type array) to use in converting the 
        /// input array: the final array entries should be of exactly these types.</param>
        /// <returns>A new array with converted values.</returns>
        internal static Array convertArgs(object theArgs, Type[] signature)
        {
            // A BELTATRAArrayWrapper is unwrapped to its inner array, and its Java name is not used
            // here. The signature must have at least as many entries as the input, or signature[i]
            // throws.
            Array anArray = null; 
			if (theArgs is BELTATRAArrayWrapper)
			{
				BELTATRAArrayWrapper wrapper = (BELTATRAArrayWrapper)theArgs; 
				string nonDotNetArrayName = wrapper.ArrayName; 
				anArray = (Array)wrapper.Array;
			}
			else
				anArray = (Array)theArgs; 
            // The result is always object[] of the input's length, so callers can pass it straight
            // to reflection invoke.
            Array result = Array.CreateInstance(typeof(object), anArray.GetLength(0));

            for (int i = 0; i < anArray.GetLength(0); i++)
            {
                object inputElement = anArray.GetValue(i);
                object outputElement = convertOneArg(inputElement, signature[i]);
                result.SetValue(outputElement, i);
            }

            return result;
        }

		/// <summary>
		/// Converts one argument to the type set by signature.
		/// Signature should be an actual type for primitive (not System.Object).
		/// </summary>
		/// <param name="arg">Object to convert.</param>
		/// <param name="signature">Type of conversion.</param>
		/// <returns></returns>
		internal static object convertOneArg(object arg, Type signature)
		{
			// handle byref args
			if (signature.IsByRef)
			{
				// By-ref parameters convert to their element type, so a ref uint is handled like a
				// uint.
				signature = signature.GetElementType();
			}

			// A null argument passes through unconverted for any signature, including value-type
			// signatures.
			if (arg == null)
			{
				return arg;
			}

			Type argType = arg.GetType();
			if (TypeExtensions.IsPrimitiveNotPtr(argType) || argType == typeof(String) || argType.IsEnum)
			{
				// Unsigned targets arrive as the next wider signed Java value, or as a string, and
				// are narrowed here.
				if (isNonJavaPrimitive(signature))
				{
					// cast Java int/float/double/string to .NET type
					return mapToNonJavaPrimitive(arg, signature);  
				}
				else if (signature == typeof(char) && argType == typeof(ushort)) 
				{
					// Java represents .NET chars as unsigned 16-bit ints.
					ushort charArg = (ushort)arg;
					return ((char) charArg); 
				}
				else
					return arg;
			}
			else if (argType == typeof(BELTATRADotNetCallback))  // it really is a delegate
			{ 
				// The signature tells the factory which delegate type to produce.
				return DotNetCallbackFactory.createProxy((BELTATRADotNetCallback) arg, signature); 
			}
			else if (argType == typeof(BELTATRADotNetValueObject))
			{
				BELTATRADotNetValueObject valueObject = (BELTATRADotNetValueObject) arg; 
				// Records the value type's class name before handing out the wrapped instance.
				ObjectRegistry.addValueType(valueObject.ClassName); 
				return ((BELTATRADotNetValueObject)arg).TheObject;
			}
			else if (argType == typeof(BELTATRADotNetEnum))
			{
				if (signature.IsEnum)
				{
					string symbol = ((BELTATRADotNetEnum) arg).enumValue; 
					// Enum.Parse matches by symbol name and throws ArgumentException when the
					// symbol is not a member of the signature enum.
					return Enum.Parse(signature, symbol);
				}
				else
					return ((BELTATRADotNetEnum)arg).getEnum();  
			}
			else if (argType.IsArray || argType == typeof(BELTATRAArrayWrapper))
			{
				if (argType == typeof(BELTATRAArrayWrapper))
				{
					BELTATRAArrayWrapper wrapper = (BELTATRAArrayWrapper) arg;
					string nonDotNetArrayName = wrapper.ArrayName;
					arg = wrapper.Array;
					// The wrapper's Java name supplies the element type, and the signature
					// supplies the dimensionality (rectangular or jagged).
					string dotNetArrayName = convertToDotNetTypeName(nonDotNetArrayName, signature);
					Type dotNetArrayType = getType(dotNetArrayName);
					// A short[] wrapper passed for a byte[] parameter keeps the byte[] signature,
					// so each element is narrowed by mapToNonJavaPrimitive. In every other case
					// the wrapper's own type wins when it resolves.
					if (dotNetArrayType != null && !isShortByteConversion (dotNetArrayType, signature))
						signature = dotNetArrayType;
					// When neither the wrapper name nor the signature resolves to a type, elements
					// are converted as object[].
					if (signature == null)
						signature = typeof(object[]);
				}

				object arrayResult = convertArray(arg, signature);
				return arrayResult; 
			}
			else if (argType == typeof(BELTATRAObjID))
			{
				// A Java object the Java side sends by its id (an argument of an overriding
				// method, in a DotNetOverrideCallInfo) stays an id: DotNetOverrideManager makes the
				// proxy once it knows the parameter type.
				return arg;
			}
			else 
			{
				// Any other argument must be a BELTATRADotNetObjID; otherwise the cast throws
				// InvalidCastException.
				return ObjectRegistry.instance.lookup((BELTATRADotNetObjID)arg);
			}
		}

		/// <summary>
		/// Compares through equal levels of array nesting: short[][] against byte[][] is true, and
		/// short[] against byte[][] is false.
		/// </summary>
		private static bool isShortByteConversion(Type signature2, Type signature)
		{
			if (signature2 == null || signature == null)
				return false; 
			if (signature2.IsArray && signature.IsArray)
			{
				return isShortByteConversion(signature2.GetElementType(), signature.GetElementType()); 
			}
			else if (signature2 == typeof(short) && signature == typeof(byte))
			{
				return true; 
			}
			return false; 
		}


		internal static string convertToDotNetTypeName(string javaTypeName)
		{
			return convertToDotNetTypeName(javaTypeName, ""); 
		}

		/// <summary>
		/// Assumes that realSignature has key information about dimensionality (which may be confused in the
		/// javaTypeName)
		/// </summary>
		/// <param name="javaTypeName"></param>
		/// <param name="realSignature"></param>
		/// <returns></returns>
		internal static string convertToDotNetTypeName(string javaTypeName, Type realSignature)
		{
			if (realSignature == null)
				return convertToDotNetTypeName(javaTypeName);

			// Example: "[[Ljava.lang.String;" with a string[,] signature gives
			// "System.String[][]", then the signature's "[,]" replaces the brackets, giving
			// "System.String[,]".
			string sigName = realSignature.FullName;
			
			// extract dimensionality
			int indx = sigName.IndexOf('[');
			// When the signature is not an array, there are no dimensions to substitute, and the
			// converted name is returned unchanged.
			string dims = null;
			if (indx != -1)
			{
				dims = sigName.Substring(indx);
			}
			// convert java to .NET, and then substitute appropriate dimensions.
			string result = convertToDotNetTypeName(javaTypeName);
			if (dims != null)
			{
				indx = result.IndexOf('[');
				if (indx != -1)
					result = result.Substring(0, indx) + dims;
			}
			return result;
		}

		/// <summary>
		/// Converts app-level Java types to .NET type object length.
		/// </summary>
		/// <param name="javaTypeName">Java's name (given by getName()) for the type.</param>
		/// <returns>The .NET assembly-qualified type name for the application-level object.</returns>
		private static string convertToDotNetTypeName(string javaTypeName, string soFar)
		{
			// convert []*
			if (javaTypeName.StartsWith("["))
			{
				// Each leading '[' prepends one "[]". For example, "[[Lfoo.Bar;" becomes
				// "foo.Bar[][]".
				return convertToDotNetTypeName(javaTypeName.Substring(1), "[]" + soFar);
			}

			// convert Lclass;
			else if (javaTypeName.EndsWith(";"))
			{
				// Strips the leading type-code character and the trailing ';'.
				string sub = javaTypeName.Substring(1, javaTypeName.Length-2); 
				// redirect some common .Net classnames to system library
				if (sub == "java.lang.String")
				{
					sub = "System.String";
				}
				else if (sub == "java.lang.Enum")
				{
					sub = "System.Enum"; 
				}
					
				return sub + soFar; 
			}
			else
			{
				// Plain class names pass through except for these two; single-letter primitive
				// codes are not translated here.
				if (javaTypeName == "java.lang.String")
				{
					javaTypeName = "System.String"; 
				}
				else if (javaTypeName == "java.lang.Enum")
				{
					javaTypeName = "System.Enum"; 
				}
				return javaTypeName + soFar;
			}
        }

        /// <summary>
        /// Converts array - multiple dimensions and jagged.
        /// </summary>
        /// <param name="input">Input array to be converted.</param>
        /// <param name="signature">Expected signature.</param>
        /// <returns></returns>
        private static object convertArray(object input, Type signature)
        {
            // The signature may be an array type or, in dimension-mismatch cases, a non-array
            // type.
            Array array = (Array)input;

            Type elementSignature = signature.GetElementType();

            // If value object, array should be left intact (don't iterate elements)
            Type inputType = null;
            Type possibleValueObjectType = null;
            if (array != null)
            {
                inputType = array.GetType();
                if (inputType != null)
                {
                    possibleValueObjectType = inputType.GetElementType();
                }
            }

            // When both sides hold Java-compatible primitives (not char and not unsigned), the
            // input array is returned as-is, without a copy or per-element conversion.
            if (
                elementSignature != null && TypeExtensions.IsPrimitiveNotPtr(elementSignature) && elementSignature != typeof(char) && !ArgConverter.isNonJavaPrimitive(elementSignature) &&
                possibleValueObjectType != null && TypeExtensions.IsPrimitiveNotPtr(possibleValueObjectType) && possibleValueObjectType != typeof(char) && !ArgConverter.isNonJavaPrimitive(possibleValueObjectType)
                )
            {
                return array;
            }
 
            string name = input.GetType().FullName;

            // With a non-array signature, elements convert to the input's own element type.
            if (elementSignature == null)
            {
                elementSignature = input.GetType().GetElementType(); 
            }

            // this is to handle dimension mismatch quirks (specs unavailable)
            Type inputArrayType;
            if (signature.IsArray == false)
				inputArrayType = input.GetType();
            else
				inputArrayType = signature;


            try
            {
                // new and improved -- much more efficient and should not throw exceptions repeatedly
                ArrayDimensions dim = ArrayDimensions.getDimensions(array, inputArrayType);
                // createArray throws BELTATRAGenericException when an array of that element type cannot
                // be created. The catch then retries with a computed common type.
                Array ret = dim.createArray();

                ArrayCoordinates coord = dim.start();
                while (coord.next())
                {
                    object arrayElement = coord.getValue(array);

                    // if we're mapping an array of System.Object, we don't know what to expect
                    // as the elements, but we know all objects will need to be instantiated.
                    // The convertOneArg signature will be set to System.Object.
                    object convertedElement = ArgConverter.convertOneArg(arrayElement, elementSignature);
                    coord.setValue(ret, convertedElement);
                }
                return ret;
            }
            catch (BELTATRAGenericException)
            {
                // could not handle it with a fixed type.  Try danc'in the upper bound.
                Type upperBoundType = null;  // start with lower bound

                // The fallback converts every element twice: once to compute the common
                // upper-bound type, and again to fill the array. For a jagged array, foreach
                // yields only the top-level elements.
                foreach (object currArrayElement in array)
                {
                    object convertedElement = ArgConverter.convertOneArg(currArrayElement, elementSignature);
                    upperBoundType = TypeHelper.computeTypeUpperBound(upperBoundType, convertedElement);
                }

                // Example: if the converted elements are all of one class, the new array uses that
                // class as its element type.
                inputArrayType = TypeHelper.makeArrayType(upperBoundType);

                ArrayDimensions dim = ArrayDimensions.getDimensions(array, inputArrayType);
                Array ret = dim.createArray();

                ArrayCoordinates coord = dim.start();
                while (coord.next())
                {
                    object arrayElement = coord.getValue(array);

                    // if we're mapping an array of System.Object, we don't know what to expect
                    // as the elements, but we know all objects will need to be instantiated.
                    // The convertOneArg signature will be set to System.Object.
                    object convertedElement = ArgConverter.convertOneArg(arrayElement, elementSignature);
                    coord.setValue(ret, convertedElement);
                }
                return ret;

            }
        }

        /// <summary>
        /// Returns true if method is part of the convertable set of methods (e.g., primitives).
        /// </summary>
        /// <param name="theType">The type to check.</param>
        /// <returns>True if conversion should occur.</returns>
        internal static bool isNonJavaPrimitive(Type theType)
        {
            // Only byte, ushort, uint and ulong count; sbyte, short, int and long map directly to
            // Java.
            return nonJavaPrimitives.ContainsKey(theType);
        }

        /// <summary>
        /// </summary>
        /// <param name="javaPrimitive"></param>
        /// <param name="destType">.NET type that corresponds to the javaPrimitive.</param>
        /// <returns>Converted Java primitive as an instance of the .NET 
        /// corresponding type.  Return will be a primitive .Net instance
        /// or a string.</returns>
        private static object mapToNonJavaPrimitive(object javaPrimitive, Type destType)
        {
            // Each case unboxes the exact boxed type Java sends, and any other boxed type throws
            // InvalidCastException. The narrowing casts are unchecked, so a short -1 becomes the
            // byte 255.
            switch ((NonJavaPrimitiveNames)nonJavaPrimitives[destType])
            {
                case NonJavaPrimitiveNames.BYTE :
					short javaShort = (short) javaPrimitive;
					return (byte) javaShort;

                case NonJavaPrimitiveNames.USHORT :
					// A ushort target accepts either a boxed int or an already-boxed ushort.
					if (javaPrimitive is Int32)
					{
						Int32 javaInteger = (Int32)javaPrimitive;
						return ((UInt16)javaInteger);
					}
					else
					{
						UInt16 covarUshort = (UInt16)javaPrimitive; 
						return covarUshort; 
					}
                    

                // For example, the long 4294967295 becomes uint.MaxValue.
                case NonJavaPrimitiveNames.UINT :
					Int64 javaLong = (Int64)javaPrimitive;
					UInt32 javaUInt = (UInt32) javaLong;
					return (UInt32) javaUInt;
                 
                case NonJavaPrimitiveNames.ULONG:
					// A ulong travels as a float, which keeps only 24 significant bits, so large
					// values arrive rounded.
					Single javaFloat = (Single) javaPrimitive;
					ulong javaULong = (ulong) javaFloat; 
					return (ulong) javaULong;
                
                default :
                    throw new ArgumentException(Messages.getMessage("ARGCONVERTER_1"),
                        "destType");
            }
        }

        /// <summary>
        /// Converts input object to appropriate object for sending to Java
        /// (or generally non-system.object)
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        internal static object mapToJavaPrimitive(object input)
        {
            // The input must be one of the four unsigned types. For any other type the table
            // lookup is null, and the enum cast fails before the default case is reached.
            switch ((NonJavaPrimitiveNames)nonJavaPrimitives[input.GetType()])
            {
                case NonJavaPrimitiveNames.BYTE:
                    return mapToShort(input);
                case NonJavaPrimitiveNames.USHORT:
                    return mapToInt(input);
                case NonJavaPrimitiveNames.UINT:
                    return mapToLong(input);
                case NonJavaPrimitiveNames.ULONG:
                    return mapToFloat(input);
                default :
                    throw new ArgumentException(Messages.getMessage("ARGCONVERTER_1"),
                        "destType"); 
            }
        }

        /// <summary>
        /// Loads up an array of assemblies.
        /// </summary>
        /// <param name="assemblyNames">Names of assemblies to be loaded.</param>
        /// <returns></returns>
        internal static string[] loadAssemblies(string[] assemblyNames)
        {
            // Collects the names of top-level entries that failed to load, for the caller to
            // report.
            ArrayList Ret = new ArrayList();

            // disallow double-loading
            if (assembliesLoaded)
            {
                // Loading is one-shot until resetAssemblyList() clears the flag.
                throw new AssemblyLoadException(Messages.getMessage("ARGCONVERTER_2"));
            }

            // Set before loading, so a failure partway through still blocks a second call.
            assembliesLoaded = true;

            // At this stage the array should consist of assembly names that
            // may be long forms or short forms. short forms assumed in same
            // directory as bootstrapper executable.

            for (int i = 0; i < assemblyNames.Length; i++)
            {
                // if the name is actually a directory, catalog all the assemblies within and load
                // each one (can't limit to version since assemblies without explicit assembly-references have version 0.0.0.0).
                // Note:  it will add directories with file extensions .exe and .dll individually rather than simply doing
                // a DIR /S *.* > list.txt
                if (Directory.Exists(assemblyNames[i]))
                {
                    // Directory entries are best-effort: bad-image, not-found and load failures
                    // are logged and skipped, and they are not added to the returned list.
                    ArrayList assembliesInDir = getAssembliesInDirectory(assemblyNames[i]);

                    // assemblies successfully loaded -- each iteration of this loop is an Assembly.Load() type load, and
                    // could be for assemblies that are alone
                    foreach (string goodAssemblyName in assembliesInDir)
                    {
                        try
                        {
                            loadOneAssembly(goodAssemblyName);
                        }
                        catch (System.BadImageFormatException e)
                        {
                            try
                            {
                                // Writing to the event log can itself fail, for example without
                                // permission to create the source. That failure is swallowed so it
                                // never replaces the load result.
                                System.Diagnostics.EventLog.WriteEntry("Application", "RenraDorPro: exception loading assembly: " + e.ToString(),
                                    System.Diagnostics.EventLogEntryType.Error);
                            }
                            catch (Exception)
                            {
                            }
                            // COM components cause this
                        }
                        catch (System.IO.FileNotFoundException e)
                        {
                            try
                            {
                                System.Diagnostics.EventLog.WriteEntry("Application", "RenraDorPro: exception loading assembly: " + e.ToString(),
                                    System.Diagnostics.EventLogEntryType.Error);
                            }
                            catch (Exception)
                            {
                            }
                        }
                        catch (FileLoadException e)
                        {
                            try
                            {
                                System.Diagnostics.EventLog.WriteEntry("Application", "RenraDorPro: exception loading assembly: " + e.ToString(),
                                    System.Diagnostics.EventLogEntryType.Error);
                            }
                            catch (Exception)
                            {
                            }
                            // sometimes this happens when an assembly was already loaded (e.g., we asked to load assembly.dll when
                            // the actual assembly file is the attribute that's asked for in the Version attribute within the assembly file
                        }
                        catch (Exception e)
                        {
                            try
                            {
                                System.Diagnostics.EventLog.WriteEntry("Application", "RenraDorPro: exception loading assembly: " + e.ToString(),
                                    System.Diagnostics.EventLogEntryType.Error);
                            }
                            catch (Exception)
                            {
                            }
                            // Unexpected errors stop the whole load after logging; assemblies
                            // loaded earlier in the loop stay loaded.
                            throw;
                        }
                    }

                }
                else
                {
                    try
                    {
                        // For a single file or display name, the three expected failures add the
                        // name to the returned list instead of throwing.
                        loadOneAssembly(assemblyNames[i]);
                    }
                    catch (System.BadImageFormatException e)
                    {
                        Ret.Add(assemblyNames[i]);
                        try
                        {
                            System.Diagnostics.EventLog.WriteEntry("Application", "RenraDorPro: exception loading assembly: " + e.ToString(),
                                System.Diagnostics.EventLogEntryType.Error);
                        }
                        catch (Exception)
                        {
                        }
                        // COM components cause this
                    }
                    catch (System.IO.FileNotFoundException e)
                    {
                        Ret.Add(assemblyNames[i]);
                        try
                        {
                            System.Diagnostics.EventLog.WriteEntry("Application", "RenraDorPro: exception loading assembly: " + e.ToString(),
                                System.Diagnostics.EventLogEntryType.Error);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    catch (FileLoadException e)
                    {
                        Ret.Add(assemblyNames[i]);
                        try
                        {
                            System.Diagnostics.EventLog.WriteEntry("Application", "RenraDorPro: exception loading assembly: " + e.ToString(),
                                System.Diagnostics.EventLogEntryType.Error);
                        }
                        catch (Exception)
                        {
                        }
                        // sometimes this happens when an assembly was already loaded (e.g., we asked to load assembly.dll when
                        // the actual assembly file is the attribute that's asked for in the Version attribute within the assembly file
                    }
                    catch (Exception e)
                    {
                        try
                        {
                            System.Diagnostics.EventLog.WriteEntry("Application", "RenraDorPro: exception loading assembly: " + e.ToString(),
                                System.Diagnostics.EventLogEntryType.Error);
                        }
                        catch (Exception)
                        {
                        }
                        throw;
                    }
                }
            }

            // An empty array means every named entry loaded; directory contents never appear here.
            return (string[])Ret.ToArray(typeof(string));
        }

        private static void loadOneAssembly(string assemblyName)
        {
			Assembly ass;	
			// A name without a comma is treated as a file path and goes through LoadFrom. A name
			// with a comma is a display name and goes through Load, which can resolve from the
			// GAC.
			if (assemblyName.IndexOf(",") == -1)
				// this form just loads the file in the same path as the bootstrapper
				ass = Assembly.LoadFrom(assemblyName); 
			else 
				// this form supports GAC loads and arbitrary file paths
				ass = Assembly.Load(assemblyName); 

            // associate the assembly with its full name string.
            assemblies.Add(ass);
            // Keyed by the exact string given, so getAssembly needs the same spelling. A repeated
            // name overwrites the earlier entry.
            assemblyLookupTable[assemblyName] = ass; 
        }

        private static ArrayList getAssembliesInDirectory(string directoryPath)
        {
            DirectoryInfo dir = new DirectoryInfo(directoryPath);
            ArrayList arrayList = new ArrayList();
            // GetFiles searches only the top level of the directory, not subdirectories.
            FileInfo[] exes = dir.GetFiles("*.exe");
            FileInfo[] dlls = dir.GetFiles("*.dll");

            // add executables first in case index prevents us from getting to dlls
            foreach (FileInfo theExe in exes)
            {
                arrayList.Add(theExe.FullName);
            }

            foreach (FileInfo theDll in dlls)
            {
                arrayList.Add(theDll.FullName);
            }

            return arrayList;
        }

        /// <summary>
        /// Retrieves the assembly by the assembly name.
        /// If no match, returns null.
        /// </summary>
        /// <param name="assemblyName"></param>
        /// <returns></returns>
        internal static Assembly getAssembly(string assemblyName) 
        {
            // Returns null when the name was never loaded under that exact string.
            return (Assembly) assemblyLookupTable[assemblyName]; 
        }

        internal static void resetAssemblyList()
        {
            // Clears only the flag and the assembly list; assemblyLookupTable and typeTable keep
            // their entries.
            assembliesLoaded = false; 
            assemblies.Clear();
        }

        /// <summary>
        /// Returns the type matching the given class name.  Supports name resolution
        /// for inner classes (Java market names inner classes with dollar signs).
        /// </summary>
        /// <param name="className"></param>
        /// <returns></returns>
        public static Type getType(string className)
        {
            return getType(className, true);
        }

        /// <summary>
        /// Returns the type matching the given class name.  Supports name resolution
        /// for inner classes (Java marks names inner classes with dollar signs).
        /// </summary>
        /// <param name="className"></param>
        /// <param name="gettingJavaType">True if the name of the type is a Java type (used to convert nested class names)</param>
        /// <returns></returns>
        public static Type getType(string className, bool gettingJavaType)
        {
			// The name is normalized first, so the cache is keyed by the .NET form of the name.
			className = com.renrador.solmeno.NestedClassConverter.dotNetFullName(className, gettingJavaType); 

            // try to match to the fully qualified name -by iterating all loaded
            // assemblies
            object o = typeTable[className];
            if (o != null)
            {
                return (Type)o;
            }

            // Without an assembly-qualified name, Type.GetType searches only the calling assembly
            // and mscorlib, so a miss falls through to a scan of every loaded assembly.
            Type result = Type.GetType(className); 
            if (result == null)
            {
                foreach (Assembly anAssembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    result = anAssembly.GetType(className);
                    if (result != null)
                    {
                        typeTable[className] = result;
                        return result;
                    }
                }

                // type not found -- either because it's unknown, 
                // or because className refers to an alias
                return null;
            }
            else
            {
                typeTable[className] = result;
                return result; 
            }
        }

        /// <summary>
        /// Entries that do not resolve come back as null in the matching position.
        /// </summary>
        internal static Type[] getTypes(string[] signature)
        {
            return getTypes(signature, true);
        }

        internal static Type[] getTypes(string[] signature, bool getJavaType)
        {
            Type[] ret = new Type[signature.Length];
            for (int i = 0; i < signature.Length; i++)
            {
                ret[i] = getType(signature[i], getJavaType);
            }

            return ret;
        }

        /// <summary>
        /// Gets the type of the innermost element of the array denoted by this type, if any.
        /// </summary>
        /// <param name="aggregate">Array type.</param>
        /// <returns></returns>
        internal static Type getBaseElementType(Type aggregate)
        {
            Type currSig = aggregate;
            // Example: int[][] gives int. A rectangular int[,] also gives int after one step.
            while (currSig.IsArray)
            {
                currSig = currSig.GetElementType();
            }

            return currSig;
        }

        /// <summary>
        /// Counts nesting levels, not ranks: int[][] gives 2, while int[,] gives 1.
        /// </summary>
        internal static int getArrayRank(Type arrayType)
        {
            int i = 0;
            Type currType = arrayType;
            while (currType.IsArray)
            {
                i++;
                currType = currType.GetElementType();
            }
            return i;
        }

        /// <summary>
        /// Builds a jagged name such as "System.Int32[][]" and resolves it with Java name
        /// conversion on.
        /// </summary>
        internal static Type newArrayType(Type baseElementType, int rank)
        {
            string name = baseElementType.FullName;
            for (int i = 0; i < rank; i++)
            {
                name = name + "[]";
            }

            return getType(name); 
        }

        /// <summary>
        /// Accepts a boxed int or ushort; any other boxed type throws InvalidCastException.
        /// </summary>
        internal static int mapToInt(object result)
        {
            if (result is int)
            {
                return (int)result; 
            }
            else
                return ((ushort) result);
        }

        internal static short mapToShort(object result)
        {
            if (result is short)
            {
                return (short)result; 
            }
            else
                return ((byte)result);
        }

        internal static long mapToLong(object result)
        {
            if (result is long)
            {
                return (long)result; 
            }
            else
                return (uint) result; 
        }

        /// <summary>
        /// A ulong above 2^24 loses low bits when converted to float.
        /// </summary>
        internal static float mapToFloat(object result)
        {
            if (result is float)
            {
                return (float) result; 
            }
            else
				return (float)(ulong) result; 
        }

		/// <summary>
		/// Checks to see if the passed class name is a reference or pointer.
		/// If so, returns true.
		/// </summary>
		/// <param name="className">Type name as string.</param>
		/// <returns>True if reference or pointer.</returns>
		internal static bool isReferenceOrPointer(string className)
		{
			// Matches '&' (by-ref) or '*' (pointer) anywhere in the name.
			if (className.IndexOfAny(refOrPtr) != -1)
			{
				return true; 
			}
			return false; 
		}

		/// <summary>
		/// Checks to see if the passed class name is a reference or pointer.
		/// If so, returns true.
		/// </summary>
		/// <param name="className">Type name as string.</param>
		/// <returns>True if reference or pointer.</returns>
		internal static bool isPointer(string className)
		{
			if (className.IndexOf(pointer) != -1)
			{
				return true; 
			}
			return false; 
		}

		/// <summary>
		/// Checks to see if the passed class name is a nullable type.
		/// If so, returns true.
		/// </summary>
		/// <param name="className">Type name as string.</param>
		/// <returns>True if nullable type.</returns>
		internal static bool isNullable(string className)
		{
			// Matches the open generic name and any closed form such as
			// "System.Nullable`1[System.Int32]".
			if (className.Equals("System.Nullable`1"))
			{
				return true;
			}
			else if (className.StartsWith("System.Nullable`1["))
			{
				return true; 
			}
			return false; 
		}

		internal static readonly char[] refOrPtr = {'&', '*'};
		internal static readonly char pointer = '*';
		private static ArrayList assemblies = new ArrayList();
		private static Hashtable assemblyLookupTable = new Hashtable(); // utilized when remote assembly specified in call.
		private static bool assembliesLoaded = false;
		/// <summary>
		/// Only typeTable is wrapped for synchronized access; the assembly tables and the loaded
		/// flag are not.
		/// </summary>
		private static Hashtable typeTable = Hashtable.Synchronized(new Hashtable());
    }
}
