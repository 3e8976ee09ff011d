/*
 * Describes a Java class on the .NET side. The public constructor creates a Java-side ClassInfo
 * for a class name, pulls its description back as one jagged string array, and parses it into
 * flags, names and member-info objects. A static part holds two tables keyed by Java class name:
 * one gives the .NET type that a Java class maps to, and one gives a mapping-scheme constant. The
 * Type-based lookups walk base types and cache their hits under the derived type's name. merge
 * folds a second description into this one, and intern copies the parsed state into a serializable
 * InternedClassInfo.
 */
namespace com.renrador.solmeno
{
	using System;
	using System.Collections;
	using com.renrador.obrabex;

	public class ClassInfo : ObjectWrapper, IClassInfo
	{

		protected override string beltatraType { get { return "com.renrador.solmeno.ClassInfo"; } }

		// constants for mapping schemes

		public const short MAPPED_ARRAYLIST = 1;
		public const short MAPPED_HASHTABLE = 2;
		public const short MAPPED_DATE = 3;
		public const short MAPPED_DECIMAL = 4;

		// internal representation of data

		private string m_className;
		private string m_superclassName;
		private string[] m_interfaces;
		private bool m_isInterface;
		private bool m_isAbstract;
		private bool m_isFinal;
		private bool m_isEnum;
		private string[] m_enumNames;
		private bool m_isThrowable;
		private bool m_isNested;
		private bool m_hasNestedEnums;
		private string m_enclosingClassName;
		private string[] m_modifiers;
		private string[] m_nestedClasses;
		private BELTATRAFieldInfo[] m_fields;
		private BELTATRAMethodInfo[] m_methods;
		private BELTATRAConstructorInfo[] m_constructors;

		public string className { get { return m_className; } }
		public string superclassName { get { return m_superclassName; } }
		public string[] interfaces { get { return m_interfaces; } }
		public bool isInterface { get { return m_isInterface; } }
		public bool isAbstract { get { return m_isAbstract; } }
		public bool isFinal { get { return m_isFinal; } }
		public bool isEnum { get { return m_isEnum; } }
		// jdk 1.5
		public string[] enumNames { get { return m_enumNames; } }
		/// <summary>
		/// Java classes are reported as neither structs nor generic. isDelegate, superclassChain,
		/// interfaceFlags, properties and events throw NotImplementedException instead of returning
		/// a value.
		/// </summary>
		public bool isStruct { get { return false; } }
		public bool isThrowable { get { return m_isThrowable; } }
		public bool isNested { get { return m_isNested; } }
		public bool hasNestedEnums { get { return m_hasNestedEnums; } }
		public string enclosingClassName { get { return m_enclosingClassName; } }
		public string[] modifiers { get { return m_modifiers; } }
		public string[] nestedClasses { get { return m_nestedClasses; } }
		public bool isDelegate { get { throw new System.NotImplementedException(Messages.getMessage("CLASSINFO_1")); } }
		public bool isGeneric { get { return false; } }
		public string[] superclassChain { get { throw new System.NotImplementedException(Messages.getMessage("CLASSINFO_2")); } }
		public bool[] interfaceFlags { get { throw new System.NotImplementedException(Messages.getMessage("CLASSINFO_3")); } }
		public BELTATRAFieldInfo[] fields { get { return m_fields; } }
		public BELTATRAMethodInfo[] methods { get { return m_methods; } }
		public BELTATRAConstructorInfo[] constructors { get { return m_constructors; } }
		public BELTATRAPropertyInfo[] properties { get { throw new System.NotImplementedException(Messages.getMessage("CLASSINFO_4")); } }
		public BELTATRAEventInfo[] events { get { throw new System.NotImplementedException(Messages.getMessage("CLASSINFO_5")); } }

		/// <summary>
		/// Asks the Java-side object named by objID for its description and converts the reply to
		/// string[][]. objID must already be set, so this runs only after construct. A
		/// BELTATRAException is handed to ExceptionFactory, and null is returned if that call
		/// returns.
		/// </summary>
		private string[][] classInfoDump()
		{
			try
			{
				object ret = beltatraDispatcher.objectVirtualCall(objID, "classInfoDump", new string[] { }, convertParamsToJava(new object[] {}));
				return (string[][])convertObjFromJava(this, Type.GetType("System.String[][]"), ret);

			}
			catch (BELTATRAException je)
			{
				ExceptionFactory.throwException(je, objMap);
				return null;
			}
		}
		
