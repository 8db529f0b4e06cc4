// The example host: does what Unity and the phone do for the game's scripts. It builds the scene
// that is asked for, runs frames and turns typed lines into touches and button presses.
// Start: dotnet run --project example -- <Scene> [Level], then one command a line (see README).
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.WriteLine("usage: <Scene> [Level]   scenes: Game, NormalList, BigmapList, Intro");
            return;
        }
        Host.Start(args[0], args.Length > 1 ? args[1] : null);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string output = Host.Run(line);
            if (output.Length > 0)
                Console.Write(output);
        }
    }
}
