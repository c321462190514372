// The start of the game: does Unity's part. Loads "Menu" (and, with a mission number, that mission),
// then plays the commands read from standard input, one a line.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Start(args.Length > 0 ? int.Parse(args[0]) : (int?)null);
        var commands = new Commands(Console.Out);
        for (string line; (line = Console.ReadLine()) != null;)
        {
            commands.Run(line);
        }
    }
}