		// Constructor

		public ClassInfo(string name) : base()
		{
			// Only true when this exact class is constructed. A subclass overriding beltatraType skips
			// creating the Java object and parsing the dump.
			if( beltatraType == "com.renrador.solmeno.ClassInfo")
			{
				try
				{
					
					BELTATRAObjID ret = beltatraDispatcher.construct("com.renrador.solmeno.ClassInfo", new string[] { "Ljava.lang.String;" }, new object[] { name});
					objID = ret.javaObjID;
					objMap[objID] = new WeakReference(this);
				}
				catch (BELTATRAException je)
				{
					ExceptionFactory.throwException(je, objMap);
				}
				// Placed after the try block so that objID already names the new Java object,
				// which classInfoDump calls through.
				string[][] classInfoArray = classInfoDump();
				parseInfo(classInfoArray);
			}

		}

		/// <summary>
		/// Row 0 is a header: class name, superclass, the field, method and constructor counts, the
		/// throwable flag, the nested flag, the enclosing class (read only when nested), the enum
		/// flag and the nested-enum flag. Row 0 therefore needs at least ten entries. Rows 1 to 3
		/// hold interfaces, modifiers and nested classes. After them each field takes two rows,
		/// each method four and each constructor four, and one final row holds the enum names.
		/// Counts and flags go through Int32.Parse and Boolean.Parse, which throw on text they
		/// cannot read.
		/// </summary>
		private void parseInfo(string[][] infoArray)
		{
			m_className = infoArray[0][0];
			m_superclassName = infoArray[0][1];
			int numFields = Int32.Parse(infoArray[0][2]);
			int numMethods = Int32.Parse(infoArray[0][3]);
			int numConstructors = Int32.Parse(infoArray[0][4]);
			m_isThrowable = Boolean.Parse(infoArray[0][5]);
			m_isNested = Boolean.Parse(infoArray[0][6]);
			if (m_isNested)
			{
				m_enclosingClassName = infoArray[0][7];
			}
			m_isEnum = Boolean.Parse(infoArray[0][8]);
			m_hasNestedEnums = Boolean.Parse(infoArray[0][9]);
			m_interfaces = infoArray[1];
			m_modifiers = infoArray[2];
			// Only these three modifier words set flags. Any other word stays only in m_modifiers.
			for (int i = 0; i < m_modifiers.Length; i++)
			{
				if (m_modifiers[i] == "abstract")
				{
					m_isAbstract = true;
				}
				else if (m_modifiers[i] == "interface")
				{
					m_isInterface = true;
				}
				else if (m_modifiers[i] == "final")
				{
					m_isFinal = true;
				}
			}
			m_nestedClasses = infoArray[3];

			// Example with 2 fields, 1 method and 1 constructor: fields use rows 4 to 7. Methods
			// start at 2*2+4 = 8 and use rows 8 to 11. Constructors start at 2*2+4*1+4 = 12 and
			// use rows 12 to 15. The enum names come from row 2*2+4+4+4 = 16.
			int offset = 4;
			m_fields = new BELTATRAFieldInfo[numFields];
			for (int i = 0; i < numFields; i++)
			{
				m_fields[i] = new BELTATRAFieldInfo(infoArray[2 * i + offset], infoArray[2 * i + offset + 1]);
			}
			offset = 2 * numFields + 4;
			m_methods = new BELTATRAMethodInfo[numMethods];
			for (int i = 0; i < numMethods; i++)
			{
				m_methods[i] = new BELTATRAMethodInfo(infoArray[4 * i + offset], infoArray[4 * i + offset + 1], infoArray[4 * i + offset + 2], infoArray[4 * i + offset + 3]);
			}
			offset = 2 * numFields + 4 * numMethods + 4;
			m_constructors = new BELTATRAConstructorInfo[numConstructors];
			for (int i = 0; i < numConstructors; i++)
			{
				m_constructors[i] = new BELTATRAConstructorInfo(infoArray[4 * i + offset], infoArray[4 * i + offset + 1], infoArray[4 * i + offset + 2], infoArray[4 * i + offset + 3]);
			}
			// The enum-name row is read even for classes that are not enums, so the dump must end
			// with that row.
			offset = 2 * numFields + 4 * numMethods + 4 * numConstructors + 4;
			m_enumNames = infoArray[offset];

		}

