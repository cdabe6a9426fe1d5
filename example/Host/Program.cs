// The host: creates the game's start object, runs frames in real time for the given seconds (or until Ctrl+C),
// then sends pause and quit, as the engine would.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        double seconds = args.Length > 0 ? double.Parse(args[0], CultureInfo.InvariantCulture) : double.PositiveInfinity;
        bool stop = false;
        Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop = true; };

        new GameObject("GameBootstrap").AddComponent<GameBootstrap>();
        var clock = Stopwatch.StartNew();
        double last = 0.0;
        while (!stop && clock.Elapsed.TotalSeconds < seconds)
        {
            Thread.Sleep(16);
            double now = clock.Elapsed.TotalSeconds;
            EngineHost.tick((float)(now - last));
            last = now;
        }
        EngineHost.pause(true);
        EngineHost.quit();
        return 0;
    }
}
