// Starts the game as the phone would: the game's server stand-in on its loopback address, the saved
// data folder (the first argument, else ./save), then the start menu; reads commands from stdin.
using System;
using System.IO;

public static class Program
{
    public static void Main(string[] args)
    {
        new GameServer(GameKey.apiUrl);
        Game.start(Path.GetFullPath(args.Length > 0 ? args[0] : "save"));
        Console.Write(Game.help);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.Write(Game.command(line));
        }
    }
}
