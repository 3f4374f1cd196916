// Stand-in for the game's servers (not rebuilt): the program. Started from the folder of
// settings.txt, it serves until it is killed.
using System;
using System.Threading;

internal static class Program
{
    private static void Main()
    {
        GameServer server = GameServer.Start();
        Console.WriteLine("game server stand-in: " + server.HttpAddress + " and tcp " + server.GameAddress);
        Thread.Sleep(Timeout.Infinite);
    }
}
