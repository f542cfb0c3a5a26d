// Stand-in for the Unity player's start: `host [--data DIR]` runs the game from its first scene and reads the
// player's actions from standard input, one a line, until `quit`, the end of input or the game's own quit.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string dataDir = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length)
            {
                dataDir = args[++i];
            }
            else
            {
                Console.Error.WriteLine("usage: host [--data DIR]");
                return 2;
            }
        }

        Game.Start(dataDir);
        string line;
        while (!Driver.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Console.Write(Game.Do(line));
        }
        return 0;
    }
}
