using System;
using System.Collections;
using System.Security.Permissions;
using com.renrador.obrabex;

namespace com.renrador.solmeno
{
	/// <summary> This class allows legal member identifiers to be found.
	/// </summary>
	public abstract class BELTATRAMemberHelper
	{
		//a hashtable containing C# classes that are known to BELTATRAConstants.  
		//It is used when checking for undefined identifiers.
		static readonly private Hashtable standardClasses;

		/// <summary>
		/// Only the boxed primitive and string type names count as standard; any other type must be
		/// present in the proxy table.
		/// </summary>
		static BELTATRAMemberHelper()
		{
			//initialize C# classes table
			standardClasses = new Hashtable();
			
			standardClasses.Add("System.Int32", null);
			standardClasses.Add("System.Int16", null);
			standardClasses.Add("System.Byte", null);
			standardClasses.Add("System.Int64", null);
			standardClasses.Add("System.SByte", null);
			standardClasses.Add("System.Single", null);
			standardClasses.Add("System.Double", null);
			standardClasses.Add("System.UInt16", null);
			standardClasses.Add("System.UInt32", null);
			standardClasses.Add("System.UInt64", null);
			standardClasses.Add("System.Boolean", null);
			standardClasses.Add("System.Char", null);
			standardClasses.Add("System.String", null);
		}
      		
		/// <summary> This method returns true if and only if all the Strings in paramClasses
		/// are either Java or C# classes that are known to ObraBex.
		/// This includes all the primitive java and C# types, java.lang.Object, java.lang.String,
		/// and all Java and C# classes for which at least one methods has been found.
		/// </summary>
		public static bool refersToExistingClasses(Hashtable proxyClasses, String[] paramClasses)
		{
			// An empty array counts as referring to existing classes and yields true.
			foreach(String paramClass in paramClasses)
			{
				if (!isIn(proxyClasses, paramClass) && !isIn(standardClasses, paramClass))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Array suffixes are stripped before lookup, so "System.Int32[][]" is checked as
		/// "System.Int32". A null s throws.
		/// </summary>
		internal static bool isIn(Hashtable strTable,String s)
		{
			int dim = s.IndexOf('[');			
			String nameToBeChecked = s;
			if (dim != -1)
			{
				nameToBeChecked = nameToBeChecked.Substring(0, dim);
			}
			return strTable.Contains(nameToBeChecked);
		}
	}
}
