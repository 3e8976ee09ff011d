/*
 * Serializes a wrapped object by value through custom ISerializable support. GetObjectData writes
 * the class name and either a mapped form (a date as UTC ticks, a decimal as a string, an
 * ArrayList or Hashtable as numbered entries with optional primitive type tags) or numbered
 * name/value pairs from getFields. The deserialization constructor resolves the class, builds an
 * empty instance and only copies raw entries into ht. OnDeserialization, which runs after it,
 * converts those entries and writes them through NativeImpl, setter methods or m_ fields, then
 * clears ht. convert and typeMap carry primitive values as strings.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.Serialization;

using com.renrador.solmeno;
 
namespace com.renrador.obrabex
{
	[Serializable]
	public class BELTATRAValueObject : ISerializable, IDeserializationCallback
	{
        /// <summary>
        /// The wrapped object: supplied by the public constructor, or created afresh by the
        /// deserialization constructor and filled in OnDeserialization.
        /// </summary>
        public object coreObject;
        /// <summary>
        /// Chooses getX/setX methods when true, and properties with m_ backing fields when false,
        /// in both getFields and OnDeserialization.
        /// </summary>
        public bool isJavaBean;

        /// <summary>
        /// Set by the deserialization constructor and used only until OnDeserialization finishes;
        /// ht and the class name are then cleared.
        /// </summary>
        private String coreObjectClassName;
        private Hashtable ht;
        private Type theClass;

        public BELTATRAValueObject(Object coreObject, bool isJavaBean)
		{
            this.coreObject = coreObject;
            this.isJavaBean = isJavaBean;
		}

        /// <summary>
        /// Resolves the class by name; if that fails, ObjectHelper is asked for a substitute proxy
        /// from the name and the base object type. A class that is not by-value is rejected. The
        /// instance comes from a public parameterless constructor, and its state is applied later
        /// by OnDeserialization.
        /// </summary>
        protected BELTATRAValueObject(SerializationInfo info, StreamingContext context) 
        {
            ht = new Hashtable();
            
            coreObjectClassName = info.GetString("coreObjectClassName");

            theClass = ObjectHelper.getType(coreObjectClassName);
            if (theClass == null)
            {
                theClass = ObjectHelper.getSubstituteProxy(coreObjectClassName, ObjectHelper.getType(ObjectHelper.BaseObjectName));
            }

            if (!ObjectWrapper.isByValue(theClass))
            {
                throw new SerializationException(Messages.getMessage("JNBVALUEOBJECT_1") + " " + theClass.FullName + ".  " + Messages.getMessage("JNBVALUEOBJECT_2"));
            }
            
            ConstructorInfo ci = theClass.GetConstructor(Type.EmptyTypes);
            coreObject = ci.Invoke(null);

            if (ClassInfo.isMappable(theClass))
            {
                // numEntries is copied into ht because OnDeserialization reads it back from there,
                // not from the stream.
                short scheme = info.GetInt16("scheme");
                int numEntries = info.GetInt32("numEntries");

                ht["numEntries"] = numEntries;

                switch (scheme)
                {
                    case ClassInfo.MAPPED_DATE:
                        Int64 dotNetTicks = info.GetInt64("dotNetTicks");
                        ht["dotNetTicks"] = dotNetTicks;
                        break;
                    case ClassInfo.MAPPED_DECIMAL:
                        string decimalString = info.GetString("decimalString");
                        ht["decimalString"] = decimalString;
                        break;
                    // Entries are numbered from 1: numEntries 2 reads value1 and value2. A
                    // valueTypeN tag is written only for primitive values, so a missing tag throws
                    // SerializationException, which is ignored and leaves no entry.
                    case ClassInfo.MAPPED_ARRAYLIST:
                        for (int i = 1; i <= numEntries; i++)
                        {
                            string str = "value" + i;
                            object obj = info.GetValue(str, typeof(object));
                            ht[str] = obj;
                            try
                            {
                                string str2 = "valueType" + i;
                                string str3 = info.GetString(str2);
                                ht[str2] = str3;
                            }
                            catch (SerializationException) { }
                        }
                        break;
                    // As for lists, but each index holds a keyN/valueN pair, each with its own
                    // optional type tag.
                    case ClassInfo.MAPPED_HASHTABLE:
                        for (int i = 1; i <= numEntries; i++)
                        {
                            string keyName = "key" + i;
                            string valueName = "value" + i;
                            object keyObj = info.GetValue(keyName, typeof(object));
                            object valueObj = info.GetValue(valueName, typeof(object));
                            ht[keyName] = keyObj;
                            ht[valueName] = valueObj;
                            try
                            {
                                string valueTypeName = "valueType" + i;
                                string valueTypeType = info.GetString(valueTypeName);
                                ht[valueTypeName] = valueTypeType;
                            }
                            catch (SerializationException) { }
                            try
                            {
                                string keyTypeName = "keyType" + i;
                                string keyTypeType = info.GetString(keyTypeName);
                                ht[keyTypeName] = keyTypeType;
                            }
                            catch (SerializationException) { }
                        }
                        break;
                    default:
                        throw new SerializationException(Messages.getMessage("JNBVALUEOBJECT_3"));
                }
            }
            else
            {
                // Plain objects carry an Int16 field count and nameN/valueN pairs, stored in ht
                // under the field name.
                isJavaBean = info.GetBoolean("isJavaBean");
                short numFields = info.GetInt16("numFields");

                for (int i = 1; i <= numFields; i++)
                {
                    String name = info.GetString("name" + i);
                    object value = info.GetValue("value" + i, typeof(object));
                    ht[name] = value;
                }
            }
        }

        public void OnDeserialization(object sender)
        {
            Type theType = coreObject.GetType();
            if (ClassInfo.isMappable(theType))
            {
                // Every mapped scheme delivers its rebuilt value through the class's NativeImpl
                // property.
                PropertyInfo nativeImplProperty = coreObject.GetType().GetProperty("NativeImpl");

                int numEntries;

                switch (ClassInfo.getMappingScheme(theType))
                {
                    // GetObjectData wrote the ticks as UTC; they are turned back into local time
                    // here, and rebuilding the value from its ticks leaves its Kind unspecified.
                    case ClassInfo.MAPPED_DATE:
                        numEntries = (int)ht["numEntries"];

                        Int64 dotNetTicks = (Int64)ht["dotNetTicks"];
                        DateTime theDate = new DateTime(dotNetTicks);
                        theDate = System.TimeZone.CurrentTimeZone.ToLocalTime(theDate);
                        dotNetTicks = theDate.Ticks;
                        DateTime datetime = new DateTime(dotNetTicks);
                        nativeImplProperty.SetValue(coreObject, datetime, new object[0]);
                        break;
                    case ClassInfo.MAPPED_DECIMAL:
                        numEntries = (int)ht["numEntries"];

                        string decimalString = (string)ht["decimalString"];
                        // Parsed with the current culture, as decimal.ToString in GetObjectData
                        // formatted it with the current culture.
                        decimal decimalNum = decimal.Parse(decimalString);
                        nativeImplProperty.SetValue(coreObject, decimalNum, new object[0]);
                        break;

                    // Untagged entries go through convertObjFromJava, typed as object when the
                    // element type, arrays stripped, is BELTATRAObjID, BELTATRAValueObject or
                    // object (null included), else as the value's own type. Tagged entries have
                    // their string form parsed by convert into the type Type.GetType resolves from
                    // the tag.
                    case ClassInfo.MAPPED_ARRAYLIST:
                        ArrayList alObj = new ArrayList();                        
                        numEntries = (int)ht["numEntries"];
                        for (int i = 1; i <= numEntries; i++)
                        {
                        	object valObj = ht["value" + i];
                        	string valueTypeString = (string)ht["valueType" + i];
                        	if (valueTypeString == null)
                        	{
                                Type bt = baseType(valObj);
                                Type subClass;
                        		if (bt == typeof(BELTATRAObjID) || bt == typeof(BELTATRAValueObject) || bt == typeof(object))
                                    subClass = typeof(object);
                                else
                                    subClass = valObj.GetType();
                                valObj = ObjectHelper.convertObjFromJava((ObjectWrapper) coreObject, subClass, valObj);
                        	}
                        	else
                        	{
                        		if (valObj != null)
                        			valObj = convert(valObj.ToString(), Type.GetType(valueTypeString));
                        		else
                        			valObj = convert((string) valObj, Type.GetType(valueTypeString));
                        	}
                            alObj.Add(valObj);
                        }
                        nativeImplProperty.SetValue(coreObject, alObj, new object[0]);
                        break;
                    case ClassInfo.MAPPED_HASHTABLE:
                        // Keys are converted like list entries; values without a tag are converted
                        // with object as the target type.
                        Hashtable htObj = new Hashtable();
                        numEntries = (int)ht["numEntries"];
                        for (int i = 1; i <= numEntries; i++)
                        {
                            object keyObj = ht["key" + i];
                            string keyTypeString = (string)ht["keyType" + i];
							if (keyTypeString == null)
							{
                                Type bt = baseType(keyObj);
                                Type subClass;
                                if (bt == typeof(BELTATRAObjID) || bt == typeof(BELTATRAValueObject) || bt == typeof(object))
                                    subClass = typeof(object);
                                else
                                    subClass = keyObj.GetType();
                                keyObj = ObjectHelper.convertObjFromJava((ObjectWrapper) coreObject, subClass, keyObj);
							}
                            else
                            {
								if (keyObj != null)
									keyObj = convert(keyObj.ToString(), Type.GetType(keyTypeString));
								else
									keyObj = convert((string) keyObj, Type.GetType(keyTypeString));
                            }

                            object valObj = ht["value" + i];
                            string valueTypeString = (string)ht["valueType" + i];
							if (valueTypeString == null)
							{
                                Type bt = baseType(valObj);
                                Type subClass;
                                if (bt == typeof(BELTATRAObjID) || bt == typeof(BELTATRAValueObject) || bt == typeof(object))
                                    subClass = typeof(object);
                                else
                                    subClass = valObj.GetType();
                                valObj = ObjectHelper.convertObjFromJava((ObjectWrapper) coreObject, typeof(object), valObj);
							}
                            else
                            {
								if (valObj != null)
									valObj = convert(valObj.ToString(), Type.GetType(valueTypeString));
								else
									valObj = convert((string) valObj, Type.GetType(valueTypeString));
                            }

                            // Assignment by indexer means two entries whose keys become equal
                            // after conversion keep only the later value.
                            htObj[keyObj] = valObj;
                        }
                        nativeImplProperty.SetValue(coreObject, htObj, new object[0]);
                        break;                        
                    default:
                        throw new SerializationException(Messages.getMessage("JNBVALUEOBJECT_3"));
                }
            }
            else
            {
                // A name is applied only when there is a public parameterless getX and a public
                // setX taking the getter's return type. If the setter is declared in a base class,
                // that class must carry ByValueAttribute. Primitive types are parsed by convert,
                // others go through convertObjFromJava.
                if (isJavaBean)
                {
                    foreach (String strKey in ht.Keys)
                    {
                        MethodInfo mi = theClass.GetMethod("get" + strKey, Type.EmptyTypes);
                        if (mi == null)
                        {
                            continue;
                        }
                        Type retType = mi.ReturnType;
                        MethodInfo setMI = theClass.GetMethod("set" + strKey, new Type[] { retType });
    
                        if (setMI == null)
                        {
                            continue;
                        }
    
                        Type enclosingType = setMI.DeclaringType;
                        if (enclosingType != theClass)
                        {
                            object[] attrs = enclosingType.GetCustomAttributes(typeof(ByValueAttribute), false);
                            if (attrs == null || attrs.Length == 0)
                                continue;
                        }
    
                        Object value = ht[strKey];
                        object valConverted;
                        if (TypeExtensions.IsPrimitiveNotPtr(retType))
                        {
                        	if (value != null)
                            	valConverted = convert(value.ToString(), retType);
                            else
                            	valConverted = convert((string) value, retType);
                        }
                        else
                        {
                            valConverted = ObjectHelper.convertObjFromJava(null, retType, value);
                        }
                        setMI.Invoke(coreObject, new object[] { valConverted });
                    }
                }
                else
                {
                    // For key "name" this looks for a non-public field m_name, walking up base
                    // classes only while each carries ByValueAttribute; reaching one without it,
                    // or the top, skips the key. The public property name on the class supplies
                    // the target type, but the value is written straight to the field, so no
                    // setter runs.
                    foreach (String strKey in ht.Keys)
                    {
                        FieldInfo fi = theClass.GetField("m_" + strKey, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);

                        Type theClassTemp = theClass;
                        bool skip = false;
                        while (fi == null)
                        {
                            theClassTemp = theClassTemp.BaseType;
                            if (theClassTemp == null)
                            {
                                skip = true;
                                break;
                            }

                            object[] attrs = theClassTemp.GetCustomAttributes(typeof(ByValueAttribute), false);
                            if (attrs.Length == 0)
                            {
                                skip = true;
                                break;
                            }
                            fi = theClassTemp.GetField("m_" + strKey, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
                        }
                        if (skip)
                            continue;

                        PropertyInfo propInfo = theClass.GetProperty(strKey);
                        if (propInfo == null)
                        {
                            continue;
                        }
                        Type fieldType = propInfo.PropertyType;
                        Object valConverted;
                        Object value = ht[strKey];
                        if (TypeExtensions.IsPrimitiveNotPtr(fieldType))
                        {
                        	if (value != null)
	                            valConverted = convert(value.ToString(), fieldType);
                            else
                            	valConverted = convert((string) value, fieldType);
                        }
                        else
                            valConverted = ObjectHelper.convertObjFromJava(null, fieldType, value);

                        fi.SetValue(coreObject, valConverted);
                    }
                }
            }

            // Drops the raw entries once they have been applied to coreObject.
            ht = null;
            coreObjectClassName = null;
        } // end-public-void-OnDeserialization(object-sender)
        
        /// <summary>
        /// Null gives object; arrays are unwrapped to their innermost element type, so int[][]
        /// gives Int32.
        /// </summary>
        private static Type baseType(Object theObj)
        {
            if (theObj == null)
                return typeof(object);

        	Type theType = theObj.GetType();
        	while (theType.IsArray)
        		theType = theType.GetElementType();
        
	        return theType;
        }

		/// <summary>
		/// Maps .NET primitive type names to the Java names written as type tags; SByte maps to
		/// byte because a Java byte is signed.
		/// </summary>
		private static Hashtable typeMap = new Hashtable();
		static BELTATRAValueObject()
		{
			typeMap["System.Int16"] = "short";
			typeMap["System.Int32"] = "int";
			typeMap["System.Int64"] = "long";
			typeMap["System.Single"] = "float";
			typeMap["System.Double"] = "double";
			typeMap["System.SByte"] = "byte";
			typeMap["System.Char"] = "char";
			typeMap["System.Boolean"] = "boolean";
		}

		/// <summary>
		/// Returns null for a name absent from the map, such as System.Byte or System.UInt32.
		/// </summary>
		private string convertToJavaType(String dotNetType)
		{
			return (string) typeMap[dotNetType];
		}
		
		/// <summary>
		/// Null input gives null, and so does any target type not listed, such as Byte or Decimal.
		/// The Parse calls use the current culture and throw on bad or out-of-range text, e.g.
		/// "40000" for short. Booleans compare case-insensitively: "TRUE" is true, "yes" is false.
		/// </summary>
		private object convert(String stringObj, Type destType)
		{
			if (stringObj == null)
				return null;

			if (destType == typeof(int))
				return int.Parse(stringObj);

			if (destType == typeof(short))
				return short.Parse(stringObj);

			if (destType == typeof(long))
				return long.Parse(stringObj);

			if (destType == typeof(float))
				return float.Parse(stringObj);

			if (destType == typeof(double))
				return double.Parse(stringObj);

			if (destType == typeof(sbyte))
				return sbyte.Parse(stringObj);

			if (destType == typeof(char))
			{
				// A char travels as its numeric code, so "65" becomes 'A'. The code is read as
				// an int, so values above 32767 are kept as their 16-bit character.
				int theCodeValue = int.Parse(stringObj);
				return unchecked((char) theCodeValue);
			}

			if (destType == typeof(Boolean))
			{
				if (stringObj.ToLower().Equals("true"))
					return true;
				else
					return false;
			}

			return null;
		}

        /// <summary>
        /// During serialization, populate the serialization buffer so that there is an
        /// ability, at deserialization, to recreate the tagged object.
        /// </summary>
        /// <param name="info">SerializationInfo associated with the current serialization</param>
        /// <param name="context">The StreamingContext for this serialization.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Mappability is decided by the runtime class name, and the same name is written in
            // both branches for the reader.
            string className = coreObject.GetType().FullName;
            if (ClassInfo.isMappable(className))
            {
                info.AddValue("coreObjectClassName", className, typeof(String));

                Int16 mappedScheme = ClassInfo.getMappingScheme(className);
                info.AddValue("scheme", mappedScheme, typeof(Int16));

                PropertyInfo nativeImplProperty = coreObject.GetType().GetProperty("NativeImpl");
                Object nativeObject = nativeImplProperty.GetValue(coreObject, new object[0]);

                switch (mappedScheme)
                {
                    case ClassInfo.MAPPED_DATE:
                        // numEntries is always 1 here; the date goes out as UTC ticks so the
                        // reader's ToLocalTime restores the local value.
                        info.AddValue("numEntries", 1, typeof(int));
                        DateTime theDate = (DateTime)nativeObject;
                        theDate = TimeZone.CurrentTimeZone.ToUniversalTime(theDate);
                        Int64 dotNetTicks = theDate.Ticks;
                        info.AddValue("dotNetTicks", dotNetTicks, typeof(Int64));
                        break;
                    case ClassInfo.MAPPED_DECIMAL:
                        info.AddValue("numEntries", 1, typeof(int));
                        decimal decimalNum = (decimal)nativeObject;                    
                        string decimalString = decimalNum.ToString();
                        info.AddValue("decimalString", decimalString, typeof(String));
                        break;
                    // Each element is converted by convertObjToJava with its runtime type, object
                    // for null, and stored as valueN from 1. A primitive also gets a Java tag: the
                    // list [5, "a"] gives value1 5 with valueType1 "int" and value2 "a" with no
                    // tag.
                    case ClassInfo.MAPPED_ARRAYLIST:
                        ArrayList alObj = (ArrayList)nativeObject;
                        int numEntries = alObj.Count;
                        info.AddValue("numEntries", numEntries, typeof(int));
                        int current = 1;
                        foreach (Object obj in alObj)
                        {
                            Type valueType = getValueType(obj);
                            Object valToJavaObj = ObjectHelper.convertObjToJava(valueType, obj);
                            info.AddValue("value" + current, valToJavaObj, valueType);
                            if (TypeExtensions.IsPrimitiveNotPtr(valueType))
                            	info.AddValue("valueType" + current, convertToJavaType(valueType.FullName));
                            current++;
                        }
                        break;
                    case ClassInfo.MAPPED_HASHTABLE:
                        Hashtable htObj = (Hashtable)nativeObject;
                        numEntries = htObj.Count;
                        info.AddValue("numEntries", numEntries, typeof(int));
                        current = 1;
                        // Hashtable enumeration order is not fixed; only the pairing matters, and
                        // keyN and valueN always share one index.
                        foreach (Object obj in htObj.Keys)
                        {
                        	Type keyType = getValueType(obj);
                            Object keyToJavaObj = ObjectHelper.convertObjToJava(keyType, obj);
                            info.AddValue("key" + current, keyToJavaObj, keyType);
                            if (TypeExtensions.IsPrimitiveNotPtr(keyType))
                            	info.AddValue("keyType" + current, convertToJavaType(keyType.FullName));

                            Object valObj = htObj[obj];
                            Type valueType = getValueType(valObj);
                            Object valToJavaObj = ObjectHelper.convertObjToJava(valueType, valObj);
                            info.AddValue("value" + current, valToJavaObj, valueType);
                            if (TypeExtensions.IsPrimitiveNotPtr(valueType))
                            	info.AddValue("valueType" + current, convertToJavaType(valueType.FullName));                            
                            current++;
                        }
                        break;
                    default:
                        throw new SerializationException(Messages.getMessage("JNBVALUEOBJECT_4"));
                }
            }
            else
            {
                info.AddValue("coreObjectClassName", className, typeof(String));

                info.AddValue("isJavaBean", isJavaBean, typeof(bool));

                // The count is cast to Int16 to match the reader's GetInt16; each field goes out
                // as nameN and valueN from 1.
                Hashtable htFields = getFields();
                Int16 nFields = (Int16)htFields.Count;
                info.AddValue("numFields", nFields);
                int cnt = 1;
                foreach (String name in htFields.Keys)
                {
                    info.AddValue("name" + cnt, name);
                    info.AddValue("value" + cnt, htFields[name]);
                    ++cnt;
                }
            }
            #region isThreadTrue

            // For classes ObjectHelper.isThreadTrue selects, the calling thread's id bytes are
            // added; the deserialization constructor does not read this entry.
            if (ObjectHelper.isThreadTrue(className))
            {
                byte[] threadID = ThreadID.getThreadID();
                info.AddValue("threadID", threadID, typeof(byte[]));
            }

            #endregion
        }

        /// <summary>
        /// Gives a declared type for AddValue even when the value is null.
        /// </summary>
        private Type getValueType(Object val)
        {
            if (val != null)
                return val.GetType();             
            else 
                return typeof(Object);
        }

        private void logNull(Object theVar, String theVarName, int logNum)
        {
            if (theVar == null)
            {
                TestLogger.logMessage("getFields " + logNum + ": " + theVarName + " is null");
            }
        }

        /// <summary>
        /// Get all the fields in an object; this method is used in marshaling.
        /// </summary>
        /// <returns>
        /// a Hashtable containing the field names and their values.  These are the fields that
        /// will be sent over to the other side.
        /// </returns>
        internal Hashtable  getFields()
        {
            Hashtable hash = new Hashtable();
            Type curClass = coreObject.GetType();
            Type baseObjectType = ObjectHelper.getType(ObjectHelper.BaseObjectName);
            // need to walk up through the chain of base classes as well
            for (; curClass.FullName != "java.lang.Object"; curClass = curClass.BaseType)
            {
	            // Each class in the chain is scanned because GetFields does not return private
	            // fields declared in base classes; hash.Contains keeps the first value found for a
	            // name, so a field seen again higher up is not read twice.
	            FieldInfo[] fields = curClass.GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
	            foreach (FieldInfo fieldInfo in fields)
	            {
		            String fieldName = fieldInfo.Name; // m_customerID, etc.
					if (!fieldName.StartsWith("m_"))
						continue;

		            Type rTypeOfField = fieldInfo.DeclaringType;
				    fieldName = fieldName.Substring(2);
				    if (!hash.Contains(fieldName))
					{
						Object objValue;
						if (isJavaBean)
						{
							MethodInfo theMethod = rTypeOfField.GetMethod("get"+fieldName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
							if (theMethod == null)
							{
								continue;
							}

							try
							{
								objValue = theMethod.Invoke(coreObject, null);
							}
							catch (TargetInvocationException te)
							{
								Exception innerException = te.InnerException;
								if (innerException != null && innerException.GetType().FullName.Equals("java.lang.NullPointerException"))
								{
									continue;
								}
								throw;
							}
						}
						else
						{
							PropertyInfo pi = rTypeOfField.GetProperty(fieldName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
							if (pi == null)
							{
								continue;
							}
							
							try
							{
								objValue = pi.GetValue(coreObject, null);
							}
							catch (TargetInvocationException te)
							{
								Exception innerException = te.InnerException;
								if (innerException != null && innerException.GetType().FullName.Equals("java.lang.NullPointerException"))
								{
									continue;
								}
								throw;
							}

						}
						Type fieldType = fieldInfo.FieldType;
						hash[fieldName] = ObjectHelper.convertObjToJava(fieldType, objValue);
						}
					} // end for
            } // end for

            return hash;
        }
    }

    /// <summary>
    /// Holds a single instance made at type initialization; the private constructor blocks others,
    /// so getInstance always returns the same object.
    /// </summary>
    public class BELTATRAVoid
    {
        // singleton pattern
        private BELTATRAVoid() { }

        public static BELTATRAVoid getInstance()
        {
            return instance;
        }

        private static BELTATRAVoid instance = new BELTATRAVoid();
    }
    
}
