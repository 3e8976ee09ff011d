using System;
using System.Text;
using com.renrador.obrabex;

namespace com.renrador.solmeno
{
    public abstract class NestedClassConverter
    {
        private NestedClassConverter() { }

        /// <summary>
        /// With doFilter, a "beltatra" prefix is added to java./javax. names in J#-compatible mode.
        /// Without doFilter, that prefix is stripped instead. Nested-type '+' becomes '$' either
        /// way, for example "A+B" becomes "A$B".
        /// </summary>
        public static String javaFullName(String dotNetFullName, bool doFilter)
        {
            if (doFilter)
            {
                if (ObjectHelper.IsJSharpCompatible && (dotNetFullName.StartsWith("java.") || dotNetFullName.StartsWith("javax.")))
                {
                    dotNetFullName = "beltatra" + dotNetFullName;
                }
            }
            else
            {
                if (dotNetFullName.StartsWith("jnbjava.") || dotNetFullName.StartsWith("jnbjavax."))
                {
                    // Substring(3) removes the three characters "beltatra".
                    dotNetFullName = dotNetFullName.Substring(3);
                }
            }

            if (dotNetFullName.IndexOf('+') != -1)
            {
                return dotNetFullName.Replace('+', '$');
            }
            else
            {
                return dotNetFullName;
            }
        }

        public static String javaFullName(String dotNetFullName)
        {
            return javaFullName(dotNetFullName, false);
        }

        public static String dotNetFullName(String javaFullName)
        {
            return dotNetFullName(javaFullName, true);
        }

        /// <summary>
        /// Reverses javaFullName. ObjectHelper may fail type initialisation in contexts where it is
        /// unavailable, and that case is skipped.
        /// </summary>
        public static String dotNetFullName(String javaFullName, bool gettingJavaType)
        {
            // type-related method calls -- if we are using the Java.NET adapter,
            // change strings java... to jnbjava
            try
            {
                if (ObjectHelper.IsJSharpCompatible)
                {
                    if (javaFullName.StartsWith("java.") || javaFullName.StartsWith("javax."))
                    {
                        javaFullName = "beltatra" + javaFullName;
                    }
                }
            }
            catch (TypeInitializationException)
            {
                // this means we are in the BELTATRAMapper
                // no need to worry then, ObjectHelper doesnt exist, and there will be no Java.NET adapter here
            }

            if (gettingJavaType)
            {
                // change double underscores to backticks
                javaFullName = javaFullName.Replace("__", "`");
                // Undoes the backtick change where "__" began a name segment, for example ".__x"
                // stays ".__x".
                javaFullName = javaFullName.Replace(".`", ".__");
            }

            // get rid of double dollars
            StringBuilder javaFullNameBuilder = new StringBuilder(removeDoubleDollarSigns(javaFullName));
            // Indexes are taken from the original string, which matches the builder only because
            // removeDoubleDollarSigns returns its input unchanged.
            int stop = javaFullNameBuilder.Length - 1;

            // change every single dollar sign unless its the first or last character
            // also, the character to the right of the dollar sign must not be a digit
            for (int i = javaFullName.IndexOf('$');
                     i != -1;
                         i = javaFullName.IndexOf('$', i + 1))
            {
                if (i == stop)
                {
                    break;
                }

                // A '$' at index 0 is kept, and so is one followed by a digit, since that marks an
                // anonymous class. For example "A$B" becomes "A+B", while "A$1" is left as it is.
                if (i != 0 && !char.IsDigit(javaFullName, i + 1))
                {
                    javaFullNameBuilder[i] = '+';
                }
            }

            String dotNetName = javaFullNameBuilder.ToString();

            // handle generics -- rename parameterizedType_javaClass to parameterizedType.javaClass
            int indexOfOpeningAngleBracket = dotNetName.IndexOf('<');
            while (indexOfOpeningAngleBracket != -1)
            {
                // Only generics at the start or straight after a '+' are rewritten. The first
                // backtick before the next '+' is turned back into "__".
                if (indexOfOpeningAngleBracket == 0 || dotNetName[indexOfOpeningAngleBracket - 1] == '+')
                {
                    int newIndex = dotNetName.IndexOf('+', indexOfOpeningAngleBracket);
                    int indexOfTick = dotNetName.IndexOf('`', indexOfOpeningAngleBracket);
                    if (indexOfTick != -1)
                    {
                        if (newIndex == -1 || indexOfTick < newIndex)
                        {

                            dotNetName = dotNetName.Substring(0, indexOfTick)
                                + "__"
                                + dotNetName.Substring(indexOfTick + 1);
                        }
                    }
                }
                indexOfOpeningAngleBracket = dotNetName.IndexOf('<', indexOfOpeningAngleBracket + 1);
            }

            return dotNetName;
        }

        /// <summary>
        /// Currently returns the name unchanged.
        /// </summary>
        internal static String removeDoubleDollarSigns(String className)
        {
            return className;
        }
    }
}
