using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: each starts the player afresh, with its own persistent data folder.
/// </summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Each test instance gets its own folder, so persistent data never leaks between tests.
    /// </summary>
    protected readonly string m_data_path = Path.Combine(Path.GetTempPath(), "games-test-" + Guid.NewGuid().ToString("N"));

    private readonly TextWriter m_console = Console.Out;
    /// <summary>
    /// One shared log for all tests, cleared by each constructor. The synchronized wrapper takes
    /// console writes from any thread.
    /// </summary>
    private static readonly StringWriter s_log = new StringWriter();
    private static readonly TextWriter s_synchronized_log = TextWriter.Synchronized(s_log);

    /// <summary>What the game logged during the test.</summary>
    protected string Log { get { lock (s_synchronized_log) return s_log.ToString(); } }

    protected GameTest()
    {
        // Locking the synchronized writer keeps the clear from interleaving with a write.
        lock (s_synchronized_log) s_log.GetStringBuilder().Clear();
        Console.SetOut(s_synchronized_log);
        // Set before restart() so the fresh statics read this test's folder.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", m_data_path);
        restart();
    }

    /// <summary>A new start of the game: a fresh scene and fresh static state, the same persistent data.</summary>
    protected static unsafe void restart()
    {
        EngineHost.reset();
        foreach (var type in typeof(GameBootstrap).Assembly.GetTypes())
        {
            // Open generic types have no static fields that can be set.
            if (type.ContainsGenericParameters) continue;
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Mutable statics are cleared first, then the type initializer below gives them
                // their initial values again.
                if (!field.IsLiteral && !field.IsInitOnly) field.SetValue(null, null);
            }
            // Reflection does not run a type initializer twice; its code is called directly.
            if (type.TypeInitializer != null) ((delegate*<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())();
        }
    }

    /// <summary>The folder that holds Games.sln.</summary>
    protected static string RepositoryRoot
    {
        get
        {
            var directory = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(directory.FullName, "Games.sln"))) directory = directory.Parent;
            return directory.FullName;
        }
    }

    /// <summary>Starts the NTP stand-in (idempotent), as .ci/run and the start command do.</summary>
    protected static void start_ntp_stand_in()
    {
        // Exit code 0 is required; any other value fails the test here.
        var process = System.Diagnostics.Process.Start("bash", Path.Combine(RepositoryRoot, "stubs", "ntp", "start.sh"));
        process.WaitForExit();
        Assert.Equal(0, process.ExitCode);
    }

    private WebStandIn m_web;

    /// <summary>Starts the web stand-in on a content folder of the test's own and points the game at it.</summary>
    protected WebStandIn start_web_stand_in()
    {
        m_web = new WebStandIn(Path.Combine(m_data_path, "web"));
        Environment.SetEnvironmentVariable("UNITY_WEB", m_web.Address);
        return m_web;
    }

    /// <summary>Writes a file for the web stand-in to serve as https://host/path.</summary>
    protected void serve(string host, string path, byte[] data)
    {
        string file = Path.Combine(m_web.ContentRoot, host, path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllBytes(file, data);
    }

    /// <summary>Starts the game as the host does.</summary>
    protected static GameBootstrap start_game()
    {
        return new GameObject("GameBootstrap").AddComponent<GameBootstrap>();
    }

    protected static void run(float seconds, float frame_seconds = 0.1f)
    {
        EngineHost.run(seconds, frame_seconds);
    }

    /// <summary>Runs frames (0.1 s by default) until the condition holds, at most the given seconds of real time.</summary>
    protected static void run_until(Func<bool> condition, float seconds = 10.0f, int frame_sleep_ms = 5, float frame_seconds = 0.1f)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        // The limit is real time, not game time. The number of frames run depends on the sleep,
        // and each frame advances the game by frame_seconds.
        while (!condition() && clock.Elapsed.TotalSeconds < seconds)
        {
            System.Threading.Thread.Sleep(frame_sleep_ms);
            EngineHost.tick(frame_seconds);
        }
        // The condition is checked again, so a timeout fails the test.
        Assert.True(condition(), "condition not reached in time");
    }

    public virtual void Dispose()
    {
        Console.SetOut(m_console);
        EngineHost.reset();
        if (m_web != null)
        {
            m_web.Dispose();
            Environment.SetEnvironmentVariable("UNITY_WEB", null);
        }
        try { Directory.Delete(m_data_path, true); } catch (IOException) { }
    }
}
