// Web stand-in's command line: dotnet run --project stubs/Server -- <content-root> [port]
using System;
using System.Threading;

public static class Program
{
    public static void Main(string[] args)
    {
        using (var server = new WebStandIn(args.Length > 0 ? args[0] : ".", args.Length > 1 ? int.Parse(args[1]) : 8080))
        {
            Console.WriteLine("Web stand-in serving " + server.ContentRoot + " at " + server.Address);
            var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => stop.Set();
            stop.Wait();
        }
    }
}
