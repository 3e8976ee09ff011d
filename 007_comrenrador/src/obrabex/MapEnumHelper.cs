using System;
using System.Reflection;

namespace com.renrador.obrabex 
{

	///<summary> 
	///Helper class.  Performs the everyday checked dirty work of figuring out whether or not to map enums to .net enums.
	///</summary>
	internal class MapEnumHelper
	{
		private static bool m_mapEnums = false;
		private static bool mapEnumsCalled = false;

		private MapEnumHelper(){} //private the constructor so no one can make one
		
		internal static bool MapEnums 
		{
			get 
			{
				// The result is cached after the first read. Assemblies loaded after that do not
				// change it.
				if (mapEnumsCalled) 
				{
					return m_mapEnums; 
				}

				AppDomain dom = AppDomain.CurrentDomain;
				Assembly[] currentLoadedAssemblies = dom.GetAssemblies();

				foreach (Assembly assemb in currentLoadedAssemblies) 
				{

					// One assembly carrying NoMapEnums is enough to turn mapping off for the whole
					// AppDomain. Inherited attributes are not counted.
					object[] retObjects = assemb.GetCustomAttributes(typeof(com.renrador.solmeno.NoMapEnumsAttribute), false) ;

					if (retObjects != null && retObjects.Length > 0) 
					{
						//one of the assemblies was marked to no map enums
						m_mapEnums= false;
						mapEnumsCalled = true;
						return m_mapEnums;
					}
				}

				//No loaded assembly turned off enum mapping.  So Map.
				m_mapEnums = true;
				mapEnumsCalled = true;

				return m_mapEnums;
			}
		}

	}
}
