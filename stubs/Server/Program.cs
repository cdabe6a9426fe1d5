// Web stand-in's command line: dotnet run --project stubs/Server -- <content-root> [port]; stops on Ctrl+C or SIGTERM.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        var server = new WebStandIn(args.Length > 0 ? args[0] : ".", args.Length > 1 ? int.Parse(args[1]) : 8080);
        Console.WriteLine("Web stand-in serving " + server.ContentRoot + " at " + server.Address);
        server.wait_for_shutdown();
    }
}
