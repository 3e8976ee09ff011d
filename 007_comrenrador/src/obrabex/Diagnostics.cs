/*
 * Prints a value to the console as an indented tree for debugging, descending into arrays and
 * BELTATRAArrayWrapper objects.
 */
using System;
using com.renrador.obrabex;

namespace com.renrador.obrabex
{
    public class Diagnostics
    {
        /// <summary>
        /// Starts the tree at indent level zero.
        /// </summary>
        public static void printArray(object value)
        {
            printArray(value, 0);
        }

        private static void printIndents(int indents)
        {
            for (int i = 0; i < indents; i++)
            {
                Console.Write('\t');
            }
        }

        /// <summary>
        /// Prints one tab per nesting level. A BELTATRAArrayWrapper prints its name, then its array one
        /// level deeper. Arrays must be one-dimensional for GetValue(i).
        /// </summary>
        private static void printArray(object value, int indents)
        {
            if (value == null)
            {
                printIndents(indents);
                Console.WriteLine("null");
                return;
            }
            // The wrapper is checked before the array test, so its name is printed and its inner
            // array appears one level deeper.
            if (value is BELTATRAArrayWrapper)
            {
                string arrayName = ((BELTATRAArrayWrapper)value).ArrayName;
                object array = ((BELTATRAArrayWrapper)value).Array;
                printIndents(indents);
                Console.WriteLine("BELTATRAArrayWrapper: arrayName = " + arrayName);
                printArray(array, indents + 1);
                return;
            }
            // Prints the array's type and length, then each element one level deeper, so in a
            // jagged array such as int[][] each inner array appears under its parent.
            if (value.GetType().IsArray)
            {
                string arrayType = value.GetType().FullName;
                int arrayLength = ((Array)value).GetLength(0);
                printIndents(indents);
                Console.WriteLine("Array: " + arrayType + ", length = " + arrayLength);
                for (int i = 0; i < arrayLength; i++)
                {
                    printArray(((Array)value).GetValue(i), indents + 1);
                }
                return;
            }
            printIndents(indents);
            // Anything else is written with Console.WriteLine, which prints its ToString text.
            Console.WriteLine(value);
        }
    }




}
