namespace EndSolver.Tests
{
    using System;
    using System.Runtime.InteropServices;
    using Xunit;

    /// <summary>
    /// Expected answers come from ../shared/positions.txt (exhaustive search).
    /// </summary>
    public class EndSolverTests
    {
        private const string FiveEmpties = "XXXX-XO-OXXOOOOX-OOXOOXO-OOXXO--OOOXXOO-OOXXOO--OXOOOOO-XOOOOOOO X";

        [Fact]
        public void GetBestGivesTheBestMove()
        {
            Assert.Equal("h1", EndSolver.getBest(FiveEmpties));
        }

        [Fact]
        public void GetBestScoreGivesTheExactScore()
        {
            Assert.Equal("34", EndSolver.getBestScore(FiveEmpties));
        }

        [Theory]
        [InlineData("XXXXXXO-OXXXXOOXXOXXOOOXXXOOXXOXXXOOXOOXXOXOXXOXXOOXXOOXXOXXXXXX X", "h1", "24")] // 1 empty
        [InlineData("ooooooxoooxxxxxooxooxoxooxxxoxxoooooxoxoooooooxoo-o-oooooooooooo x", "d7", "-10")] // 2, lower case
        [InlineData("OOOOOOO-OXOXXOO-OXXXXOOOOXXOOOXOOXXXOOOXOOXXOO-XOXO-OX-----O--X- X", "c8", "-16")] // 10, PVS_deep
        [InlineData("OOXXXXXXOOOXXXXOOOOOXXOOOOXOOOOOOOOXOXXOOOXXXXXXOOOO-X-XXOOOOX-- X", "ps", "-30")] // pass at the root
        [InlineData("--XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXOOXXX O", "--", "-60")] // game over
        public void SolvesEachKindOfPosition(string board, string move, string score)
        {
            Assert.Equal(move, EndSolver.getBest(board));
            Assert.Equal(score, EndSolver.getBestScore(board));
        }

        /// <summary>
        /// Heap bytes in use, from glibc, which Mono uses for the solver's malloc and for the
        /// marshalled input. Only uordblks is read.
        /// </summary>
        private struct MallInfo2
        {
            public UIntPtr arena, ordblks, smblks, hblks, hblkhd, usmblks, fsmblks, uordblks, fordblks, keepcost;
        }

        [DllImport("libc")]
        private static extern MallInfo2 mallinfo2();

        [Fact]
        public void RepeatedCallsFreeTheirNativeMemory()
        {
            EndSolver.getBest(FiveEmpties);
            EndSolver.getBestScore(FiveEmpties);
            long least = long.MaxValue;

            // Other threads of the test host allocate now and then, so the least growth of ten rounds counts.
            for (int round = 0; round < 10; round++) {
                ulong before = (ulong)mallinfo2().uordblks;
                for (int i = 0; i < 10; i++) {
                    EndSolver.getBest(FiveEmpties);
                    EndSolver.getBestScore(FiveEmpties);
                }
                least = Math.Min(least, (long)((ulong)mallinfo2().uordblks - before));
            }
            // A call leaks 32 bytes or more while the input or the answer stays allocated.
            Assert.True(least < 320);
        }
    }
}
