/*
 * Treats a type as primitive only when it is neither IntPtr nor UIntPtr.
 */
using System;

namespace com.renrador.obrabex
{
    internal static class TypeExtensions
    {
        public static bool IsPrimitiveNotPtr(this Type t)
        {
            return t.IsPrimitive && t != typeof(IntPtr) && t != typeof(UIntPtr);
        }
    }
}
