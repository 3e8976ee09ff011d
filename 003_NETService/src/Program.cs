/*
 * Calls DotNetSide's start method, waits for a key press, then calls its stop method.
 */
using System;

using com.renrador.obrabex;

namespace NET_Service
{
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine(".NET Start!");

            DotNetSide.startDotNetSide();

            // Blocks until a key is pressed, keeping the process alive between the start and stop
            // calls.
            Console.ReadKey();

            DotNetSide.stopDotNetSide();
        }
    }
}
