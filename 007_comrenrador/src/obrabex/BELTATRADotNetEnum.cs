using System;
using System.Data;
using System.Runtime.Serialization;
using com.renrador.solmeno;

namespace com.renrador.obrabex
{
	/// <summary>
	/// A class for representing .NET enumerations in a non-.NET environment.
	/// </summary>
	[Serializable]
	public class BELTATRADotNetEnum : ISerializable
	{
		public string enumClassName;
		public string enumValue;

		/// <summary>
		/// Constructor that takes the class name and the enumerated value (as a string) as arguments.
		/// </summary>
		public BELTATRADotNetEnum(string enumClassName, string enumValue)
		{
			// The class name is normalized through NestedClassConverter each time it is set, in
			// both directions across the boundary.
			this.enumClassName = NestedClassConverter.dotNetFullName(enumClassName, false);
			this.enumValue = enumValue;
		}

		/// <summary>
		/// Constructor that takes a .NET enumeration as an argument and saves the class name and the string value.
		/// </summary>
		public BELTATRADotNetEnum(System.Enum theEnum)
		{
			enumClassName = NestedClassConverter.dotNetFullName(theEnum.GetType().FullName, false);
			// ToString gives the member name, or for combined flags a comma-separated list, and
			// Enum.Parse in getEnum accepts both.
			enumValue = theEnum.ToString();
		}

		/// <summary>
		/// Convert this object back to a .NET enumeration.
		/// </summary>
		public object getEnum()
		{
			// Falls back to ObjectHelper when ArgConverter cannot resolve the name; an unresolved
			// type makes Enum.Parse throw.
			Type eType = ArgConverter.getType(enumClassName, false);
			if (eType == null)
			{
				eType = ObjectHelper.getType(enumClassName);
			}
			return Enum.Parse(eType, enumValue);
		}

		/// <summary>
		/// This constructor is what is still needed for serialization using the ISerializable interface that is supported
		/// by all platforms. This object is serialized to ALL platforms.
		/// </summary>
		protected BELTATRADotNetEnum(SerializationInfo info, StreamingContext context)
		{
			// The received name is normalized the same way as in the public constructors.
			enumClassName = NestedClassConverter.dotNetFullName(info.GetString("enumClassName"), false);
			enumValue = info.GetString("enumValue");
		}

        	/// <summary>
		/// This is the method from the ISerializable interface that is supported by all platforms. It is the .NET-free
		/// version of serialization and thus must be included for this object to be serializable.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context) 
		{
			info.AddValue("enumClassName", enumClassName, typeof(System.String));
			info.AddValue("enumValue", enumValue, typeof(System.String));
		}
	}
}
