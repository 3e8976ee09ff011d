/*
 * Marker attribute for assemblies only, carrying no data or arguments.
 */
namespace com.renrador.obrabex {
	using System;

	[AttributeUsage(AttributeTargets.Assembly)]
	public class ExpressVersionAttribute : Attribute {
		public ExpressVersionAttribute() {
		}
	}
}
