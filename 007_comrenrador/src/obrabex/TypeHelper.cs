/*
 * Static helpers that convert between generic type names written in backtick-arity form and Type
 * objects. The string helpers detect a generic definition from a name, count its parameters, and
 * rewrite "__" and angle-bracket names into backtick arity. The Type helpers test for generics
 * with a cached answer, build a raw name stripped of type arguments, and find a common base class
 * for a series of objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Reflection;
using System.Reflection.Emit;
using System.Diagnostics.CodeAnalysis;

using System.Text;

namespace com.renrador.obrabex
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	public abstract class TypeHelper
    {
        /// <summary>
        /// Caches isGenericTypeDefinition(Type) answers per element type, false answers included;
        /// entries are never removed.
        /// </summary>
        static Hashtable genericTypeCache = new Hashtable();

        /// <summary>
        /// The IsGenericTypeDefinition property is relatively new, so must use reflection to 
        /// see if it's available
        /// </summary>
        private static System.Reflection.PropertyInfo m_IsGenericTypeDefinition = null;
        private static System.Reflection.PropertyInfo m_HasGenericArguments = null;
        /// <summary>
        /// Both properties are looked up by name once; if either is missing,
        /// isGenericTypeDefinition(Type) answers false for every type.
        /// </summary>
        static TypeHelper()
        {
            m_IsGenericTypeDefinition = typeof(System.Type).GetProperty("IsGenericTypeDefinition");
            m_HasGenericArguments = typeof(System.Type).GetProperty("ContainsGenericParameters");
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public static bool isGenericTypeDefinition(String className)
        {

            // A backtick counts only when it comes after the last '+', so the innermost nested
            // name must carry the arity: "Outer+Inner`1" is true, "Outer`1+Inner" is false.
            int bktIndex = className.LastIndexOf('`');
            int nestIndex = className.LastIndexOf('+');

            if (bktIndex != -1)
            {
                if (nestIndex == -1)
                    return true;
                else
                {
                    if (nestIndex < bktIndex)
                        return true;
                }
            }

            return false;
        }

        public static bool isGenericTypeDefinition(Type theType)
		{
			if ((m_IsGenericTypeDefinition == null) || ( m_HasGenericArguments == null))
				return false;
			// Array levels are peeled off first, so an array of a generic type is judged by its
			// element type.
			while (theType.IsArray) //If type is an array, we should check the element type.
				theType = theType.GetElementType();

			object check = genericTypeCache[theType];
            if (check != null)
                return (bool)check;
            bool result = (bool)m_IsGenericTypeDefinition.GetValue(theType, System.Type.EmptyTypes) ||
                (bool) m_HasGenericArguments.GetValue(theType, System.Type.EmptyTypes);
            if (!result) { //Since FCL 4768 IsGenericTypeDefinition and ContainsGenericParameters return false for System.List<> which are not closed.
                // Besides the two properties, a null FullName or any backtick in FullName gives
                // true, so a closed List<int>, whose FullName contains "List`1", is reported true
                // as well.
                if ((theType.FullName == null) || (theType.FullName.IndexOf('`') != -1))
                {
                    result = true;
                }
            }
            genericTypeCache[theType] = result;
            return result;
		} 
			
			
        /// <summary>
        /// Builds a generic type's name without type arguments, e.g. List&lt;int&gt; gives
        /// "System.Collections.Generic.List`1". A generic parameter is replaced by its first
        /// constraint, or System.Object when it has none, and an array recurses on its element
        /// type. Any other type reaches the final throw.
        /// </summary>
        public static String getRawTypeString(Type theTypeInput)
        {
            // strip out the "&" for ref and out params
            Type inType;
            // A by-ref type's Name ends in '&'; its element type is used so ref and out parameters
            // resolve like the plain type.
            if (theTypeInput.Name.EndsWith("&") && theTypeInput.GetElementType() != null)
                inType = theTypeInput.GetElementType();
            else
                inType = theTypeInput;
            if (inType.IsGenericType)
            {
                String s;
                String name = inType.Name;
                Type theDT = inType.DeclaringType;
                // A nested generic is named through its declaring type joined with '+'; when that
                // type's FullName is null it is resolved recursively.
                if (theDT != null)
                {
                    String dts = theDT.FullName;
                    if (dts == null)
                        dts = getRawTypeString(theDT);
                    s= dts + "+" + name;
                }
                else
                {
                    String theNamespace = inType.Namespace;
                    if (theNamespace == null)
                        s = name;
                    else
                        s = theNamespace + "." + name;
                }

                // strip off type parameters
                int index = s.IndexOf('[');
                // Everything from the first '[' on is dropped, removing any type-argument list
                // carried in the declaring type's FullName.
                if (index >= 0)
                    return (s.Substring(0,index));
                return (s);
            }
            
            if (inType.IsGenericParameter)
            {
                Type [] tcs = inType.GetGenericParameterConstraints();
                if (tcs.Length == 0)
                    return "System.Object";
                if (tcs [0].IsGenericType || tcs [0].IsGenericParameter)
                    return getRawTypeString(tcs [0]);
                return tcs [0].FullName;
            }

            if (inType.IsArray)
            {
                int rank = inType.GetArrayRank();
                // A rank-2 array of List<int> gives "System.Collections.Generic.List`1[,]"; a
                // non-generic element type still throws.
                return getRawTypeString(inType.GetElementType()) + getBracketString(rank);
            }
            
            throw new BELTATRAGenericException();

        }

        /// <summary>
        /// Emits rank minus one commas between brackets: rank 1 gives "[]", rank 3 gives "[,,]".
        /// </summary>
        private static String getBracketString(int rank)
        {
            StringBuilder builder = new StringBuilder("[");
            for (int i = 0; i < rank-1; i++)
                builder.Append(',');
            builder.Append(']');

            return builder.ToString();
        }

			
			
        /// <summary>
        /// Parses the digits after the last backtick, stopping at a '+' that follows it:
        /// "Dictionary`2" gives 2 and "Outer`1+Inner" gives 1; text that is not a number makes
        /// Int32.Parse throw FormatException.
        /// </summary>
        public static int numGenericParams (String className)
        {
            int bktIndex = className.LastIndexOf('`');
            int nestIndex = className.LastIndexOf('+');

            int result = 0;

            if (bktIndex == -1)
                return 0;

            if (nestIndex == -1 || nestIndex < bktIndex)
            {
                String s = className.Substring(bktIndex+1);
                result = Int32.Parse(s);
            }
            else
            {
                String s = className.Substring(bktIndex+1,nestIndex-bktIndex-1);
                result = Int32.Parse(s);
            }

            return result;
        }

        public static Type getUnboundGenericTypeDefinition(Type theClass)
        {
            if (theClass.IsGenericType)
                return theClass.GetGenericTypeDefinition();
            return theClass;
        }

        /// <summary>
        /// Rewrites "Map&lt;K,V&gt;" to "Map`2" and "List__1" to "List`1". The second Replace
        /// restores "__" directly after a dot, so "ns.__X" passes through unchanged.
        /// </summary>
        public static String adjustGenericClassName(String className)
        {
            // change "__" to "`"
            String newString = className.Replace("__","`");
            // there is a hack for "." + "`" to "." + "__"
            newString = newString.Replace(".`",".__");

            // now we have to go through the string to add the arity 
            int bracketIndex = newString.IndexOf('<');
            // Each pass replaces the first '<' group, so the loop ends once no '<' remains.
            while (bracketIndex != -1)
            {
                newString = adjustBracketStyle(newString, bracketIndex);
                bracketIndex = newString.IndexOf('<');
            }

            return (newString);
        }

        /// <summary>
        /// Throws when no '&gt;' follows bracketIndex. The arity is one plus the commas between the
        /// brackets, whose contents are dropped: "A&lt;B,C&gt;x" becomes "A`2x".
        /// </summary>
        private static String adjustBracketStyle(String className, int bracketIndex)
        {
            int closeBracketIndex = className.IndexOf('>',bracketIndex);
            if (closeBracketIndex == -1)
                throw new BELTATRAGenericException();
            // the count
            int count = 1;
            int i;
            for (i = bracketIndex; i < closeBracketIndex; i++)
                if (className[i] == ',')
                    count++;

            String cs = className.Substring(0, bracketIndex);
            String cs2;
            if (closeBracketIndex+1 == className.Length)
                cs2 = "";
            else
                cs2 = className.Substring(closeBracketIndex+1);

            return (cs + '`' + count + cs2);

        }

		/// <summary>
		/// Folds objects into a bound: a null object leaves it unchanged, and the first non-null
		/// object sets it to that object's type. After that the bound widens only along the
		/// base-class chain of the current bound, ignoring interfaces. A bound of
		/// ArgumentNullException plus an ArgumentException gives ArgumentException; a bound of
		/// String plus an Int32 climbs to Object.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		internal static Type computeTypeUpperBound(Type upperBoundSoFar, Object newObj)
		{
			if (newObj == null)
				return upperBoundSoFar;
			if (upperBoundSoFar == null)
				return (newObj.GetType());

			Type testThing = upperBoundSoFar;
			if (testThing.IsInstanceOfType(newObj))
				return testThing;

			// what's implemented now:
			//  if all things are in the same subtree, we'll get 
			//  the correct upper bound.
			// Otherwise, we'll get object :(
			while ((testThing = testThing.BaseType) != null)
				if (testThing.IsInstanceOfType(newObj))
					return testThing;

			// final answer :(
			return typeof(Object);
		}

		/// <summary>
		/// Asks ArgConverter.getType for the one-dimensional array type named by the element's
		/// FullName plus "[]".
		/// </summary>
		internal static Type makeArrayType(Type elemType)
		{
			String typeString = elemType.FullName + "[]";
			return ArgConverter.getType(typeString);
		}

    }
}
