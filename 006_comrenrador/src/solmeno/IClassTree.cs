/*
 * Contract for adding classes by name and listing their supporting classes.
 */
using System;

namespace com.renrador.solmeno
{
	public interface IClassTree
	{
		void addClass(String className, bool inclSupporting);
		void addClass(String className, bool inclSupporting, bool inclNested);
		String[] printSupportingClasses();
	}
}
