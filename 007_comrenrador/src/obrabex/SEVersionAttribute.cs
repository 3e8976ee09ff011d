/*
 * Marker attribute carrying no data, applicable only to assemblies.
 */
using System;

namespace com.renrador.obrabex
{
	[AttributeUsage(AttributeTargets.Assembly)]
	public class SEVersionAttribute : Attribute
	{
		public SEVersionAttribute()
		{
		}
	}
}
