/*
 * Reports whether the process runs 64-bit by checking that IntPtr is eight bytes wide.
 */
using System;

namespace com.renrador.obrabex
{
    public abstract class X64Check
    {
        public static bool Is64Bit()
        {
            // 4 for 32-bit, 8 for 64-bit
            if (IntPtr.Size == 8)
                return true;
            return false;
        }
    }
}
