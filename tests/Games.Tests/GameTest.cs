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
    protected readonly string m_data_path = Path.Combine(Path.GetTempPath(), "games-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", m_data_path);
        restart();
    }

    /// <summary>A new start of the game: a fresh scene and fresh static state, the same persistent data.</summary>
    protected static unsafe void restart()
    {
        EngineHost.reset();
        foreach (var type in typeof(GameBootstrap).Assembly.GetTypes())
        {
            if (type.ContainsGenericParameters) continue;
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!field.IsLiteral && !field.IsInitOnly) field.SetValue(null, null);
            }
            // Reflection does not run a type initializer twice; its code is called directly.
            if (type.TypeInitializer != null) ((delegate*<void>)type.TypeInitializer.MethodHandle.GetFunctionPointer())();
        }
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

    /// <summary>Runs frames until the condition holds, at most the given seconds of real time.</summary>
    protected static void run_until(Func<bool> condition, float seconds = 10.0f)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!condition() && clock.Elapsed.TotalSeconds < seconds)
        {
            System.Threading.Thread.Sleep(5);
            EngineHost.tick(0.1f);
        }
        Assert.True(condition(), "condition not reached in time");
    }

    public virtual void Dispose()
    {
        EngineHost.reset();
        try { Directory.Delete(m_data_path, true); } catch (IOException) { }
    }
}
