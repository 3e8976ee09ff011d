using System;
using System.Collections.Generic;
using com.renrador.obrabex;

namespace com.renrador.solmeno
{
	/// <summary>
	/// This class is used to load .NET assemblies in a separate AppDomain.
	/// </summary>
	public class DotNetAssemblies : MarshalByRefObject
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public DotNetAssemblies()
		{

		}

		/// <summary>
		/// Loads one or more assemblies given their full file names, and returns an array describing
		/// any problems that were found during loading.
		/// </summary>
		/// <param name="assemblyNames"> The (full) file names of the assemblies. </param>
		/// <returns> An string array describing  problems that were found. </returns>
		public String[] loadAssemblies(String[] assemblyNames)
		{
			// Because this is a MarshalByRefObject, calls from another domain run in the domain
			// where this object was created, so the assemblies load there.
			return DotNetSide.loadAssemblies(assemblyNames);
		}

		

		/// <summary>
		/// Given the file name of a .NET assembly, returns the list of class names in the file.
		/// </summary>
		/// <param name="assemblyName"> The name of the file containing the assembly. </param>
		/// <returns> A list of the classes contained in the assembly. </returns>
		public List<String> getClassNames(String assemblyName)
		{
			// The list is returned to the caller's domain as a serializable value.
			return DotNetSide.getClassNames(assemblyName);
		}
	}
}
