using System;

/// <summary>
/// Prints the best move and the exact score for the board text given as the argument, e.g.
/// mono example/bin/Debug/net48/Example.exe "XXXX-XO-OXXOOOOX-OOXOOXO-OOXXO--OOOXXOO-OOXXOO--OXOOOOO-XOOOOOOO X"
/// </summary>
internal static class Program
{
    private static void Main(string[] args)
    {
        Console.WriteLine("best move: " + EndSolver.EndSolver.getBest(args[0]));
        Console.WriteLine("score: " + EndSolver.EndSolver.getBestScore(args[0]));
    }
}
