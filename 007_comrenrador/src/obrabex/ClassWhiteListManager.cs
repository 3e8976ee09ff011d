/*
 * Decides whether a .NET type may be reached from the Java side. With whitelisting off, every type
 * passes. With it on, the first check loads a built-in list of bridge and primitive types plus one
 * type name per line from a file, adding each type together with all its nested types. Later
 * checks accept listed types, System.Object and any type assignable to a listed one, and they
 * store accepted subclasses and generic constructions so the next lookup is a direct hit.
 * UseWhiteList and ClassWhiteListFile must be set before the first check, because loading runs
 * only once.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System;

namespace com.renrador.obrabex
{ 
    /// <summary>
    /// Raised when the whitelist file cannot be opened or a line cannot be read from it.
    /// </summary>
    public class DotNetClassWhiteListException : Exception
    {
        public DotNetClassWhiteListException(string message) : base(message) { }

        public DotNetClassWhiteListException() : base() { }
    }

    internal static class ClassWhiteListManager {
        /// <summary>
        /// Read by isInWhiteList outside the lock; false lets every type through.
        /// </summary>
        private static bool m_useWhiteList = false;
        internal static bool UseWhiteList
        {
            set
            {
                m_useWhiteList = value;
            }
        }

        private static string m_classWhiteListFile = null;
        internal static string ClassWhiteListFile
        {
            set
            {
                m_classWhiteListFile = value;
            }
        }

        /// <summary>
        /// Grows at run time as matching subclasses and generic types are accepted, and is touched
        /// only under classWhiteListLock.
        /// </summary>
        private static HashSet<Type> whiteListClasses = new HashSet<Type>();

        private static bool isInitialized = false;

        /// <summary>
        /// Loaded ahead of the file. A name here that does not resolve is reported on the error
        /// stream and skipped rather than treated as fatal.
        /// </summary>
        private static string[] baseWhiteListArray = new string[] {"com.renrador.obrabex.Overrides",
        "com.renrador.obrabex.DotNetCallbackIDGenerator",
        "com.renrador.obrabex.DotNetCallbackDispatcher",
        "com.renrador.obrabex.DotNetCallbackInfo",
        "com.renrador.obrabex.DotNetClassNotFoundException",
        "com.renrador.obrabex.DotNetOverrideCallInfo",
        "com.renrador.obrabex.DotNetOverrideManager",
        "com.renrador.obrabex.DotNetOverrideResultInfo",
        "com.renrador.obrabex.LicenseQuery",
        "com.renrador.obrabex.TargetReporter",
        "com.renrador.solmeno.DotNetClassInfo",
        "com.renrador.transaction.DotNetDependentTM",
        "QuadeTra.BELTATRAWrapper",
        "com.renrador.obrabex.DotNetClassWhiteListException",
        "com.renrador.obrabex.ArgConverter",
        "com.renrador.obrabex.OverridesInternal",
        "System.Type",
        "System.String",
        "System.Int32",
        "System.Int16",
        "System.Int64",
        "System.Single",
        "System.Double",
        "System.Boolean",
        "System.Char",
        "System.Byte",
        "System.SByte",
        "System.UInt16",
        "System.UInt32",
        "System.UInt64"
        };

        private static readonly object classWhiteListLock = new object();

        private static void initClassWhiteListManager()
        {
            if (isInitialized)
            {
                return;
            }
            // The flag is set before loading, so a load that throws is not retried, and later
            // checks use whatever types were added before the failure.
            isInitialized = true;

            if (m_useWhiteList)
            {
                // Read in base whitelist array
                foreach (string className in baseWhiteListArray)
                {
                    Type theClass = ArgConverter.getType(className, false);
                    if (theClass == null)
                    {
                        Console.Error.WriteLine("Unable to load class " + className + " into class whitelist.");
                        continue;
                    }
                    addClasses(theClass);
                }

                string line;

                // Read in whitelist file
                System.IO.StreamReader file;
                try
                {
                    file = new System.IO.StreamReader(m_classWhiteListFile);
                }
                catch (Exception e)
                {
                    throw new DotNetClassWhiteListException("Could not read whitelist file " + m_classWhiteListFile + ". " + e.Message);
                }
                
                try
                {
                    while ((line = file.ReadLine()) != null)
                    {
                        line = line.Trim();
                        // Lines are trimmed first, so an indented "#" still marks a comment.
                        if (line.StartsWith("#")) //comment lines 
                        {
                            continue;
                        }

                        Type theClass = ArgConverter.getType(line, false);
                        if (theClass == null)
                        {
                            Console.Error.WriteLine("Unable to load class " + line + " into class whitelist.");
                            continue;
                        }
                        addClasses(theClass);
                    }
                }
                catch (IOException e)
                {
                    throw new DotNetClassWhiteListException("Could not read line from whitelist file " + m_classWhiteListFile + ". " + e.Message);
                }
            }
            else
            {
                Console.WriteLine("Class whitelisting is not being used");
            }
        }

        /// <summary>
        /// Adds the type and, recursively, its public and non-public nested types, so listing an
        /// outer class also admits its inner classes.
        /// </summary>
        private static void addClasses(Type theClass)
        {
            whiteListClasses.Add(theClass);
            Type[] innerClasses = theClass.GetNestedTypes(BindingFlags.NonPublic | BindingFlags.Public);
            foreach (Type inner in innerClasses)
            {
                addClasses(inner);
            }
        }

        internal static bool isInWhiteList(Type theClass)
        {
            
            // With whitelisting off, the check returns before taking the lock or loading any list.
            if (!m_useWhiteList)
            {
                return true;
            }

            lock (classWhiteListLock)
            {
                initClassWhiteListManager();
                
                if (whiteListClasses.Contains(theClass))
                {
                    return true;
                }
                // System.Object passes even though it is not in the base list.
                if (theClass.FullName.Equals("System.Object"))
                {
                    return true;
                }
                // A generic type whose name ends in _javaOverrides is decided here alone. It
                // passes only if its direct base type is a whitelisted generic type, and it never
                // reaches the subclass or generic-definition checks below.
                if (theClass.IsGenericType || theClass.IsGenericTypeDefinition) //addresses generics whitelisting
                {
                    //if ends with _javaOverrides, then, for all whiteList classes = genericTypes, the typeDef == theClass.BaseType then yes is whiteListed
                    if (theClass.FullName.EndsWith("_javaOverrides"))
                    {
                        foreach (Type whiteListType in whiteListClasses)
                        {
                            if (whiteListType.IsGenericType || whiteListType.IsGenericTypeDefinition)
                            {
                                if (theClass.BaseType == whiteListType)
                                {
                                    // Adding to the set inside its own foreach is followed at once
                                    // by return, so the enumerator is never advanced after the
                                    // change.
                                    addClasses(theClass);
                                    return true;
                                }
                            }

                        }
                        return false;
                    }

                }
                // Add any subclasses dynamically
                foreach (Type whiteListType in whiteListClasses)
                {
                    // Any type deriving from or implementing a listed type passes and is cached;
                    // for example, a subclass of a listed class is added here on its first check.
                    if (whiteListType.IsAssignableFrom(theClass))
                    {
                        addClasses(theClass);
                        return true;
                    }
                }

                //checks for the definition of the class to be whiteListed
                if (theClass.IsGenericType && !theClass.IsGenericTypeDefinition)
                {
                    // A constructed generic such as List<int> is judged by its definition List<>
                    // through a recursive call that re-enters the same lock. On success, both the
                    // constructed type and the definition are stored.
                    bool result = isInWhiteList(theClass.GetGenericTypeDefinition());
                    if (result)
                    {
                        addClasses(theClass);
                        whiteListClasses.Add(theClass.GetGenericTypeDefinition());
                    }
                    return result;
                }
                Console.Error.WriteLine("Attempt to access class " + theClass.FullName + ", which is not in whitelist.");
                return false;
            }

        }

    }
}
