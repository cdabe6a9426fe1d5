/*
 * Covers shared services that a game gets from start_game: session counting across pause, resume
 * and restart, named coroutines, the debug log, CSV output, aspect ratios and small utility
 * methods. Several tests drive the engine through EngineHost and environment variables. They set a
 * variable before restart or start_game so that startup reads it, and clear it in finally so that
 * later tests are unaffected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class FoundationTests : GameTest
{
    [Fact]
    public void session_is_counted_per_start_and_resume_and_survives_a_restart()
    {
        start_game();
        // The first start counts as session 1.
        Assert.Equal(1, SessionManager.get_num_sessions_played());
        var events = new List<string>();
        SessionManager.OnApplicationPauseEvent += (new_session) => events.Add("pause " + new_session);
        SessionManager.OnApplicationResumeEvent += (new_session) => events.Add("resume " + new_session);
        SessionManager.OnApplicationQuitEvent += () => events.Add("quit");
        run(2.0f);
        // Time in game tracks the 2 seconds that run advanced, with 0.1 of slack either side.
        Assert.InRange(SessionManager.TotalSecondsInGame, 1.9f, 2.1f);

        EngineHost.pause(true);
        // By default a resume starts a new session, so the count goes to 2 and both events carry
        // True.
        EngineHost.pause(false);
        Assert.Equal(2, SessionManager.get_num_sessions_played());
        // Turning this off makes the next pause and resume keep the count and report False.
        SessionManager.set_start_new_session_on_resume(false);
        EngineHost.pause(true);
        EngineHost.pause(false);
        Assert.Equal(2, SessionManager.get_num_sessions_played());
        EngineHost.quit();
        Assert.Equal(new[] { "pause True", "resume True", "pause False", "resume False", "quit" }, events);

        restart();
        start_game();
        // A restart keeps the session count and the time in game, so starting again gives 3 and
        // adds no seconds, because no frames ran in between.
        Assert.Equal(3, SessionManager.get_num_sessions_played());
        Assert.InRange(SessionManager.TotalSecondsInGame, 1.9f, 2.1f);
    }

    /// <summary>
    /// Adds one to its slot per frame, up to frames, so a slot's final value shows how many frames
    /// that coroutine ran.
    /// </summary>
    private static IEnumerator count_frames(List<int> counter, int index, int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            counter[index]++;
            yield return null;
        }
    }

    [Fact]
    public void named_coroutines_are_refused_twice_stopped_and_reused()
    {
        start_game();
        var manager = CoroutineManager.Instance;
        var counts = new List<int> { 0, 0, 0, 0, 0 };
        Assert.True(manager.start_coroutine(this, "a", count_frames(counts, 0, 100)));
        // The same owner cannot reuse a name while its coroutine runs. The refused enumerator
        // never advances, which is why slot 1 later ends at exactly 3.
        Assert.False(manager.start_coroutine(this, "a", count_frames(counts, 1, 100)));
        run(0.5f);
        // The component count is taken so that restarting name "a" can be shown to reuse the
        // stopped component instead of adding one.
        int slots = manager.GetComponents<CoroutineComponent>().Length;
        manager.stop_coroutine(this, "a");
        int stopped_at = counts[0];
        Assert.True(manager.start_coroutine(this, "a", count_frames(counts, 1, 3)));
        Assert.Equal(slots, manager.GetComponents<CoroutineComponent>().Length);
        for (int i = 2; i < 5; i++) Assert.True(manager.start_coroutine(this, "b" + i, count_frames(counts, i, 4)));
        run(1.0f);
        // Slot 0 holds where it was stopped, and each shorter coroutine ran its full count.
        Assert.Equal(new[] { stopped_at, 3, 4, 4, 4 }, counts);

        Assert.True(manager.start_coroutine(this, "a", count_frames(counts, 0, 100)));
        // Names are scoped per owner, so a string owner can use "a" alongside this.
        Assert.True(manager.start_coroutine("other owner", "a", count_frames(counts, 1, 100)));
        manager.stop_all_coroutines();
        run(1.0f);
        // Each coroutine started here ran one step inside start_coroutine before
        // stop_all_coroutines. So slot 0 rises by one, and slot 1 goes from 3 to 4.
        Assert.Equal(stopped_at + 1, counts[0]);
        Assert.Equal(4, counts[1]);
        // Afterward no component reports a running coroutine.
        Assert.All(manager.GetComponents<CoroutineComponent>(), (component) => Assert.False(component.IsCoroutineRunning));
    }

    [Fact]
    public void debug_log_honours_the_level_and_reports_its_caller()
    {
        // The debug flag has to be set before restart so that the next start reads it and picks
        // LogVerbose as the default level.
        Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", "1");
        try
        {
            restart();
            start_game();
            Assert.Equal(LogLevel.LogVerbose, DebugManager.LogLevel);
            var received = new List<string>();
            DebugManager.OnLogEvent += (level, message) => received.Add(level + " " + message);
            DebugManager.LogLevel = LogLevel.LogWarning;
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                // Below the LogWarning level the debug message is kept out of the console but is
                // still raised through OnLogEvent.
                DebugManager.log_debug("quiet message");
                DebugManager.log_error("loud message");
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.DoesNotContain("quiet message", output.ToString());
            Assert.Contains("loud message", output.ToString());
            Assert.Equal(2, received.Count);
            // The event text puts the caller, as class::method, on the line after the message.
            Assert.StartsWith("LogDebug quiet message\nFoundationTests::debug_log_honours_the_level_and_reports_its_caller", received[0]);
            // A false condition throws InvalidOperationException carrying the message; a true one
            // does nothing.
            var error = Assert.Throws<InvalidOperationException>(() => DebugManager.assert(false, "broken rule"));
            Assert.Equal("broken rule", error.Message);
            DebugManager.assert(true, "fine");
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", null);
        }
    }

    [Fact]
    public void csv_writer_writes_rows_under_the_persistent_data_path()
    {
        // The file is created under m_data_path and finished on Dispose, which also writes the
        // last row.
        using (var writer = new CsvWriter("scores.csv", ";"))
        {
            writer.write_field("name");
            writer.write_field(12);
            writer.create_new_row();
            writer.write_field("other");
        }
        string text = File.ReadAllText(Path.Combine(m_data_path, "scores.csv"));
        // Fields are joined with the given separator, and every row, the last one included, ends
        // with a newline.
        Assert.Equal("name;12" + Environment.NewLine + "other" + Environment.NewLine, text);
    }

    /// <summary>
    /// 1000 by 1150 is about 0.87 yet maps to 4:5 (0.8), so the screen ratio is matched to a listed
    /// value and not required to be exact. A zero height still yields a_240_x_320.
    /// </summary>
    [Theory]
    [InlineData("600x1024", MPTKAspectRatio.a_600_x_1024)]
    [InlineData("1080x1920", MPTKAspectRatio.a_9_x_16)]
    [InlineData("1000x1150", MPTKAspectRatio.a_4_x_5)]
    [InlineData("1000x0", MPTKAspectRatio.a_240_x_320)]
    public void aspect_ratio_comes_from_the_screen_size(string screen, MPTKAspectRatio expected)
    {
        // UNITY_SCREEN sets the reported screen as width x height.
        Environment.SetEnvironmentVariable("UNITY_SCREEN", screen);
        try
        {
            Assert.Equal(expected, AspectRatios.GetAspectRatio());
        }
        finally
        {
            Environment.SetEnvironmentVariable("UNITY_SCREEN", null);
        }
    }

    [Fact]
    public void utilities_give_time_stamps_sequences_exceptions_and_comparisons()
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // The epoch timestamp is a string of whole seconds, allowed one second either way.
        Assert.InRange(long.Parse(DateTimeUtilities.get_epoch_utc_timestamp()), now - 1, now + 1);
        // One day after the epoch is 86400 seconds.
        Assert.Equal(86400.0, DateTimeUtilities.get_timestamp_from_epoch_double(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc)));

        Assert.Equal(new[] { 1, 2 }, new[] { 1, 2, 3 }.without_last());
        // A null array gives an empty sequence instead of throwing.
        Assert.Empty(((int[])null).without_last());

        var inner = new ArgumentException("inner");
        var outer = new InvalidOperationException("outer", new Exception("middle", inner));
        // The chain outer, middle, inner is searched to its end by get_innermost_exception, and by
        // get_exception_of_type when passed true.
        Assert.Same(inner, outer.get_innermost_exception());
        Assert.Same(inner, outer.get_exception_of_type<ArgumentException>(true));
        // Without the flag, a type that the outer exception already matches returns the outer one.
        Assert.Same(outer, outer.get_exception_of_type<Exception>());
        Assert.Null(outer.get_exception_of_type<Exception>(true).InnerException?.InnerException?.InnerException);

        var list = new List<string> { "ccc", "a", "bb" };
        // The comparer wraps the lambda, here ordering by length, and refuses a null function.
        list.Sort(FunctionalComparer<string>.Create((x, y) => x.Length - y.Length));
        Assert.Equal(new[] { "a", "bb", "ccc" }, list);
        Assert.Throws<ArgumentNullException>(() => new FunctionalComparer<int>(null));
    }
}
