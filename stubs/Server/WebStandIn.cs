// Web stand-in: serves GET <root>/<host>/<path> for the hosts the game names (reached through UNITY_WEB, which keeps
// the original host in the Host header); 404 with an empty body when the file is missing. GET dlc.php?key=K answers
// the https URL of the newest *-v<N>.json under <root>/<host>/<K>/. POST cloud_data.php and clear_players.php go to
// the game-server stand-in. Usable in-process by tests.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public sealed class WebStandIn : IDisposable
{
    private readonly WebApplication m_app;

    public string ContentRoot { get; private set; }

    public GameServer GameServer { get; } = new GameServer();

    /// <summary>The address to give the game as UNITY_WEB.</summary>
    public string Address { get; private set; }

    /// <summary>Starts serving the content folder on 127.0.0.1 (port 0: any free port).</summary>
    public WebStandIn(string content_root, int port = 0)
    {
        ContentRoot = Path.GetFullPath(content_root);
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:" + port);
        m_app = builder.Build();
        m_app.Run(handle);
        m_app.StartAsync().GetAwaiter().GetResult();
        Address = m_app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
    }

    private async Task handle(HttpContext context)
    {
        var request = context.Request;
        string path = Path.GetFullPath(Path.Combine(ContentRoot, request.Host.Host, request.Path.Value.TrimStart('/')));
        Console.WriteLine("Web stand-in: " + request.Method + " " + request.Host + request.Path + request.QueryString);
        if (request.Method == "POST" && (request.Path.Value.EndsWith("/cloud_data.php") || request.Path.Value.EndsWith("/clear_players.php")))
        {
            var body = await JsonNode.ParseAsync(request.Body) as JsonObject ?? new JsonObject();
            var answer = request.Path.Value.EndsWith("/cloud_data.php") ? GameServer.cloud_data(body) : GameServer.clear_players(body);
            context.Response.ContentType = "application/json";
            await context.Response.WriteAsync(answer.ToJsonString());
            return;
        }
        if (request.Method == "GET" && request.Path.Value.EndsWith("/dlc.php"))
        {
            string key = request.Query["key"];
            string newest = newest_manifest(Path.Combine(ContentRoot, request.Host.Host, key));
            if (newest != null)
            {
                await context.Response.WriteAsync("https://" + request.Host.Host + "/" + key + "/" + newest);
                return;
            }
        }
        else if (request.Method == "GET" && path.StartsWith(ContentRoot) && File.Exists(path))
        {
            context.Response.ContentLength = new FileInfo(path).Length;
            await context.Response.SendFileAsync(path);
            return;
        }
        context.Response.StatusCode = 404;
    }

    /// <summary>The name of the *-v&lt;N&gt;.json file with the highest N in the folder, or null.</summary>
    private static string newest_manifest(string folder)
    {
        if (!Directory.Exists(folder)) return null;
        string newest = null;
        int newest_version = -1;
        foreach (string file in Directory.GetFiles(folder, "*-v*.json"))
        {
            string name = Path.GetFileName(file);
            int version;
            if (int.TryParse(name.Substring(name.LastIndexOf("-v") + 2).Replace(".json", ""), out version) && version > newest_version)
            {
                newest = name;
                newest_version = version;
            }
        }
        return newest;
    }

    public void wait_for_shutdown()
    {
        m_app.WaitForShutdownAsync().GetAwaiter().GetResult();
    }

    public void Dispose()
    {
        m_app.StopAsync().GetAwaiter().GetResult();
    }
}
