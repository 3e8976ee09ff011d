using System;
namespace com.renrador.solmeno 
{

	/// \addtogroup libUsage
	/// @{
	/// <summary> Attribute to turn off the mapping of java enums to .net enums. GLOBAL SETTING. Attribute applies assembly or module wide.</summary>
	[AttributeUsage(AttributeTargets.Assembly  | AttributeTargets.Module, AllowMultiple = true)]
	public class NoMapEnumsAttribute : Attribute 
	{
		///<summary> Turn off mapping of java enums to .net enums.</summary>
		///<remarks> Use as such: \[NoMapEnums()] .  Using this attribute will turn off the mapping of java enums to .net enums.</remarks>

		public NoMapEnumsAttribute() 
		{
		}
	}

	///@}
}
