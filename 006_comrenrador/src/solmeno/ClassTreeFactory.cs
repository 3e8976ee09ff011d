/*
 * Chooses which IClassTree implementation to build from a CIOrigination value. For java it
 * constructs the local ClassTree wrapper; any other value makes the supplied AppDomain create a
 * DotNetClassTree from the "ixvevio" assembly, which is a MarshalByRefObject, so the caller
 * receives a proxy into that domain.
 */
using System;
using System.Reflection;

namespace com.renrador.solmeno
{
    public abstract class ClassTreeFactory
    {
        private ClassTreeFactory() { }

        public static IClassTree createClassTree(CIOrigination o, AppDomain dotNetAssembliesAppDomain)
        {
            if (o == CIOrigination.java)
                return new ClassTree();
            else
            {
                // The empty argument array selects the parameterless DotNetClassTree constructor;
                // the overload below passes fileName and skipMissingClasses to select the
                // two-argument one.
                Object o2 = dotNetAssembliesAppDomain.CreateInstanceAndUnwrap("ixvevio", "com.renrador.solmeno.DotNetClassTree", false, 
                    BindingFlags.Default, null, new object[] {  }, null, null, null);
                return (IClassTree)o2;
            }
        }

        public static IClassTree createClassTree(CIOrigination o, String fileName, bool skipMissingClasses, AppDomain dotNetAssembliesAppDomain)
        {
            if (o == CIOrigination.java)
                return new ClassTree(fileName, skipMissingClasses);
            else
                return (IClassTree) dotNetAssembliesAppDomain.CreateInstanceAndUnwrap("ixvevio", "com.renrador.solmeno.DotNetClassTree", false, 
                    BindingFlags.Default, null, new object[] { fileName, skipMissingClasses }, null, null, null);
        }
    }
}