		/// <summary>
		/// Writes a readable summary to StandardIO.Out, then lets each field, method and
		/// constructor info print itself. It relies on the arrays filled by parseInfo, as the
		/// public constructor does; the object-ID constructor leaves them unset.
		/// </summary>
		public void printClassInfo()
		{
			StandardIO.Out.WriteLine("---------------------------------------------");
			StandardIO.Out.WriteLine("class = " + m_className + ", superclass = " + m_superclassName);
			StandardIO.Out.Write("interfaces: ");
			for (int i = 0; i < m_interfaces.Length; i++)
			{
				StandardIO.Out.Write(m_interfaces[i] + " ");
			}
			StandardIO.Out.WriteLine();
			StandardIO.Out.Write("modifiers: ");
			for (int i = 0; i < m_modifiers.Length; i++)
			{
				StandardIO.Out.Write(m_modifiers[i] + " ");
			}
			StandardIO.Out.WriteLine();
			for (int i = 0; i < m_fields.Length; i++)
			{
				m_fields[i].printFieldInfo();
			}
			for (int i = 0; i < m_methods.Length; i++)
			{
				m_methods[i].printMethodInfo();
			}
			for (int i = 0; i < m_constructors.Length; i++)
			{
				m_constructors[i].printConstructorInfo();
			}

		}

		/// <summary>
		/// Takes the other description's superclass outright. Interfaces, fields and methods become
		/// a union with this instance's entries first. Constructors, modifiers and flags stay as
		/// they were.
		/// </summary>
		public void merge(IClassInfo ci)
		{
			m_superclassName = ci.superclassName;
			m_interfaces = (string[])combineArrays(m_interfaces, ci.interfaces, typeof(string));
			m_fields = (BELTATRAFieldInfo[])combineArrays(m_fields, ci.fields, typeof(BELTATRAFieldInfo));
			m_methods = (BELTATRAMethodInfo[])combineArrays(m_methods, ci.methods, typeof(BELTATRAMethodInfo));
		}


		// deserialize from objectmapper
		internal ClassInfo(BELTATRAObjID theObj) : base()
		{

			// Adopts an existing Java object without calling classInfoDump, so the parsed fields
			// stay unset here.
			objID = theObj.javaObjID;
			objMap[objID] = new WeakReference(this);
		}

		~ClassInfo()
		{
			// noop
		}

		/// <summary>
		/// Passes the current array references, not copies, into the snapshot. Properties and
		/// events go as null, and enumNames and hasNestedEnums are not carried over.
		/// </summary>
		public InternedClassInfo intern()
		{
			return new InternedClassInfo(m_className, m_superclassName, m_interfaces, m_isInterface, m_isAbstract, m_isFinal, m_isThrowable, m_isNested, m_enclosingClassName, isEnum, isStruct, isGeneric, m_modifiers, m_nestedClasses, m_fields, m_methods, m_constructors, null, null);
		}

		/// <summary>
		/// Returns one input unchanged when the other is empty. Otherwise it keeps all of array1
		/// and appends each element of array2 that ArrayList.Contains, using Equals, does not
		/// already find. Example: [a, b] and [b, c] give [a, b, c], while duplicates already inside
		/// array1 remain. Both arguments must be non-null, since Length is read on each.
		/// </summary>
		private static Array combineArrays(Array array1, Array array2, Type baseType)
		{
			if (array2.Length == 0)
			{
				return array1;
			}
			else if (array1.Length == 0)
			{
				return array2;
			}
			else
			{
				ArrayList result = new ArrayList(array1);
				for (int i = 0; i < array2.Length; i++)
				{
					object obj = array2.GetValue(i);
					if (!result.Contains(obj))
					{
						result.Add(obj);
					}
				}
				return result.ToArray(baseType);
			}
		}


