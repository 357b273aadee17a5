namespace EndSolver.Tests
{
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
    }
}
