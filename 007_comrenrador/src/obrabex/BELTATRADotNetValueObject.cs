/*
 * Wraps a .NET object so it can be written and rebuilt through ISerializable. GetObjectData picks
 * one of two layouts by class name. Classes that DotNetClassInfo reports as mappable get a scheme
 * number plus scheme-specific entries: DateTime as UTC ticks, Decimal as text, and ArrayList and
 * Hashtable as numbered entries with short primitive type names. Any other class gets its public
 * and protected fields and properties, gathered by getFields, as numbered name/value pairs.
 * Rebuilding takes two steps: the protected constructor only copies entries into the temporary ht
 * table, and OnDeserialization later turns them into theObject and drops ht.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Reflection;
using System.Collections;
using System.Text;
using com.renrador.solmeno;

namespace com.renrador.obrabex
{
	[Serializable]
	public class BELTATRADotNetValueObject : ISerializable, IDeserializationCallback
	{
		/// <summary>
		/// Shared registry instance; what its register method returns is what gets written in place
		/// of a member or element value.
		/// </summary>
		private static readonly ObjectRegistry objectRegistry;
		
		private object theObject;

		//this is the name of the class or struct in .NET
		private string className;

		//String key -> object values
		//only used temporarily
		private Hashtable ht;

		//the Type object associated with this BELTATRADotNetValueObject.
		private Type theClass;

		/// <summary>
		/// Maps full CLR names of primitive types to the short names written in valueTypeN and
		/// keyTypeN entries; a type absent from this table looks up as null.
		/// </summary>
		private static Hashtable typeMap;
		static BELTATRADotNetValueObject()
		{
			objectRegistry = ObjectRegistry.instance;

			typeMap = new Hashtable();
			typeMap["System.Int16"] = "short";
			typeMap["System.Int32"] = "int";
			typeMap["System.Int64"] = "long";
			typeMap["System.Single"] = "float";
			typeMap["System.Double"] = "double";
			typeMap["System.SByte"] = "byte";
			typeMap["System.Char"] = "char";
			typeMap["System.Boolean"] = "boolean";
		}

		//--------------------------
		//  Constructors
		//--------------------------

		public BELTATRADotNetValueObject(object obj)
		{
			theObject = obj;

			// The class name is the type's FullName, or TypeHelper.getRawTypeString's form for a
			// generic type definition; obj must be non-null because GetType is called on it.
			Type t = obj.GetType();
			if (!TypeHelper.isGenericTypeDefinition(t))
			{
				className = obj.GetType().FullName;
			}
			else
			{
				className = TypeHelper.getRawTypeString(t);
			}
		}

		//--------------------------
		//  Methods
		//--------------------------

		public object TheObject
		{
			get
			{
				return theObject;
			}
		}

		internal string ClassName
		{
			get
			{
				return className;
			}
		}

		/// <summary>
		/// Builds a name-to-value table of the wrapped object's instance fields and parameterless
		/// properties that are public, protected or protected internal, replacing each non-null
		/// value with objectRegistry.register's result. Fields are read first, so a property with
		/// the same name as a field overwrites that field's entry.
		/// </summary>
		internal Hashtable getFields()
		{
			Type type = theObject.GetType();
			Hashtable result = new Hashtable();
			
			// NonPublic is requested so that protected members come back; the accessibility test
			// below then drops private, internal and private protected fields.
			FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			foreach (FieldInfo field in fields)
			{
				if (field.IsPublic || field.IsFamily || field.IsFamilyOrAssembly)
				{
					String theName = field.Name;
					Object theVal = field.GetValue(theObject);
					if (theVal != null)
						theVal = objectRegistry.register(theVal);
					result[theName] = theVal;
				}
			}
			
			PropertyInfo[] properties = type.GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			foreach (PropertyInfo property in properties)
			{
				// GetGetMethod and GetSetMethod without arguments return only public accessors, so
				// a non-public accessor comes back null and passes the checks below; a write-only
				// property then makes GetValue throw ArgumentException, which the catch absorbs.
				MethodInfo getter = property.GetGetMethod();
				MethodInfo setter = property.GetSetMethod();
				if ((getter == null) || getter.IsPublic || getter.IsFamily || getter.IsFamilyOrAssembly) {
					if ((setter == null) || setter.IsPublic || setter.IsFamily || setter.IsFamilyOrAssembly) {
						// Indexed properties need index arguments to be read, so they are skipped.
						if (property.GetIndexParameters().Length == 0)
						{
							try {
								String theName = property.Name;
								Object theVal= property.GetValue(theObject, null);
								if (theVal != null)
									theVal = objectRegistry.register(theVal);
								result[theName] = theVal;
							}
							catch (ArgumentException) {
								//ignore properties whose value cannot be read
							}
						}
					}
				}
			}
				
			return result;
		}

		/// <summary>
		/// coreObjectClassName is written first in both layouts; the deserializing constructor
		/// reads it back and runs the same isMappable test, so the two sides pick the same layout.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			//always need to store:
			//(1) object class name
			//(2) whether or not object was registered.
			//(3) if not registered, then store the object itself.

			String clName = theObject.GetType().FullName;
			
			if (DotNetClassInfo.isMappable(clName))
			{
				info.AddValue("coreObjectClassName", clName, typeof(String));
				
				// The scheme is stored so the reader can switch on it; numEntries is written for
				// every scheme, as 1 for DateTime and Decimal, because the reader reads it before
				// switching.
				short theScheme = DotNetClassInfo.getMappingScheme(clName);
				info.AddValue("scheme", theScheme, typeof(Int16));
				
				switch (theScheme)
				{
					case DotNetClassInfo.DATETIME_SCHEME:
						DateTime d = (DateTime)theObject;
						
						info.AddValue("numEntries", 1, typeof(Int32));
                        
						// Ticks are stored in UTC; OnDeserialization converts them back with
						// ToLocalTime, so the value reappears in the reader's local time.
						d = TimeZone.CurrentTimeZone.ToUniversalTime(d);
						long theTicks = d.Ticks;
						info.AddValue("dotNetTicks", theTicks, typeof(Int64));
						break;
					case DotNetClassInfo.DECIMAL_SCHEME:
						Decimal theNumber = (Decimal)theObject;
						info.AddValue("numEntries", 1, typeof(Int32));

						// The decimal travels as its ToString text and is restored with
						// Decimal.Parse.
						String theString = theNumber.ToString();
						info.AddValue("decimalString", theString, typeof(String));
						break;
					case DotNetClassInfo.ARRAYLIST_SCHEME:
						ArrayList al = (ArrayList)theObject;
						int numEntries = al.Count;
						info.AddValue("numEntries", numEntries, typeof(Int32));
						// Entries are numbered from 1 to match the reader's loop from 1 to
						// numEntries; for example, a two-item list writes value1 and value2.
						int cnt = 1;
						foreach (Object o in al)
						{
							// A null element is recorded with type Object, which is what
							// getValueType returns for null.
							Type theObjType = getValueType(o);
							Object reg = objectRegistry.register(o);
							info.AddValue("value" + cnt, reg, theObjType);

							// Only primitive elements get a valueTypeN entry naming their short
							// type; the reader uses the presence of that entry to choose between
							// string parsing and ArgConverter.
							if (theObjType.IsPrimitiveNotPtr())
							{
								String theDotNetType = convertToDotNetType(theObjType.FullName);
								info.AddValue("valueType" + cnt, theDotNetType);
							}
						
							cnt++;
						}
						break;
					// Each key and its value share one number (key1 with value1, key2 with
					// value2), with optional keyTypeN and valueTypeN entries for primitive keys
					// and values.
					case DotNetClassInfo.HASHTABLE_SCHEME:
						Hashtable ht = (Hashtable)theObject;
						numEntries = ht.Count;
						info.AddValue("numEntries", numEntries, typeof(Int32));
						cnt = 1;
						foreach (Object o in ht.Keys)
						{
							Type keyType = getValueType(o);
							Object reg = objectRegistry.register(o);
							info.AddValue("key" + cnt, reg, keyType);

							if (keyType.IsPrimitiveNotPtr())
							{
								String theDotNetType = convertToDotNetType(keyType.FullName);
								info.AddValue("keyType" + cnt, theDotNetType);
							}

							Object val = ht[o];
							Type valType = getValueType(val);
							Object regVal = objectRegistry.register(val);
							info.AddValue("value" + cnt, regVal, valType);

							if (valType.IsPrimitiveNotPtr())
							{
								String theDotNetType = convertToDotNetType(valType.FullName);
								info.AddValue("valueType" + cnt, theDotNetType);
							}

							cnt++;
						}
						break;
					// A mappable class whose scheme is not handled here cannot be written and
					// raises SerializationException.
					default:
						throw new SerializationException(Messages.getMessage("JNBDOTNETVALUEOBJECT_1"));
				}
			}
			else
			{
				//just serialize the class name and flag as unregistered
				info.AddValue("coreObjectClassName", clName, typeof(String));
				// Members of a non-mappable class are written as numFields followed by
				// nameN/valueN pairs numbered from 1.
				Hashtable fields = getFields();
				// The count is written as Int16 because the reader reads numFields with GetInt16.
				Int16 numFields = (Int16)fields.Count;
				info.AddValue("numFields", numFields);

				int cnt=1;
				
				//have to write out class name and value for each member
				foreach (String fieldName in fields.Keys)
				{
					info.AddValue("name" + cnt, fieldName);
					info.AddValue("value" + cnt, fields[fieldName]);

					cnt++;
				}
			}
		}
		
		/// <summary>
		/// Only copies entries into ht; the final object is built in OnDeserialization, after the
		/// rest of the object graph has been deserialized.
		/// </summary>
		protected BELTATRADotNetValueObject(SerializationInfo info, StreamingContext context)
		{
			ht = new Hashtable();
			
			className = info.GetString("coreObjectClassName");
			
			//this is semantically wrong, but I don't know of any way to actually turn
			//off type loading in this particular case.  And we don't actually load the
			//type, nor evaluate its static constructor, unless the client asks for
			//one of its methods or something like that.
			theClass = ArgConverter.getType(className, false);
			
			if (DotNetClassInfo.isMappable(className))
			{
				Int16 theScheme = info.GetInt16("scheme");
				Int32 numEntries = info.GetInt32("numEntries");
				
				// numEntries is kept in ht because OnDeserialization needs it to walk the numbered
				// entries.
				ht["numEntries"] = numEntries;
				
				switch (theScheme)
				{
					case DotNetClassInfo.DATETIME_SCHEME:
						Int64 ticks = info.GetInt64("dotNetTicks");
						ht["dotNetTicks"] = ticks;
						break;
					case DotNetClassInfo.DECIMAL_SCHEME:
						String str = info.GetString("decimalString");
						ht["decimalString"] = str;
						break;
					case DotNetClassInfo.ARRAYLIST_SCHEME:
						for (int i=1; i<=numEntries; i++)
						{
							String key = "value" + i;

							Object val = info.GetValue(key, typeof(Object));
							ht[key] = val;
							//let yourself be wrong

							try 
							{
								// valueTypeN exists only for primitive elements, so GetString
								// throws SerializationException when it is absent; the empty catch
								// leaves the key out of ht, and a later lookup of that key reads
								// null.
								String key2 = "valueType" + i;
								String dotNetType = info.GetString(key2);
								ht[key2] = dotNetType;
							}
							catch (SerializationException)
							{
							}

						}
						break;
					case DotNetClassInfo.HASHTABLE_SCHEME:
						for (int i=1; i<=numEntries; i++)
						{
							String keyKey = "key" + i;
							String valKey = "value" + i;
								
							// Keys and values are read as Object; the optional keyTypeN and
							// valueTypeN entries are probed the same way as in the list case.
							Object keyVal = info.GetValue(keyKey, typeof(Object));
							Object valVal = info.GetValue(valKey, typeof(Object));

							ht[keyKey] = keyVal;
							ht[valKey] = valVal;
							//let yourself be wrong

							try 
							{
								String key2 = "valueType" + i;
								String dotNetType = info.GetString(key2);
								ht[key2] = dotNetType;
							}
							catch (SerializationException)
							{
							}
							try 
							{
								String key2 = "keyType" + i;
								String dotNetType = info.GetString(key2);
								ht[key2] = dotNetType;
							}
							catch (SerializationException)
							{
							}


						}
						break;
					default:
						throw new SerializationException(Messages.getMessage("JNBDOTNETVALUEOBJECT_2"));
				}
			}
			else
			{
				//construct an instance of the class and assign fields.
				
				ConstructorInfo c = theClass.GetConstructor(Type.EmptyTypes);
				// The instance is created here with the parameterless constructor, so theClass
				// must have one; its members are assigned later in OnDeserialization.
				theObject = c.Invoke(null);
				
				// Member names become ht keys, and values are kept as read until they can be
				// converted against the field or property types.
				Int16 numFields = info.GetInt16("numFields");
				for (Int16 cnt=1; cnt<=numFields; cnt++)
				{
					String theName = info.GetString("name" + cnt);
					Object theVal = info.GetValue("value" + cnt, typeof(Object));
					ht[theName] = theVal;

				}
			}
		}

		/// <summary>
		/// Turns the entries in ht into theObject, using the same class-name test as the
		/// constructor. ht is set to null at the end, so this must run after the constructor and
		/// only once.
		/// </summary>
		public void OnDeserialization(Object sender)
		{
			//will invoke after everything has been deserialized.
			
			//go through class names.
			//when will break out depending on marshalling scheme.
			//if not using special marshalling scheme, then use the
			//field info to fill out the result object

			if (DotNetClassInfo.isMappable(className))
			{
				switch (DotNetClassInfo.getMappingScheme(className))
				{
					case DotNetClassInfo.DATETIME_SCHEME:
						Int64 ticks = (Int64)ht["dotNetTicks"];

						// new DateTime(ticks) has Unspecified kind, which TimeZone.ToLocalTime
						// treats as UTC; rebuilding from the local ticks leaves the result's Kind
						// as Unspecified.
						DateTime dt = new DateTime(ticks);
						dt = TimeZone.CurrentTimeZone.ToLocalTime(dt);
						
						ticks = dt.Ticks;
						DateTime res = new DateTime(ticks);
						theObject = res;

						break;
					case DotNetClassInfo.DECIMAL_SCHEME:
						String str = (String)ht["decimalString"];
						Decimal number = Decimal.Parse(str);
						theObject = number;

						break;
					// Rebuilds the list in numbered order; an element with a recorded short type
					// name is parsed from its string form, and other elements go through
					// ArgConverter.convertOneArg.
					case DotNetClassInfo.ARRAYLIST_SCHEME:
						ArrayList al = new ArrayList();
						Int32 numEntries = (Int32)ht["numEntries"];
						for (int i=1; i <= numEntries; i++)
						{
							Object theObj = ht["value" + i];
							
							String theObjType = (String)ht["valueType" + i];
							if (theObjType == null)
							{
								// BELTATRADotNetObjID will be deserialized only when a BELTATRADotNetValueObject has already been resolved.
								Type resolvedType = baseType(theObj);
								// baseType unwraps arrays, so a null, a plain Object, a wrapped
								// object or an array of them is converted with target type Object,
								// as is a UInt16 or an array of UInt16; anything else keeps its
								// own runtime type.
								Type resType;
							
								if ( (resolvedType == typeof(BELTATRADotNetObjID)) ||
									(resolvedType == typeof(BELTATRADotNetValueObject)) ||
									(resolvedType == typeof(Object)))
								{
									resType = typeof(Object);
								}
								else if (resolvedType == typeof(UInt16))
								{
									//can't have arrays of UInt16 in .NET
									resType = typeof(Object);
								}
								else
								{
									
									resType = theObj.GetType();
								}
							
								theObj = ArgConverter.convertOneArg(theObj, resType);

							}
							else
							{
								//let yourself be wrong.
								if (theObj != null)
								{
									// The short name "char" is matched here and mapped to
									// System.Char; other names are passed to System.Type.GetType
									// as they stand.
									if (theObjType == "char")
										theObj = convert(theObj.ToString(), typeof(System.Char));
									else
										theObj = convert(theObj.ToString(), System.Type.GetType(theObjType));
								}
								else
									theObj = convert((String)theObj, System.Type.GetType(theObjType));
							}

							al.Add(theObj);
						}
						theObject = al;
						break;
					case DotNetClassInfo.HASHTABLE_SCHEME:
						// Keys and values are restored the same way as list elements, and the
						// shared number pairs each key with its value.
						Hashtable newHT = new Hashtable();
						numEntries = (Int32)ht["numEntries"];
						for (int i=1; i <= numEntries; i++)
						{
							Object keyObj = ht["key" + i];

							String keyObjType = (String)ht["keyType" + i];
							if (keyObjType == null)
							{
								// BELTATRADotNetObjID will be deserialized only when a BELTATRADotNetValueObject has already been resolved.
								Type resolvedType = baseType(keyObj);
								Type resType;
							
								if ( (resolvedType == typeof(BELTATRADotNetObjID)) ||
									(resolvedType == typeof(BELTATRADotNetValueObject)) ||
									(resolvedType == typeof(Object)))
								{
									resType = typeof(Object);
								}
								else
								{
									
									resType = keyObj.GetType();
								}
							
								keyObj = ArgConverter.convertOneArg(keyObj, resType);

							}
							else
							{
								//let yourself be wrong.
								if (keyObj != null)
								{
									if (keyObjType == "char")
										keyObj = convert(keyObj.ToString(), typeof(System.Char));
									else
										keyObj = convert(keyObj.ToString(), System.Type.GetType(keyObjType));
								}
								else
									keyObj = convert((String)keyObj, System.Type.GetType(keyObjType));
							}

							Object valObj = ht["value" + i];
							String valObjType = (String)ht["valueType" + i];
							if (valObjType == null)
							{
								// BELTATRADotNetObjID will be deserialized only when a BELTATRADotNetValueObject has already been resolved.
								Type resolvedType = baseType(valObj);
								Type resType;
							
								if ( (resolvedType == typeof(BELTATRADotNetObjID)) ||
									(resolvedType == typeof(BELTATRADotNetValueObject)) ||
									(resolvedType == typeof(Object)))
								{
									resType = typeof(Object);
								}
								else
								{
									resType = valObj.GetType();
								}
							
								valObj = ArgConverter.convertOneArg(valObj, typeof(Object));

							}
							else
							{
								//let yourself be wrong.
								if (valObj != null)
								{
									if (valObjType == "char")
										valObj = convert(valObj.ToString(), typeof(System.Char));
									else
										valObj = convert(valObj.ToString(), System.Type.GetType(valObjType));
								}
								else
									valObj = convert((String)valObj, System.Type.GetType(valObjType));
							}
							// Assigning through the Hashtable indexer means a later duplicate key
							// replaces the earlier entry.
							newHT[keyObj] = valObj;
						}
						theObject = newHT;
						break;
					default:
						throw new SerializationException(Messages.getMessage("JNBDOTNETVALUEOBJECT_2"));
				}
			}
			else
			{
				//construct an instance, and fill out the fields

				//for each key in the result array, we're going to set that key to the value of the
				//key in the field-info array

				foreach (String key in ht.Keys)
				{
					// Names are matched first against public instance fields, then against public
					// instance properties; a name that matches neither is dropped.
					FieldInfo field = theClass.GetField(key, BindingFlags.Public | BindingFlags.Instance);
							
					if (field != null)
					{
						Type fieldType = field.FieldType;
						Object stringObj = ht[key];
						Object destObj;

						// Primitive targets are parsed from the value's string form by convert;
						// for example, a boxed 42 for an Int32 field becomes Int32.Parse("42").
						// Other types go through ArgConverter.convertOneArg.
						if (fieldType.IsPrimitiveNotPtr())
						{
							if (stringObj != null)
								destObj = convert(stringObj.ToString(), fieldType);
							else
								destObj = convert((string)stringObj, fieldType);
						}
						else
								destObj = ArgConverter.convertOneArg(stringObj, fieldType);

						field.SetValue(theObject, destObj);
					}
					else
					{
						// If the field name is not in the object, it might be a property name
						PropertyInfo prop = theClass.GetProperty(key, BindingFlags.Public | BindingFlags.Instance);
						if (prop != null)
						{
							Type propType = prop.PropertyType;
							Object propStringObj = ht[key];
							Object destObj;

							if (propType.IsPrimitiveNotPtr())
							{
								if (propStringObj != null)
									destObj = convert(propStringObj.ToString(), propType);
								else
									destObj = convert((string)propStringObj, propType);
							}
							else
									destObj = ArgConverter.convertOneArg(propStringObj, propType);
							try {
								prop.SetValue(theObject, destObj, null);
							}

							catch (ArgumentException) {
								//Some properties are read-only, so no way to set them.
								//ignore because we can't set read-only properties
							}
						}
					}
				}

			}

			// The raw entries are no longer needed once theObject has been built.
			ht = null;
		}

		/// <summary>
		/// Parses text into the primitive type named by destType; null text gives null, and a
		/// destType not listed here also gives null. A bad string makes the Parse call throw.
		/// </summary>
		private Object  convert(String stringObj, Type destType)
		{
			if (stringObj == null)
				return null;
				
			if (destType == typeof(System.Int32))
			{
				return Int32.Parse(stringObj);
			}
			if (destType == typeof(System.Int16))
			{
				return Int16.Parse(stringObj);
			}
			if (destType == typeof(System.Int64))
			{
				return Int64.Parse(stringObj);
			}
			if (destType == typeof(System.Single))
			{
				return Single.Parse(stringObj);
			}
			if (destType  == typeof(System.Double))
			{
				return Double.Parse(stringObj);
			}
			if (destType == typeof(System.SByte))
			{
				return SByte.Parse(stringObj);
			}
			if (destType == typeof(System.Char))
			{
				// A char arrives as its numeric code, so "65" becomes 'A'; the unchecked cast
				// keeps the low 16 bits, so "65601" also wraps to 65 and gives 'A'.
				Int32 resI32 = Int32.Parse(stringObj);
				return unchecked((Char)resI32);
			}
			if (destType == typeof(System.UInt16))
			{
				UInt16 resU16 = UInt16.Parse(stringObj);
				return resU16;
			}
			// The comparison ignores case, so "True" and "TRUE" give true, and any other text
			// gives false instead of throwing.
			if (destType == typeof(System.Boolean))
			{
				if (stringObj.ToLower().Equals("true"))
					return Boolean.Parse("true");
				else
					return Boolean.Parse("false");
			}
			return null;
		}

		//returns the element type of arrays, otherwise the object's type
		private static Type baseType(Object theObj)
		{
			// Null has no runtime type, so it is reported as Object; arrays are unwrapped through
			// every level, so an int[][] yields Int32.
			if (theObj == null)
				return typeof(Object);

			Type t = theObj.GetType();
			while (t.IsArray) {
				t = t.GetElementType();
			}

			return t;
		}

		/// <summary>
		/// Null is typed as Object so that AddValue still receives a type.
		/// </summary>
		private Type getValueType(Object val)
		{
			if (val != null)
				return val.GetType();
			else
				return typeof(Object);
		}

		/// <summary>
		/// Returns null for names missing from typeMap, since the Hashtable indexer returns null
		/// for absent keys.
		/// </summary>
		private String convertToDotNetType(String dotNetType)
		{
			return (String)typeMap[dotNetType];
		}
		
	}

}