		/// <summary>
		/// Registers nine Java collection, date and number classes, with the .NET type each becomes
		/// and its scheme constant, under the same keys in both tables. Any other name reads as
		/// null from the Hashtable indexer. The constants are short, so they box as short and the
		/// (short) unboxing casts below match.
		/// </summary>
		static ClassInfo()
		{
			classMappings = new Hashtable();
			classSchemes = new Hashtable();
			classMappings["java.util.ArrayList"] = typeof(System.Collections.ArrayList);
			classMappings["java.util.Vector"] = typeof(System.Collections.ArrayList);
			classMappings["java.util.LinkedList"] = typeof(System.Collections.ArrayList);
			classMappings["java.util.Hashtable"] = typeof(System.Collections.Hashtable);
			classMappings["java.util.HashMap"] = typeof(System.Collections.Hashtable);
			classMappings["java.util.HashSet"] = typeof(System.Collections.ArrayList);
			classMappings["java.util.Date"] = typeof(System.DateTime);
			classMappings["java.math.BigInteger"] = typeof(System.Decimal);
			classMappings["java.math.BigDecimal"] = typeof(System.Decimal);
			classSchemes["java.util.ArrayList"] = MAPPED_ARRAYLIST;
			classSchemes["java.util.Vector"] = MAPPED_ARRAYLIST;
			classSchemes["java.util.LinkedList"] = MAPPED_ARRAYLIST;
			classSchemes["java.util.Hashtable"] = MAPPED_HASHTABLE;
			classSchemes["java.util.HashMap"] = MAPPED_HASHTABLE;
			classSchemes["java.util.HashSet"] = MAPPED_ARRAYLIST;
			classSchemes["java.util.Date"] = MAPPED_DATE;
			classSchemes["java.math.BigInteger"] = MAPPED_DECIMAL;
			classSchemes["java.math.BigDecimal"] = MAPPED_DECIMAL;
		}

		private static Hashtable classMappings;
		private static Hashtable classSchemes;

		public static bool isMappable(string javaClassName)
		{
			return (classMappings[javaClassName] != null);
		}
		
		/// <summary>
		/// Checks the type's full name, then each base type's full name in turn. On the first
		/// base-type hit it also stores that mapping under the derived type's name, so later
		/// lookups by name, including getMappedClass, find it directly. Returns false when no type
		/// in the chain is registered.
		/// </summary>
		public static bool isMappable(Type javaClass)
		{
			string s1 = javaClass.FullName;
			Type mapType = (Type) classMappings[s1];
			if (mapType != null)
			{
				return true;
			}
			Type baseType = javaClass.BaseType;
			while (baseType != null)
			{
				s1 = baseType.FullName;
				mapType = (Type) classMappings[s1];
				if(mapType != null)
				{
					classMappings[javaClass.FullName] = mapType;
					return true;
				}
				baseType = baseType.BaseType;
			}
			return false;
		}

		/// <summary>
		/// An empty list gives true here and in areAllUnmappable. The foreach casts each element to
		/// string, so the list must hold only strings.
		/// </summary>
		public static bool areAllMappable(ArrayList classNames)
		{
			foreach (string className in classNames)
			{
				if (!isMappable(className))
				{
					return false;
				}
			}
			return true;
		}

		public static bool areAllUnmappable(ArrayList classNames)
		{
			foreach (string className in classNames)
			{
				if (isMappable(className))
				{
					return false;
				}
			}
			return true;
		}

		public static Type getMappedClass(string javaClassName)
		{
			return (Type) classMappings[javaClassName];
		}

		/// <summary>
		/// Unboxes the table value directly, so the name must be registered. For an unknown name
		/// the lookup yields null and the cast throws, so check isMappable first.
		/// </summary>
		public static short getMappingScheme(string javaClassName)
		{
			return (short) classSchemes[javaClassName];
		}

		/// <summary>
		/// Uses the same base-type walk and caching as isMappable(Type), but on the scheme table.
		/// Returns -1 when no type in the chain is registered.
		/// </summary>
		public static short getMappingScheme(Type javaClass)
		{
			string s1 = javaClass.FullName;
			object o = classSchemes[s1];
			if (o != null)
			{
				return (short) o;
			}
			Type baseType = javaClass.BaseType;
			while (baseType != null)
			{
				s1 = baseType.FullName;
				o = classSchemes[s1];
				if (o != null)
				{
					classSchemes[javaClass.FullName] = o;
					return (short) o;
				}
				baseType = baseType.BaseType;
			}
			return -1;
		}


	}


}
