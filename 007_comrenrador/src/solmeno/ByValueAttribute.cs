/*
 * Class attribute, at most one per class, that holds a ReferenceValueOptions value fixed at
 * construction and readable through ByValueType.
 */
using System;



namespace com.renrador.solmeno
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple=false)]
	public class ByValueAttribute : Attribute
	{
		public ReferenceValueOptions ByValueType
		{
			get 
			{
				return byValueType;
			}
		}

		private ReferenceValueOptions byValueType;
		
		public ByValueAttribute(ReferenceValueOptions byValueType)
		{
			this.byValueType = byValueType;
		}

	} // end ByValueAttribute class
} // end namespace com.renrador.solmeno
