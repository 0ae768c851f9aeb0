// Starts the game as Unity would on launch: loads scene 0, runs frames at 30 per second for the
// seconds given on the command line (10 by default) or until the game quits, then quits, which saves.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10;
        Launcher.Launch();
        Launcher.RunRealTime(seconds);
        if (!Application.quitRequested) Host.Quit();
        Console.WriteLine($"Ran {seconds} s; exceptions logged: {Host.ExceptionCount}");
        return Host.ExceptionCount == 0 ? 0 : 1;
    }
}
