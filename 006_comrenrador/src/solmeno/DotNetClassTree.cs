/*
 * Collects .NET types and orders them into one list, linearTree, in which a type is placed after a
 * matching ancestor when one is already present. Types come in by name or from a whole assembly.
 * addClass can also pull in the supporting types reachable from a type's public surface, plus its
 * nested types, and addToLinearTree inserts each one at a position chosen against the entries
 * already present. Three hashtables used as sets keep this from repeating work: classesCovered
 * holds types that were fully processed, classesInTree holds types already in the list, and
 * coreClasses names types that printSupportingClasses always adds before it turns the list into
 * names.
 */
using System;
using System.Collections;
using System.Reflection;
using com.renrador.obrabex;

namespace com.renrador.solmeno
{
    /// <summary>
    /// This is the .NET-side class tree information (supports "mirrored classes"). 
    /// </summary>
    public class DotNetClassTree : MarshalByRefObject, IClassTree
    {
        /// <summary>
        /// Used only as a set of type names; the stored true values are never read.
        /// </summary>
        private static Hashtable coreClasses;
        static DotNetClassTree()
        {
            coreClasses = new Hashtable();
            coreClasses[ "System.Object" ] = true;
            coreClasses[ "System.Type" ] = true;
        }

        /// <summary>
        /// Holds the ordered result; its order comes only from the insert positions chosen in
        /// addToLinearTree.
        /// </summary>
        private ArrayList linearTree = new ArrayList();
        /// <summary>
        /// Types passed to the Type-based addClass; a supporting type can be in linearTree without
        /// being here, so a later explicit add still processes it fully.
        /// </summary>
        private Hashtable classesCovered = new Hashtable();
        /// <summary>
        /// Names that could not be resolved, each recorded at most once.
        /// </summary>
        private ArrayList missingClasses = new ArrayList();

        /// <summary>
        /// Guards linearTree against duplicates, since a type can arrive both as a supporting type
        /// and as an explicit class.
        /// </summary>
        private Hashtable classesInTree = new Hashtable();

        /// <summary>
        /// Constructor. Creates an empty class tree.
        /// </summary>
        public DotNetClassTree()
        {

        }

        public DotNetClassTree(String assemblyFileName,
            bool skipMissingClasses)
        {
            // A null assembly is reported by throwing NullReferenceException before any type is
            // read.
            Assembly assembly = DotNetSide.getAssembly( assemblyFileName );
            if ( assembly == null )
                throw new System.NullReferenceException();
            try
            {
                Type[] types = assembly.GetTypes();
                foreach ( Type type in types )
                {
                    // IsPublic is false for nested types, so only public top-level types are added
                    // here; their public nested types still come in because this overload recurses
                    // with inclNested set to true.
                    if ( type.IsPublic )
                        addClass( type, false );
                }
            }
            catch ( System.Reflection.ReflectionTypeLoadException e )
            {
                // Reports only the first non-null loader exception, giving its type name and
                // message.
                Exception[] exceptions = e.LoaderExceptions;
                if ( exceptions.Length > 0 )
                {
                    int i = 0;
                    for ( ;i < exceptions.Length; ++i )
                    {
                        if ( exceptions[i] != null )
                            break;
                    }
                    throw new DotNetClassTreeTypeLoadException( exceptions[i].GetType().FullName + ": " + exceptions[i].Message );
                }
                else
                    throw new DotNetClassTreeTypeLoadException();
            }
        }

        /// <summary>
        /// Logs one line per slot of e.Types, and for a null slot reads LoaderExceptions at that
        /// same index.
        /// </summary>
        private static void logReflectionTypeLoadException(System.Reflection.ReflectionTypeLoadException e)
        {
            Type[] types = e.Types;
            for ( int i = 0; i < types.Length; ++i )
            {
                if ( types[ i ] != null )
                    TestLogger.logMessage( i.ToString()  + ": successfully loaded type " + types[ i ].FullName );
                else
                {
                    Exception e2 = e.LoaderExceptions[ i ];
                    TestLogger.logMessage( i.ToString() + ": unsuccessfully loaded type -- exception = " + e2.GetType().FullName );
                    TestLogger.logMessage( "\tMessage = " + e2.Message );
                }
            }
        }

