/*
 * Checks the game's network state and network time against the NTP service that the constructor
 * starts: the connection event, the case where no server name resolves, and how a confirmed date
 * is projected, saved to PlayerPrefs and judged after a restart. The base constructor's restart
 * sets the non-readonly static fields to null, and event delegates are among them, so each test
 * subscribes to the static events after that and before start_game; otherwise the first report
 * would be missed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class NetworkTests : GameTest
{
    /// <summary>
    /// Runs after the base constructor has restarted the game, so every test starts with the NTP
    /// script already run and its exit code checked as 0.
    /// </summary>
    public NetworkTests()
    {
        start_ntp_stand_in();
    }

    [Fact]
    public void connection_test_reports_connected_once()
    {
        int connected_events = 0;
        // The handler counts only reports of true, so a disconnect report would not change the
        // count.
        NetworkStateManager.OnConnectedEvent += (connected) => { if (connected) connected_events++; };
        start_game();
        run_until(() => connected_events > 0);
        Assert.True(NetworkStateManager.isConnected);
        // Gives the game more than 400 frames, with 1 ms of real sleep between frames, in which a
        // second connected report would show up; the count must still be exactly 1.
        run_until(() => EngineHost.FrameCount > 400, 10.0f, 1);
        Assert.Equal(1, connected_events);
    }

    [Fact]
    public void without_an_address_for_the_host_it_stays_disconnected()
    {
        // The server array is changed in place rather than replaced, so the game reads these names
        // through its own reference; the .invalid domain is reserved and never resolves.
        var hosts = (string[])typeof(NetworkStateManager).GetField("NTP_SERVERS", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        var saved = (string[])hosts.Clone();
        for (int i = 0; i < hosts.Length; i++) hosts[i] = "no-address-" + i + ".invalid";
        try
        {
            bool any_event = false;
            NetworkStateManager.OnConnectedEvent += (connected) => any_event = true;
            start_game();
            run_until(() => EngineHost.FrameCount > 300, 10.0f, 2);
            Assert.False(NetworkStateManager.isConnected);
            Assert.False(any_event);
        }
        finally
        {
            // Copies the original names back even when an assertion throws, so the shared array is
            // left as it was found.
            saved.CopyTo(hosts, 0);
        }
    }

    [Fact]
    public void network_date_comes_from_ntp_and_is_projected_and_saved()
    {
        var dates = new List<DateTime>();
        int failures = 0;
        NetworkTime.on_date_query_success_event += (date) => dates.Add(date);
        NetworkTime.on_date_query_fail_event += () => failures++;
        start_game();
        run_until(() => dates.Count > 0, 20.0f);
        Assert.True(NetworkTime.IsLoginDateSet);
        // The confirmed date must lie within 3 seconds of the machine's UTC clock, and the success
        // event must have carried that same value.
        Assert.InRange((DateTime.UtcNow - NetworkTime.LastConfirmedDate).TotalSeconds, -3.0, 3.0);
        Assert.Equal(dates[0], NetworkTime.LastConfirmedDate);

        // Runs 60 seconds of game frames; the projected date must then be 59 to 60 seconds past
        // the confirmed one, so the projection follows game time.
        run(60.0f);
        Assert.InRange((NetworkTime.ProjectedDate - NetworkTime.LastConfirmedDate).TotalSeconds, 59.0, 60.0);
        DateTime projected = NetworkTime.ProjectedDate;
        // The date is expected in PlayerPrefs once the game pauses, stored as the ToBinary text of
        // the projection read just before.
        EngineHost.pause(true);
        Assert.Equal(projected.ToBinary().ToString(), PlayerPrefs.GetString("NetworkStateManager::LastNetworkDate", null));

        // After a restart the saved date lies a minute ahead of the network's: the next date is not newer.
        restart();
        // The restart cleared the handlers, so they are added again; the list and counter carry
        // over, which lets the test compare against the first run.
        NetworkTime.on_date_query_success_event += (date) => dates.Add(date);
        NetworkTime.on_date_query_fail_event += () => failures++;
        start_game();
        // Before any frame runs, the confirmed date is the saved projection.
        Assert.Equal(projected, NetworkTime.LastConfirmedDate);
        // The saved date is about a minute ahead of what the network now returns. Waiting for two
        // failures shows that the new date is refused, the login date stays unset, and no second
        // success is recorded.
        run_until(() => failures > 1, 20.0f);
        Assert.False(NetworkTime.IsLoginDateSet);
        Assert.Single(dates);
    }
}
