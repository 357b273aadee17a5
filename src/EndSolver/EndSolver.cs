namespace EndSolver
{
    using System;
    using System.Runtime.InteropServices;

    public class EndSolver
    {
        /// <summary>
        /// The solver reads a null-terminated ANSI string from unmanaged memory, so the input is
        /// copied there. The returned native text is copied into a managed string.
        /// </summary>
        public static unsafe string getBest(string str)
        {
            IntPtr p = Marshal.StringToHGlobalAnsi(str);
            void* p2 = Module1.malloc(100);
            void* p3 = Module1.malloc(100);

            return Marshal.PtrToStringAnsi((IntPtr)Module1.getBestMove((sbyte*)p.ToPointer()));
        }

        /// <summary>
        /// Uses the same conversion as getBest.
        /// </summary>
        public static unsafe string getBestScore(string str)
        {
            IntPtr p = Marshal.StringToHGlobalAnsi(str);
            void* p2 = Module1.malloc(100);
            void* p3 = Module1.malloc(100);

            return Marshal.PtrToStringAnsi((IntPtr)Module1.getBestScorePoint((sbyte*)p.ToPointer()));
        }

    }
}
