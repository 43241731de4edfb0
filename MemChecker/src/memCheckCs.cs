using System.Runtime.InteropServices;
using System;

namespace MemChecker
{
    public class DLL
    {
        /// <summary>
        /// The library loads from this fixed path on the first call of any import below.
        /// </summary>
        public const string cpp = @"C:\OpenCV\managed\OpenCV_cpp\bin\Debug\OpenCV_cpp.dll";
        private DLL() { }
    }

    // Wrapper class around the C++ memory checker
    // Not externaly accessible, but essentialy mirrors:
    //      long allocated();
    //      void print_pointers();
    //      void print_log();
    //      void turn_on(bool x);
    public class cvCheck
    {
        [DllImport(DLL.cpp, EntryPoint = "allocated")]
        internal static extern long allocated();

        [DllImport(DLL.cpp, EntryPoint = "print_pointers")]
        internal static extern string print_pointers();

        [DllImport(DLL.cpp, EntryPoint = "print_log")]
        internal static extern string print_log();

        /// <summary>
        /// By default the bool is marshalled as a 4-byte Win32 BOOL, so the native side must take a
        /// matching type.
        /// </summary>
        [DllImport(DLL.cpp, EntryPoint = "turn_on")]
        internal static extern void turn_on(bool x);

        // Actual declarations, most useful in test projects

        // Returns the amount of pointers marked, essentialy difference between new() and delete() calls.
        public static long LogAllocated() => allocated();
        // Requests the list of pointers for which some error log is provided - repeat of PrintLog for pointer only log
        public static void LogPointers() => Console.WriteLine(print_pointers());
        // Prints full log, which includes use of memory, and introduction of new errors
        public static void PrintLog()
        {
            string log = print_log();
            // A log ending in '\n' yields an empty last element, printed as a blank line.
            string[] lines = log.Split('\n');
            foreach (var line in lines)
                Console.WriteLine("{0}", line);
        }
        // Recomended use is MemoryTracking(true) at the beggining of these test and MemoryTracking(false) at the end
        public static void MemoryTracking(bool on)
        {
            // Finalizers of managed objects still awaiting collection run here, so native memory
            // they release is freed before tracking switches and is not counted against the new
            // phase.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            turn_on(on);
        }
    }
}
