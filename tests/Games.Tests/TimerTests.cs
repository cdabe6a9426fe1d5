/*
 * Tests TimerManager's stopwatch, date and network timers: countdown, alerts, recurrence, pause,
 * reset, cancel, clear, and restoring saved timers after a restart. The constructor starts the NTP
 * service and the game, then subscribes to the static timer events; every event is stored in order
 * as text, so the tests can compare the full sequence. Network timers need a confirmed network
 * date, so those tests wait for IsLoginDateSet first.
 */
using System;
using System.Collections.Generic;
using CyleBex;
using UnityEngine;
using Xunit;

public class TimerTests : GameTest
{
    private readonly List<string> m_events = new List<string>();

    public TimerTests()
    {
        start_ntp_stand_in();
        start_game();
        listen();
    }

    private void listen()
    {
        // Subscribed after start_game; the base constructor's restart has already cleared earlier
        // handlers, so each test sees only its own events.
        TimerStopwatch.on_timer_alert_reached_event += (id) => m_events.Add("alert " + id);
        TimerStopwatch.on_timer_finished_event += (id) => m_events.Add("finished " + id);
        TimerNetwork.on_timer_finished_event += (id) => m_events.Add("network finished " + id);
        Timer.on_timer_reset_event += (id) => m_events.Add("reset " + id);
        Timer.on_timer_cancelled_event += (id) => m_events.Add("cancelled " + id);
    }

    [Fact]
    public void stopwatch_counts_down_alerts_once_finishes_and_recurs()
    {
        // The third argument sets the alert at 1 second remaining. After 1 s of frames, 2 s remain
        // on "once".
        TimerManager.add_stopwatch_timer("once", TimeSpan.FromSeconds(3), TimeSpan.FromSeconds(1));
        TimerManager.add_stopwatch_timer("loop", TimeSpan.FromSeconds(2), recurring: true);
        run(1.0f);
        Assert.Equal(2.0, TimerManager.get_time_remaining("once").TotalSeconds, 3);
        run(3.0f);
        // Order traced in game time: loop finishes and resets at 2 s, once alerts and finishes by
        // 3 s, loop cycles again at 4 s.
        Assert.Equal(new[] { "finished loop", "reset loop", "alert once", "finished once", "finished loop", "reset loop" }, m_events);
        Assert.Equal(TimeSpan.Zero, TimerManager.get_time_remaining("once"));
        // Just reset at about 4 s, the recurring timer again has about 2 s left.
        Assert.Equal(2.0, TimerManager.get_time_remaining("loop").TotalSeconds, 0);
    }

    [Fact]
    public void pause_cancel_clear_and_reset_work_on_the_named_timers()
    {
        var pausable = TimerManager.add_stopwatch_timer("pausable", TimeSpan.FromSeconds(10));
        TimerManager.add_stopwatch_timer("fixed", TimeSpan.FromSeconds(10), pausable: false);
        // Adding a name that exists returns the existing timer and ignores the new 99 s; a zero
        // duration gives null and no timer.
        Assert.Same(pausable, TimerManager.add_stopwatch_timer("pausable", TimeSpan.FromSeconds(99)));
        Assert.Null(TimerManager.add_stopwatch_timer("zero", TimeSpan.Zero));
        // Pausing stops only pausable timers: "pausable" stays at 10 s while "fixed" goes from 10
        // to 8.
        TimerManager.pause_timers(true);
        run(2.0f);
        Assert.Equal(10.0, TimerManager.get_time_remaining("pausable").TotalSeconds, 1);
        Assert.Equal(8.0, TimerManager.get_time_remaining("fixed").TotalSeconds, 1);
        TimerManager.pause_timers(false);
        run(2.0f);
        Assert.Equal(8.0, TimerManager.get_time_remaining("pausable").TotalSeconds, 1);

        // Reset restores the full 10 s and raises a reset event. Cancel raises a cancelled event.
        // Clear raises none and removes the saved PlayerPrefs key, and the next 9 s add no further
        // events.
        TimerManager.reset_timer("fixed");
        Assert.Equal(10.0, TimerManager.get_time_remaining("fixed").TotalSeconds, 1);
        TimerManager.cancel_timer("pausable");
        TimerManager.clear_timer("fixed");
        run(9.0f);
        Assert.Equal(new[] { "reset fixed", "cancelled pausable" }, m_events);
        Assert.Equal(TimeSpan.Zero, TimerManager.get_time_remaining("fixed"));
        Assert.False(PlayerPrefs.HasKey("TimerManager::Timer_fixed"));
    }

