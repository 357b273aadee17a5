namespace EndSolver
{
    using System;
    using System.Runtime.InteropServices;

    public class EndSolver
    {
        /// <summary>
        /// The solver reads a null-terminated ANSI string from unmanaged memory, so the input is
        /// copied there. The returned native text is copied into a managed string, then all native
        /// memory is freed.
        /// </summary>
        public static unsafe string getBest(string str)
        {
            IntPtr p = Marshal.StringToHGlobalAnsi(str);

            sbyte* answer = Module1.getBestMove((sbyte*)p.ToPointer());
            string result = Marshal.PtrToStringAnsi((IntPtr)answer);

            Marshal.FreeHGlobal(p);
            Module1.free(answer);
            return result;
        }

        /// <summary>
        /// Uses the same conversion as getBest.
        /// </summary>
        public static unsafe string getBestScore(string str)
        {
            IntPtr p = Marshal.StringToHGlobalAnsi(str);

            sbyte* answer = Module1.getBestScorePoint((sbyte*)p.ToPointer());
            string result = Marshal.PtrToStringAnsi((IntPtr)answer);

            Marshal.FreeHGlobal(p);
            Module1.free(answer);
            return result;
        }

    }
}
