/*
 * An exception that carries a constants class name; InterfaceClassName cuts off its last nine
 * characters.
 */
using System;

namespace com.renrador.obrabex
{
	internal class ConstantsConflictException : Exception
	{
		private string className;

		public string ConstantsClassName 
		{
			get { return className; }
		}

		public string InterfaceClassName 
		{
			// For "FooConstants" this gives "Foo"; a name shorter than nine characters makes
			// Substring throw.
			get { return className.Substring(0,(className.Length-"Constants".Length)); }
		}

		public ConstantsConflictException(string cl) { className = cl; }
	} // end class ConstantsConflictExc
} //end namespace
