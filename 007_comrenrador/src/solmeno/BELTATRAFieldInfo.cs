/*
 * Describes a field as strings for serialization: declaring class name, field name, field type
 * name, a modifiers list, and, for literal fields, the constant's value as text. Each boolean
 * property scans modifiers for fixed strings, so it relies on the names that the FieldInfo
 * constructor adds. Equality and hashing use only fieldName and className. The protected
 * constructor accepts data that lacks declaringClassName or numClassGenericParams, filling in an
 * empty name and 0.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.Serialization;
using com.renrador.obrabex;

namespace com.renrador.solmeno
{
	[Serializable]
	public class BELTATRAFieldInfo : ISerializable
    {
		public String declaringClassName;
		public String fieldName;
		public String className; 
		public String[] modifiers;

		public String val;

		public Int32 numClassGenericParams;
        
		//---------------------------------------
		// Properties
		//---------------------------------------

		public bool isSpecialName
		{
			get
			{
				for(int i=0; i<modifiers.Length; i++)
				{
					if ("specialName".Equals(modifiers[i]))
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool isLiteral
		{
			get
			{
				for(int i=0; i<modifiers.Length; i++)
				{
					if ("literal".Equals(modifiers[i]))
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool isPublic
		{
			get
			{
				foreach(String modifier in modifiers)
				{
					if ("public".Equals(modifier))
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool isProtected
		{
			get
			{
				foreach(String modifier in modifiers)
				{
					if ("protected".Equals(modifier))
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool isStatic
		{
			get
			{
				for(int i=0; i<modifiers.Length; i++)
				{
					if ("static".Equals(modifiers[i]))
					{
						return true;
					}
				}
				return false;
			}
		}
		
		public bool isFinal
		{
			get
			{
				for(int i=0; i<modifiers.Length; i++)
				{
					String modifier = modifiers[i];
					// Treats initOnly (readonly) and literal (const) fields as final, along with
					// an explicit "final" entry.
					if ("final".Equals(modifier) || "initOnly".Equals(modifier) || "literal".Equals(modifier))
					{
						return true;
					}
				}
				return false;
			}
		}
		
		public bool isGeneratable
		{
			get
			{
				// Fields whose type name ArgConverter classes as a pointer or nullable are not
				// generatable; every other field is.
				if (ArgConverter.isPointer(className) || ArgConverter.isNullable(className))
				{
					return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Writes name, type, modifiers and value to StandardIO.Out in a tab-indented layout.
		/// </summary>
		public void printFieldInfo()
		{
			StandardIO.Out.WriteLine("\tField: name = " + fieldName + ", class = " + className);
			StandardIO.Out.Write("\t\tmodifiers: ");
			for(int i=0; i<modifiers.Length; i++) StandardIO.Out.Write(modifiers[i] + " ");
			StandardIO.Out.WriteLine();
			StandardIO.Out.WriteLine("\t\tvalue: " + val);
		}

        /// <summary>
        /// Takes fieldName, className and val from basicInfo positions 1 to 3, so basicInfo needs
        /// at least four elements; position 0 is not read, and declaringClassName and
        /// numClassGenericParams keep their defaults.
        /// </summary>
        public BELTATRAFieldInfo(string[] basicInfo, string[] modifiers)
        {
            this.fieldName = basicInfo[1];
            this.className = basicInfo[2];
			this.val = basicInfo[3];
            this.modifiers = modifiers;
        }

		protected BELTATRAFieldInfo(SerializationInfo info, StreamingContext context)
		{
			modifiers = (String[])info.GetValue("modifiers", typeof(String[]));
			fieldName = info.GetString("fieldName");
			className = info.GetString("className");
			val = info.GetString("val");
			try {
				declaringClassName = info.GetString("declaringClassName");
			}
			catch (SerializationException){
				declaringClassName = "";
			}
			try
			{
				numClassGenericParams = info.GetInt32("numClassGenericParams");
			}
			catch (SerializationException)
			{
				numClassGenericParams = 0;
			}
		}

		// must be internal so that it is not visible for client
		internal BELTATRAFieldInfo(FieldInfo field)
		{
			Type fieldTypeClass = field.DeclaringType;

			// Generic type definitions are named with TypeHelper.getRawTypeString instead of
			// FullName, both for the declaring type and for the field's own type.
			if (!TypeHelper.isGenericTypeDefinition(fieldTypeClass))
			{
				declaringClassName = fieldTypeClass.FullName;
			}
			else
			{
				declaringClassName = TypeHelper.getRawTypeString(fieldTypeClass);
			}
			fieldName = field.Name;
			// check to see if the field is a generic before getting the type
			if (TypeHelper.isGenericTypeDefinition(field.FieldType))
			{
				// if the field is a generic, call getRawTypeString on it.
				className = TypeHelper.getRawTypeString(field.FieldType);
			}
			else
			{
				className = field.FieldType.FullName;
			}

			// Only static fields of a generic declaring type record its generic argument count;
			// instance fields get 0.
			if (field.IsStatic)
			{
				if (fieldTypeClass.IsGenericType)
				{
					numClassGenericParams = fieldTypeClass.GetGenericArguments().Length;
				}
			}
			else
			{
				numClassGenericParams = 0;
			}

			//Get the value of the field. (Only done for literal fields.)
			if (field.IsLiteral) 
			{
				// Literal fields are read with a null target because const values belong to the
				// type, not to an instance.
				Object valObj = field.GetValue(null);
				if (valObj == null)
					val = null;				
				else if (field.FieldType == typeof(Char))
				{
					// 5/24/2007 - Convert chars to unsigned shorts for transport
					ushort theVal = Convert.ToUInt16((Char)valObj);
					// The char is sent as its numeric code; for example, 'A' gives "65".
					val = theVal.ToString();
				}
				else if (field.FieldType == typeof(Single))
				{
					Single v = (Single)valObj;
					// Infinity and NaN get fixed spellings instead of ToString's culture-dependent
					// symbols; finite values still use ToString.
					if (Single.IsPositiveInfinity(v)) 
						val = "Infinity";
					else if (Single.IsNegativeInfinity(v))
						val = "-Infinity";
					else if (Single.IsNaN(v))
						val = "NaN";
					else
						val = valObj.ToString();	
				}
				else if (field.FieldType == typeof(Double))
				{
					Double v = (Double)valObj;
					if (Double.IsPositiveInfinity(v)) 
						val = "Infinity";
					else if (Double.IsNegativeInfinity(v))
						val = "-Infinity";
					else if (Double.IsNaN(v))
						val = "NaN";
					else
						val = valObj.ToString();					
				}
				else
					val = valObj.ToString();
			}
			else
			{
				val = null;
			}			

			// Each FieldInfo flag adds its own string, so a field can carry several; for example,
			// a public const field gets literal, public and static.
			ArrayList mods = new ArrayList();

			if (field.IsAssembly)
			{
				mods.Add("assembly");
			}
			if (field.IsFamily)
			{
				mods.Add("protected");
			}
			if (field.IsFamilyAndAssembly)
			{
				mods.Add("familyAndAssembly");
			}
			if (field.IsFamilyOrAssembly)
			{
				mods.Add("protected"); // Java doesn't have protected-or-assembly accessibility, so map it to protected
			}
			if (field.IsInitOnly)
			{
				mods.Add("initOnly");
			}
			if (field.IsLiteral)
			{
				mods.Add("literal");
			}
			if (field.IsPrivate)
			{
				mods.Add("private");
			}
			if (field.IsPublic)
			{
				mods.Add("public");
			}
			if (field.IsSpecialName)
			{
				mods.Add("specialName");
			}
			if (field.IsStatic)
			{
				mods.Add("static");
			}

			this.modifiers = (String[])mods.ToArray(typeof(String));
		}

		/// <summary>
		/// Two descriptions are equal when field name and type name match; declaring class,
		/// modifiers and value are ignored, so same-named fields of the same type in different
		/// classes compare equal.
		/// </summary>
		public override bool Equals(Object o)
		{
			if (o == null)
			{
				return false;
			}
			if (!(o is BELTATRAFieldInfo))
			{
				return false;
			}
			BELTATRAFieldInfo info = (BELTATRAFieldInfo)o;
			if (fieldName != info.fieldName)
			{
				return false;
			}
			if (className != info.className)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Sums the hashes of the two compared strings, with null contributing 0, so equal
		/// descriptions hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			int result = 0;
			if (fieldName != null)
			{
				result += fieldName.GetHashCode();
			}
			if (className != null)
			{
				result += className.GetHashCode();
			}
			return result;
		}

		/// <summary>
		/// These entry names must match the ones read by the protected constructor.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("declaringClassName", declaringClassName, typeof(String));
			info.AddValue("fieldName", fieldName, typeof(String));
			info.AddValue("className", className, typeof(String));
			info.AddValue("modifiers", modifiers, typeof(String[]));
			info.AddValue("val", val, typeof(String));
			info.AddValue("numClassGenericParams", numClassGenericParams, typeof(Int32));
		}
    }
}
