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
            IntPtr input = Marshal.StringToHGlobalAnsi(str);

            sbyte* answer = Module1.getBestMove((sbyte*)input.ToPointer());
            string result = Marshal.PtrToStringAnsi((IntPtr)answer);

            Marshal.FreeHGlobal(input);
            Module1.free(answer);
            return result;
        }

        /// <summary>
        /// Uses the same conversion as getBest.
        /// </summary>
        public static unsafe string getBestScore(string str)
        {
            IntPtr input = Marshal.StringToHGlobalAnsi(str);

            sbyte* answer = Module1.getBestScorePoint((sbyte*)input.ToPointer());
            string result = Marshal.PtrToStringAnsi((IntPtr)answer);

            Marshal.FreeHGlobal(input);
            Module1.free(answer);
            return result;
        }

    }
}
