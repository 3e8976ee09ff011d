using System;

namespace com.renrador.obrabex
{
	///
	/// Attribute that is used for "stamping" code to indicate that a particular assembly
	/// or module is JSharp compatable.

	[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module, AllowMultiple=false)]
	public class JSharpCompatibleAttribute : Attribute
	{	
		public JSharpCompatibleAttribute() { }
	}
}
