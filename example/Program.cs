// The start: loads the game's scene and runs it from commands typed on standard input.
// Usage: Example [--prefs FILE] [--seed N]
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        string prefs = "playerprefs.prefs";
        int? seed = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--prefs") prefs = args[i + 1];
            else if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
        }

        Host.Launch(prefs, seed);
        string line;
        while ((line = Console.ReadLine()) != null)
            Host.Execute(line);
        Host.Quit();
    }
}
