using System;

namespace com.renrador.solmeno
{
	/**@file
	   Contains class
	    com::renrador::solmeno::ThreadTrueAttribute
	 */

	/**
	 * @class ThreadTrueAttribute
	 * @brief indicates if a field value or method return value for a by-reference
	 *    class is to be treated as a "Thread True" object.
	 *
	 *AllowMultiple is set to false
	Inherited is set to true
	 */
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public class ThreadTrueAttribute : System.Attribute
	{
    /// Constructor ///
		public ThreadTrueAttribute() : base(){}
	}
}	