    [Fact]
    public void date_timer_reports_the_time_to_its_target()
    {
        var target = DateTime.UtcNow.AddHours(2);
        // A date timer's remaining time is its target minus now, so a target two hours ahead gives
        // 119.9 to 120 minutes.
        var timer = TimerManager.add_date_timer("date", target);
        Assert.Equal(TimerType.Date, timer.TimerType);
        Assert.InRange((TimerManager.get_target_date("date") - target).TotalSeconds, -0.1, 0.1);
        Assert.InRange(TimerManager.get_time_remaining("date").TotalMinutes, 119.9, 120.0);
    }

    [Fact]
    public void network_timer_finishes_when_network_time_passes_its_target()
    {
        run_until(() => NetworkTime.IsLoginDateSet, 20.0f);
        TimerManager.add_network_timer("network", TimeSpan.FromSeconds(1));
        Assert.InRange(TimerManager.get_time_remaining("network").TotalSeconds, 0.5, 1.0);
        // Real time must pass, and the network date must be queried again, before this timer
        // finishes; frames alone are not enough.
        System.Threading.Thread.Sleep(1500);
        NetworkTime.update_network_date();
        run_until(() => m_events.Contains("network finished network"), 10.0f);

        TimerManager.add_network_timer("own", TimeSpan.FromSeconds(2));
        // Frames with 100 ms of real sleep let the timer finish on its own within 10 s of real
        // time.
        run_until(() => m_events.Contains("network finished own"), 10.0f, 100);
        run(1.5f);
        TimerManager.add_network_timer("again", TimeSpan.FromSeconds(1));
        run(0.3f);
        // A reset 0.3 s in still lets the timer finish later.
        TimerManager.reset_timer("again");
        run_until(() => m_events.Contains("network finished again"), 10.0f, 100);
    }

    [Fact]
    public void persistent_timers_are_restored_after_a_restart()
    {
        // Five timers with different kinds and options; pausing the engine before the restart is
        // expected to leave them saved.
        run_until(() => NetworkTime.IsLoginDateSet, 20.0f);
        TimerManager.add_stopwatch_timer("stopwatch", TimeSpan.FromSeconds(30), recurring: true);
        TimerManager.add_stopwatch_timer("transient", TimeSpan.FromSeconds(30), persistent: false);
        TimerManager.add_date_timer("date", DateTime.UtcNow.AddHours(1));
        TimerManager.add_network_timer("network", TimeSpan.FromHours(2));
        run(5.0f);
        DateTime network_target = TimerManager.get_target_date("network");
        EngineHost.pause(true);

        restart();
        start_game();
        // The recurring stopwatch keeps 30 − 5 = 25 s. The non-persistent one is gone, so it reads
        // zero. The date and network timers keep their targets, and the network timer keeps its
        // two-hour duration.
        Assert.Equal(25.0, TimerManager.get_time_remaining("stopwatch").TotalSeconds, 0);
        Assert.Equal(TimeSpan.Zero, TimerManager.get_time_remaining("transient"));
        Assert.InRange(TimerManager.get_time_remaining("date").TotalMinutes, 59.0, 60.0);
        Assert.Equal(network_target, TimerManager.get_target_date("network"));
        Assert.Equal(TimeSpan.FromHours(2), TimerManager.get_original_duration("network"));
    }
}