        public void addClass( String className, bool inclSupporting)
        {
            addClass(className, inclSupporting, true);
        }

        public void addClass( String className, bool inclSupporting, bool inclNested)
        {
            // Adjusts generic names before the lookup; if the type is not found, the name is
            // recorded in missingClasses before MissingTypeException is thrown, so the record
            // survives even when the caller catches the exception.
            className = TypeHelper.adjustGenericClassName( className );
            Type theClass = DotNetSide.getType( className );
            if ( theClass == null )
            {
                if ( !missingClasses.Contains( className ) )
                {
                    missingClasses.Add( className );
                }
                throw new MissingTypeException( className ); 
            }
            addClass(theClass, inclSupporting, inclNested);
        }

        private void addClass(Type theClass, bool inclSupporting)
        {
            addClass(theClass, inclSupporting, true);
        }

        /// <summary>
        /// Adds theClass's supporting classes to the tree (if inclSupporting is true and the class
        /// hasn't already been added), then adds theClass itself.
        /// </summary>
        /// <param name="theClass"> the class to add </param>
        /// <param name="inclSupporting"> if true, add supporting classes, too </param>
        private void addClass(Type theClass, bool inclSupporting, bool inclNested)
        {
            // An explicitly added type is processed only once, which also ends recursion through
            // nested types.
            if ( classesCovered.ContainsKey( theClass ) )
                return;
            if ( inclSupporting)
            {
                // The supporting set contains theClass itself and comes in hashtable order, so the
                // final order still depends only on addToLinearTree.
                foreach (DictionaryEntry de in getSupportingClasses(theClass))
                {
                    addToLinearTree((System.Type)de.Key);
                }
            }
            addToLinearTree( theClass );
            // Marked only after the insert and before the nested recursion, so a nested type that
            // leads back here returns at once.
            classesCovered[ theClass ] = true;
            if (inclNested) {
                foreach (Type nestedClass in theClass.GetNestedTypes()) {
                    addClass(nestedClass, inclSupporting, inclNested);
                }
            }
        }

        private Hashtable getSupportingClasses( Type theClass )
        {
            Hashtable accum = new Hashtable();
            getSupportingClasses( theClass, accum );
            return accum;
        }

        private void getSupportingClasses( Type theClass, Hashtable accum )
        {
            if ( theClass == null )
                return;
            // Open generics are reduced to their unbound definition; a type whose FullName is null
            // after that has nothing to record, so the walk stops.
            if ( TypeHelper.isGenericTypeDefinition( theClass ) )
            {
                theClass = TypeHelper.getUnboundGenericTypeDefinition( theClass );
                if ( theClass.FullName == null )
                    return;
            }
            // Pointer, by-ref and array types are never recorded; the walk goes on with their
            // element type, so int[][] ends up at int.
            if ( theClass.IsPointer || theClass.IsByRef || theClass.IsArray )
            {
                getSupportingClasses( theClass.GetElementType(), accum );
                return;
            }
            // Stops at anything already collected or already fully processed, which cuts off
            // cycles such as a type whose method returns its own type.
            if ( accum.ContainsKey( theClass ) || classesCovered.ContainsKey( theClass ) )
                return;
            // Recorded before its members are visited, so a member that refers back to this type
            // returns at the check above.
            accum[ theClass ] = true;
            getSupportingClasses( theClass.BaseType, accum );
            // Only public members, both static and instance, contribute supporting types.
            BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;
            foreach ( Type interfaceClass in theClass.GetInterfaces() )
            {
                getSupportingClasses( interfaceClass, accum );
            }
            foreach ( FieldInfo member in theClass.GetFields( bindingFlags ) )
            {
                getSupportingClasses( member.FieldType, accum );
            }
            foreach ( PropertyInfo member in theClass.GetProperties( bindingFlags ) )
            {
                getSupportingClasses( member.PropertyType, accum );
            }
            foreach ( EventInfo member in theClass.GetEvents( bindingFlags ) )
            {
                getSupportingClasses( member.EventHandlerType, accum );
            }
            foreach ( MethodInfo member in theClass.GetMethods( bindingFlags ) )
            {
                getSupportingClasses( member.ReturnType, accum );
                foreach( ParameterInfo memberParameter in member.GetParameters() )
                    getSupportingClasses( memberParameter.ParameterType, accum ); 
            }
            foreach( ConstructorInfo constructor in theClass.GetConstructors( bindingFlags ) )
            {
                foreach( ParameterInfo memberParameter in constructor.GetParameters() )
                    getSupportingClasses( memberParameter.ParameterType, accum ); 
            }
        }

