namespace com.renrador.solmeno
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Reflection;
	using com.renrador.obrabex;

	/// <summary>
	/// Description of a .NET type, the counterpart of ClassInfo for classes that live on the .NET
	/// side. It is created by ClassInfoFactory in the AppDomain that holds the user's assemblies
	/// and is used from the tool's domain through a remoting proxy, so every member is computed
	/// once in the constructor and the getters hand back serializable arrays.
	/// Class names have the form DotNetClassTree lists them in: Type.FullName ("Outer+Inner"),
	/// or for generic types the name without type arguments ("System.Collections.Generic.List`1").
	/// </summary>
	public class DotNetClassInfo : MarshalByRefObject, IClassInfo
	{
		// constants for mapping schemes; the values are those the binary formatter sends
		// (MAPPING_VECTOR, MAPPING_HASHTABLE, MAPPING_DATETIME, MAPPING_DECIMAL)

		public const short ARRAYLIST_SCHEME = 1;
		public const short HASHTABLE_SCHEME = 2;
		public const short DATETIME_SCHEME = 3;
		public const short DECIMAL_SCHEME = 4;

		/// <summary>
		/// Members that are described: declared in the class itself, static or not, of any
		/// visibility. Only those the member descriptions mark public or protected are kept.
		/// </summary>
		private const BindingFlags DECLARED_MEMBERS = BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

		// internal representation of data

		private Type m_type;
		private string m_className;
		private string m_superclassName;
		private string[] m_superclassChain;
		private string[] m_interfaces;
		private bool m_isInterface;
		private bool m_isAbstract;
		private bool m_isFinal;
		private bool m_isThrowable;
		private bool m_isEnum;
		private bool m_isStruct;
		private bool m_isNested;
		private bool m_hasNestedEnums;
		private bool m_isDelegate;
		private bool m_isGeneric;
		private string[] m_enumNames;
		private string m_enclosingClassName;
		private string[] m_modifiers;
		private string[] m_nestedClasses;
		private bool[] m_interfaceFlags;
		private BELTATRAFieldInfo[] m_fields;
		private BELTATRAMethodInfo[] m_methods;
		private BELTATRAConstructorInfo[] m_constructors;
		private BELTATRAPropertyInfo[] m_properties;
		private BELTATRAEventInfo[] m_events;

		public string className { get { return m_className; } }
		/// <summary>
		/// Null for System.Object and for interfaces.
		/// </summary>
		public string superclassName { get { return m_superclassName; } }
		/// <summary>
		/// The ancestors, nearest first: superclassName, its superclass, and so on up to
		/// System.Object. Empty when superclassName is null.
		/// </summary>
		public string[] superclassChain { get { return m_superclassChain; } }
		/// <summary>
		/// The visible interfaces the class implements that its superclass does not already
		/// implement. For an interface, all the interfaces it extends.
		/// </summary>
		public string[] interfaces { get { return m_interfaces; } }
		public bool isInterface { get { return m_isInterface; } }
		/// <summary>
		/// False for static classes (abstract and sealed in .NET), which count as final only.
		/// </summary>
		public bool isAbstract { get { return m_isAbstract; } }
		public bool isFinal { get { return m_isFinal; } }
		public bool isThrowable { get { return m_isThrowable; } }
		public bool isEnum { get { return m_isEnum; } }
		/// <summary>
		/// A value type that is not an enum.
		/// </summary>
		public bool isStruct { get { return m_isStruct; } }
		public bool isNested { get { return m_isNested; } }
		public bool hasNestedEnums { get { return m_hasNestedEnums; } }
		public bool isDelegate { get { return m_isDelegate; } }
		public bool isGeneric { get { return m_isGeneric; } }
		/// <summary>
		/// The names of an enum's members; empty for other types.
		/// </summary>
		public string[] enumNames { get { return m_enumNames; } }
		/// <summary>
		/// Set only for nested types; null otherwise.
		/// </summary>
		public string enclosingClassName { get { return m_enclosingClassName; } }
		public string[] modifiers { get { return m_modifiers; } }
		/// <summary>
		/// The public nested types.
		/// </summary>
		public string[] nestedClasses { get { return m_nestedClasses; } }
		/// <summary>
		/// Parallel to nestedClasses: true where that nested type is an interface.
		/// </summary>
		public bool[] interfaceFlags { get { return m_interfaceFlags; } }
		public BELTATRAFieldInfo[] fields { get { return m_fields; } }
		public BELTATRAMethodInfo[] methods { get { return m_methods; } }
		public BELTATRAConstructorInfo[] constructors { get { return m_constructors; } }
		public BELTATRAPropertyInfo[] properties { get { return m_properties; } }
		public BELTATRAEventInfo[] events { get { return m_events; } }

		// Constructors

		/// <summary>
		/// Describes the type of the given name, looked up in the assemblies loaded in the current
		/// AppDomain.
		/// </summary>
		public DotNetClassInfo(string name)
		{
			m_type = findTypeOrThrow(name);
			init(new Type[0], m_type.BaseType);
		}

		/// <summary>
		/// Describes the type of the given name with the ancestors from its superclass up to and
		/// including superclassName folded into it, the way ClassInfo.merge folds in a class: their
		/// interfaces, fields, methods, properties and events are added to the class's own, and the
		/// superclass becomes the superclass of superclassName. ClassInfoFactory passes the last
		/// ancestor that is not among the classes being generated, so the resulting superclass is
		/// one that is. Constructors stay the class's own.
		/// </summary>
		public DotNetClassInfo(string name, string superclassName)
		{
			m_type = findTypeOrThrow(name);
			if (superclassName == null || superclassName.Length == 0)
			{
				init(new Type[0], m_type.BaseType);
				return;
			}
			ArrayList merged = new ArrayList();
			Type ancestor = m_type.BaseType;
			while (ancestor != null)
			{
				merged.Add(ancestor);
				if (typeName(ancestor) == superclassName || ancestor.FullName == superclassName)
				{
					break;
				}
				ancestor = ancestor.BaseType;
			}
			if (ancestor == null)
			{
				throw new ArgumentException(Messages.getMessage(Messages.DOTNETCLASSINFO_2) + " " + superclassName + " / " + name, "superclassName");
			}
			init((Type[])merged.ToArray(typeof(Type)), ancestor.BaseType);
		}

		/// <summary>
		/// Fills every member from m_type. mergedAncestors are the ancestors whose members are
		/// folded in (nearest first); newSuperclass is the superclass the description reports.
		/// </summary>
		private void init(Type[] mergedAncestors, Type newSuperclass)
		{
			Type t = m_type;
			m_className = typeName(t);
			m_isInterface = t.IsInterface;
			m_isFinal = t.IsSealed;
			m_isAbstract = t.IsAbstract && !t.IsSealed;
			m_isEnum = t.IsEnum;
			m_isStruct = t.IsValueType && !t.IsEnum;
			m_isDelegate = t.IsSubclassOf(typeof(MulticastDelegate));
			m_isThrowable = typeof(Exception).IsAssignableFrom(t);
			m_isGeneric = t.IsGenericType || TypeHelper.isGenericTypeDefinition(t);
			m_isNested = t.IsNested;
			m_enclosingClassName = (t.IsNested && t.DeclaringType != null) ? typeName(t.DeclaringType) : null;
			m_modifiers = computeModifiers(t, m_isAbstract, m_isFinal);
			m_enumNames = t.IsEnum ? Enum.GetNames(t) : new string[0];

			// superclass and its chain
			m_superclassName = (newSuperclass == null) ? null : typeName(newSuperclass);
			ArrayList chain = new ArrayList();
			for (Type s = newSuperclass; s != null; s = s.BaseType)
			{
				chain.Add(typeName(s));
			}
			m_superclassChain = (string[])chain.ToArray(typeof(string));

			m_interfaces = computeInterfaces(t, newSuperclass);

			// nested types
			Type[] nested = t.GetNestedTypes();
			m_nestedClasses = new string[nested.Length];
			m_interfaceFlags = new bool[nested.Length];
			m_hasNestedEnums = false;
			for (int i = 0; i < nested.Length; i++)
			{
				m_nestedClasses[i] = typeName(nested[i]);
				m_interfaceFlags[i] = nested[i].IsInterface;
				if (nested[i].IsEnum)
				{
					m_hasNestedEnums = true;
				}
			}

			// members: the class's own first, then those of each folded-in ancestor that the class
			// does not already have
			ArrayList fieldList = new ArrayList();
			ArrayList methodList = new ArrayList();
			ArrayList propertyList = new ArrayList();
			ArrayList eventList = new ArrayList();
			Hashtable fieldKeys = new Hashtable();
			Hashtable methodKeys = new Hashtable();
			Hashtable propertyKeys = new Hashtable();
			Hashtable eventKeys = new Hashtable();
			addMembers(t, fieldList, methodList, propertyList, eventList, fieldKeys, methodKeys, propertyKeys, eventKeys, false);
			foreach (Type ancestor in mergedAncestors)
			{
				addMembers(ancestor, fieldList, methodList, propertyList, eventList, fieldKeys, methodKeys, propertyKeys, eventKeys, true);
			}
			m_fields = (BELTATRAFieldInfo[])fieldList.ToArray(typeof(BELTATRAFieldInfo));
			m_methods = (BELTATRAMethodInfo[])methodList.ToArray(typeof(BELTATRAMethodInfo));
			m_properties = (BELTATRAPropertyInfo[])propertyList.ToArray(typeof(BELTATRAPropertyInfo));
			m_events = (BELTATRAEventInfo[])eventList.ToArray(typeof(BELTATRAEventInfo));

			// constructors: public and protected instance constructors of the class itself
			ArrayList ctorList = new ArrayList();
			foreach (ConstructorInfo ctor in t.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
			{
				BELTATRAConstructorInfo ci;
				try
				{
					ci = new BELTATRAConstructorInfo(ctor);
				}
				catch (Exception)
				{
					// a constructor whose types cannot be named is left out
					continue;
				}
				if (Array.IndexOf(ci.modifiers, "public") >= 0 || Array.IndexOf(ci.modifiers, "protected") >= 0)
				{
					ctorList.Add(ci);
				}
			}
			m_constructors = (BELTATRAConstructorInfo[])ctorList.ToArray(typeof(BELTATRAConstructorInfo));
		}

		/// <summary>
		/// Adds the public and protected members declared in t. With onlyNew, a member whose key
		/// (name, and parameter types for methods and indexers) is already present is skipped, so
		/// an override or a hiding member in a subclass wins over the ancestor's.
		/// A member whose types cannot be named (the member descriptions throw) is left out, and so
		/// is an explicit interface implementation: its name ("System.IDisposable.Dispose") is no
		/// Java identifier, although the member descriptions count it as public.
		/// </summary>
		private static void addMembers(Type t, ArrayList fieldList, ArrayList methodList, ArrayList propertyList, ArrayList eventList,
			Hashtable fieldKeys, Hashtable methodKeys, Hashtable propertyKeys, Hashtable eventKeys, bool onlyNew)
		{
			foreach (FieldInfo f in t.GetFields(DECLARED_MEMBERS))
			{
				BELTATRAFieldInfo fi;
				try
				{
					fi = new BELTATRAFieldInfo(f);
				}
				catch (Exception)
				{
					continue;
				}
				if (!fi.isPublic && !fi.isProtected)
				{
					continue;
				}
				if (onlyNew && fieldKeys.ContainsKey(fi.fieldName))
				{
					continue;
				}
				fieldKeys[fi.fieldName] = true;
				fieldList.Add(fi);
			}
			foreach (MethodInfo m in t.GetMethods(DECLARED_MEMBERS))
			{
				BELTATRAMethodInfo mi;
				try
				{
					mi = new BELTATRAMethodInfo(m);
				}
				catch (Exception)
				{
					continue;
				}
				if ((!mi.isPublic && !mi.isProtected) || m.Name.IndexOf('.') >= 0)
				{
					continue;
				}
				string key = mi.methodName + "(" + String.Join(",", mi.paramClasses) + ")";
				if (onlyNew && methodKeys.ContainsKey(key))
				{
					continue;
				}
				methodKeys[key] = true;
				methodList.Add(mi);
			}
			foreach (PropertyInfo p in t.GetProperties(DECLARED_MEMBERS))
			{
				BELTATRAPropertyInfo pi;
				try
				{
					pi = new BELTATRAPropertyInfo(p);
				}
				catch (Exception)
				{
					continue;
				}
				if ((!pi.isPublic && !pi.isProtected) || p.Name.IndexOf('.') >= 0)
				{
					continue;
				}
				string key = pi.propertyName + "[" + String.Join(",", pi.indexerClasses) + "]";
				if (onlyNew && propertyKeys.ContainsKey(key))
				{
					continue;
				}
				propertyKeys[key] = true;
				propertyList.Add(pi);
			}
			foreach (EventInfo e in t.GetEvents(DECLARED_MEMBERS))
			{
				// the event description needs both accessors
				if (e.GetAddMethod(true) == null || e.GetRemoveMethod(true) == null)
				{
					continue;
				}
				BELTATRAEventInfo ei;
				try
				{
					ei = new BELTATRAEventInfo(e);
				}
				catch (Exception)
				{
					continue;
				}
				if ((!ei.isPublic && !ei.isProtected) || e.Name.IndexOf('.') >= 0)
				{
					continue;
				}
				if (onlyNew && eventKeys.ContainsKey(ei.eventName))
				{
					continue;
				}
				eventKeys[ei.eventName] = true;
				eventList.Add(ei);
			}
		}

		/// <summary>
		/// The visible interfaces of t that superclass does not implement, each named once (two
		/// instantiations of one generic interface share a name).
		/// </summary>
		private static string[] computeInterfaces(Type t, Type superclass)
		{
			Type[] inherited = (superclass == null) ? new Type[0] : superclass.GetInterfaces();
			ArrayList result = new ArrayList();
			foreach (Type i in t.GetInterfaces())
			{
				if (Array.IndexOf(inherited, i) >= 0)
				{
					continue;
				}
				Type def = i.IsGenericType ? i.GetGenericTypeDefinition() : i;
				if (!def.IsVisible)
				{
					continue;
				}
				string n = typeName(i);
				if (!result.Contains(n))
				{
					result.Add(n);
				}
			}
			return (string[])result.ToArray(typeof(string));
		}

		/// <summary>
		/// Modifier words in the style of the Java side's: the visibility, then "abstract",
		/// "final", "static" (every nested .NET type is static in Java's sense) and "interface".
		/// </summary>
		private static string[] computeModifiers(Type t, bool isAbstract, bool isFinal)
		{
			ArrayList mods = new ArrayList();
			if (t.IsPublic || t.IsNestedPublic)
			{
				mods.Add("public");
			}
			else if (t.IsNestedFamily || t.IsNestedFamORAssem)
			{
				mods.Add("protected");
			}
			else if (t.IsNestedPrivate)
			{
				mods.Add("private");
			}
			else if (t.IsNestedFamANDAssem)
			{
				mods.Add("familyAndAssembly");
			}
			else
			{
				mods.Add("assembly");
			}
			if (isAbstract)
			{
				mods.Add("abstract");
			}
			if (isFinal)
			{
				mods.Add("final");
			}
			if (t.IsNested)
			{
				mods.Add("static");
			}
			if (t.IsInterface)
			{
				mods.Add("interface");
			}
			return (string[])mods.ToArray(typeof(string));
		}

		/// <summary>
		/// The name of a type as DotNetClassTree lists it: the name without type arguments for
		/// generic types, Type.FullName otherwise.
		/// </summary>
		internal static string typeName(Type t)
		{
			if (TypeHelper.isGenericTypeDefinition(t))
			{
				try
				{
					return TypeHelper.getRawTypeString(t);
				}
				catch (BELTATRAGenericException)
				{
					// falls back to the reflection name below
				}
			}
			return (t.FullName != null) ? t.FullName : t.Name;
		}

		/// <summary>
		/// Looks the name up as given, then in the .NET generic form ("Map&lt;K,V&gt;" or "Map__2"
		/// as "Map`2"), then with Java's '$' for nesting read as '+'.
		/// </summary>
		private static Type findTypeOrThrow(string name)
		{
			Type t = null;
			if (name != null && name.Length > 0)
			{
				t = findType(name);
				if (t == null)
				{
					string adjusted = null;
					try
					{
						adjusted = TypeHelper.adjustGenericClassName(name);
					}
					catch (BELTATRAGenericException)
					{
						// an unmatched '<': the name is not a generic name
					}
					if (adjusted != null && adjusted != name)
					{
						t = findType(adjusted);
					}
					if (t == null && name.IndexOf('$') > 0)
					{
						t = findType(((adjusted != null) ? adjusted : name).Replace('$', '+'));
					}
				}
			}
			if (t == null)
			{
				throw new MissingTypeException(Messages.getMessage(Messages.DOTNETCLASSINFO_1) + " " + name);
			}
			return t;
		}

		/// <summary>
		/// Searches mscorlib and this assembly, then every assembly loaded in the current AppDomain.
		/// </summary>
		private static Type findType(string name)
		{
			try
			{
				Type t = Type.GetType(name, false);
				if (t != null)
				{
					return t;
				}
			}
			catch (Exception)
			{
				// a name Type.GetType cannot parse may still be found in an assembly below
			}
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				try
				{
					Type t = a.GetType(name, false);
					if (t != null)
					{
						return t;
					}
				}
				catch (Exception)
				{
					// an assembly that cannot be searched is skipped
				}
			}
			return null;
		}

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
				StandardIO.Out.WriteLine("\tConstructor: (" + String.Join(", ", m_constructors[i].paramClasses) + ")");
			}
			for (int i = 0; i < m_properties.Length; i++)
			{
				StandardIO.Out.WriteLine("\tProperty: name = " + m_properties[i].propertyName + ", type = " + m_properties[i].propertyType);
			}
			for (int i = 0; i < m_events.Length; i++)
			{
				StandardIO.Out.WriteLine("\tEvent: name = " + m_events[i].eventName + ", type = " + m_events[i].eventType);
			}
		}

		/// <summary>
		/// Copies the description into a serializable snapshot. The pass-by option and thread
		/// affinity come from the type's ByValue and ThreadTrue attributes, if it has them.
		/// </summary>
		public InternedClassInfo intern()
		{
			InternedClassInfo result = new InternedClassInfo(m_className, m_superclassName, m_interfaces, m_isInterface, m_isAbstract, m_isFinal, m_isThrowable, m_isNested, m_enclosingClassName, m_isEnum, m_isStruct, m_isGeneric, m_modifiers, m_nestedClasses, m_fields, m_methods, m_constructors, m_properties, m_events);
			try
			{
				ByValueAttribute byValue = (ByValueAttribute)Attribute.GetCustomAttribute(m_type, typeof(ByValueAttribute), false);
				if (byValue != null)
				{
					result.referenceOrValue = byValue.ByValueType;
				}
				result.isThreadTrue = Attribute.IsDefined(m_type, typeof(ThreadTrueAttribute), true);
			}
			catch (Exception)
			{
				// attributes that cannot be read leave the defaults: by reference, no thread affinity
			}
			return result;
		}

		// mapped classes

		/// <summary>
		/// The .NET classes passed to Java as mapped collections or values, with their scheme.
		/// Only these exact names count; subclasses are not mapped. Read-only after the static
		/// constructor.
		/// </summary>
		private static readonly Hashtable classSchemes;

		static DotNetClassInfo()
		{
			classSchemes = new Hashtable();
			classSchemes["System.Collections.ArrayList"] = ARRAYLIST_SCHEME;
			classSchemes["System.Collections.Hashtable"] = HASHTABLE_SCHEME;
			classSchemes["System.DateTime"] = DATETIME_SCHEME;
			classSchemes["System.Decimal"] = DECIMAL_SCHEME;
		}

		public static bool isMappable(string className)
		{
			return className != null && classSchemes.ContainsKey(className);
		}

		/// <summary>
		/// The mapping scheme of a mapped class, or -1 for a class that is not mapped.
		/// </summary>
		public static short getMappingScheme(string className)
		{
			if (className == null)
			{
				return -1;
			}
			object o = classSchemes[className];
			if (o == null)
			{
				return -1;
			}
			return (short)o;
		}
	}
}