        private void addToLinearTree(Type theClass)
        {
            if (classesInTree.ContainsKey(theClass))
                return;
            classesInTree[theClass] = true;
            if (linearTree.Count == 0) 
            {
                linearTree.Add(theClass);
                return;
            }
            // Scans from the end toward the front. A non-interface type goes right after the
            // nearest interface; any type goes right after the nearest entry it derives from,
            // counting open generic definitions. Example: with [Base, IFoo], adding Derived stops
            // at IFoo and gives [Base, IFoo, Derived]; with [IFoo, Base], Derived stops at Base
            // and gives [IFoo, Base, Derived].
            for (int i = linearTree.Count - 1; i >= 0; --i)
            {
                Type checkClass = (Type)linearTree[i];
                // since we process classes from the top to the bottom, this check is cheap, usually
                // succeeding after one or two steps...
                if ( checkClass.IsInterface && !theClass.IsInterface )
                {
                    linearTree.Insert(i + 1, theClass);
                    return;
                }
                if (checkClass.IsAssignableFrom(theClass) || genericIsAssignableFrom( checkClass, theClass ))
                {
                    linearTree.Insert(i + 1, theClass);
                    return;
                }
            }
            // No match was found in the scan, so the type goes to the front; an interface with no
            // ancestor already in the list, added to [Base, IFoo], gives [IBar, Base, IFoo].
            linearTree.Insert(0, theClass);
        }


        /// <summary>
        /// IsAssignableFrom is false between an open definition such as List&lt;&gt; and a closed
        /// type built from it, so this walks subClass's base chain and compares generic definitions
        /// instead. Example: for class Foo : List&lt;int&gt;, Foo is not generic and is skipped,
        /// its base List&lt;int&gt; has definition List&lt;&gt;, and the result is true. Generic
        /// interfaces are checked only on generic classes in the chain.
        /// </summary>
        private static bool genericIsAssignableFrom( Type topClass, Type subClass )
        {
            //check to see if topClass is assignable from subClass in the world of generics
            if ( !topClass.IsGenericTypeDefinition )
                return false;
            for ( Type theClass = subClass; theClass != null; theClass = theClass.BaseType )
            {
                if ( !theClass.IsGenericType )
                    continue;
                if ( topClass == theClass.GetGenericTypeDefinition() )
                {
                    return true;
                }
                if ( topClass.IsInterface )
                {
                    foreach( Type interfaceType in theClass.GetInterfaces() )
                    {
                        if ( !interfaceType.IsGenericType )
                            continue;
                        if ( topClass == interfaceType.GetGenericTypeDefinition() )
                         {
                                return true;
                        }
                    }
                }
            }
            return false;
        }

        public String[] printSupportingClasses()
        {
            // The core names go through the same name-based addClass, and already-covered types
            // return early, so repeated calls add nothing twice.
            foreach ( String className in coreClasses.Keys )
            {
                addClass( className, false );
            }
            int count = linearTree.Count;
            String[] result = new String[count];
            for (int i = 0; i < count; ++i)
            {
                Type theClass = (Type)linearTree[i];
                // Generic definitions are written with getRawTypeString rather than FullName.
                if ( TypeHelper.isGenericTypeDefinition( theClass ) )
                {
                    result[ i ] = TypeHelper.getRawTypeString( theClass );
                }
                else
                {
                    result[ i ] = ((Type)linearTree[i]).FullName;
                }
            }
            return result;
        }
    }
}
