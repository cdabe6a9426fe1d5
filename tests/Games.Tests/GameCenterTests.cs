/*
 * Runs Game Center login, achievements and leaderboards with UNITY_PLATFORM set to IPhonePlayer in
 * the constructor. start hooks the login events into m_events, starts the game and waits for a
 * connection. Results are read back from GameCenterStandIn.Progress and Scores. Dispose clears
 * both variables so later tests see the default platform and login.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GameCenterTests : GameTest
{
    private readonly List<string> m_events = new List<string>();

    public GameCenterTests()
    {
        start_ntp_stand_in();
        Environment.SetEnvironmentVariable("UNITY_PLATFORM", "IPhonePlayer");
    }

    public override void Dispose()
    {
        Environment.SetEnvironmentVariable("UNITY_PLATFORM", null);
        Environment.SetEnvironmentVariable("UNITY_GAME_CENTER_AUTH", null);
        base.Dispose();
    }

    private GameBootstrap start()
    {
        GCGameCenterManager.on_login_complete_event += () => m_events.Add("logged in");
        GCGameCenterManager.on_login_failed_event += () => m_events.Add("login failed");
        var game = start_game();
        run_until(() => NetworkStateManager.isConnected);
        return game;
    }

    [Fact]
    public void login_then_achievements_and_scores_reach_game_center()
    {
        var game = start();
        Assert.True(GCGameCenterManager.IsInitialized);
        Assert.True(GCGameCenterManager.IsLoggedIn);
        Assert.Equal(new[] { "logged in" }, m_events);

        // Progress of 4 out of 10 is sent as 40 percent under the mapped full id. An id with no
        // mapping, like unmapped, is not sent at all.
        game.GameCenterAchievements.update_achievement_progress("level_10", 10.0f, 4.0f);
        // complete_achievement reports 100 percent.
        game.GameCenterAchievements.complete_achievement("first_win", 1.0f);
        game.GameCenterAchievements.update_achievement_progress("unmapped", 10.0f, 4.0f);
        Assert.Equal(new Dictionary<string, double> { { "com.example.sample.level_10", 40.0 }, { "com.example.sample.first_win", 100.0 } }, GameCenterStandIn.Progress);

        game.GameCenterLeaderboards.PostSuccessEvent += (adapter) => m_events.Add("posted " + adapter);
        // level_9 has no mapping and is not posted. Each of the two posted scores raises
        // PostSuccessEvent once.
        game.GameCenterLeaderboards.post_score(new Dictionary<string, int> { { "level_1", 300 }, { "level_2", 70 }, { "level_9", 5 } });
        run(0.2f);
        Assert.Equal(new Dictionary<string, long> { { "com.example.sample.level_1", 300 }, { "com.example.sample.level_2", 70 } }, GameCenterStandIn.Scores);
        Assert.Equal(new[] { "logged in", "posted GameCenterLeaderboardsAdapter", "posted GameCenterLeaderboardsAdapter" }, m_events);

        // The debug reset removes all reported progress.
        GameCenterAchievementsAdapter.DEBUG_reset_all_achievements();
        Assert.Empty(GameCenterStandIn.Progress);
    }

    [Fact]
    public void refused_login_raises_the_failed_event()
    {
        // "0" makes Game Center refuse the login, which raises the failed event instead of the
        // completed one.
        Environment.SetEnvironmentVariable("UNITY_GAME_CENTER_AUTH", "0");
        start();
        Assert.Equal(new[] { "login failed" }, m_events);
        Assert.False(GCGameCenterManager.IsLoggedIn);
    }

    [Fact]
    public void not_logged_in_off_ios_or_without_a_connection()
    {
        // Off iOS the manager is never initialized, and achievement calls report nothing.
        Environment.SetEnvironmentVariable("UNITY_PLATFORM", "Android");
        var game = start();
        Assert.False(GCGameCenterManager.IsInitialized);
        Assert.False(GCGameCenterManager.IsLoggedIn);
        game.GameCenterAchievements.complete_achievement("first_win", 1.0f);
        Assert.Empty(GameCenterStandIn.Progress);

        restart();
        Environment.SetEnvironmentVariable("UNITY_PLATFORM", "IPhonePlayer");
        // After the restart the game starts without start_ntp_stand_in being called again. The
        // test expects no connection and so no login, even on IPhonePlayer.
        start_game();
        run(0.2f);
        Assert.False(NetworkStateManager.isConnected);
        Assert.False(GCGameCenterManager.IsLoggedIn);
    }
}
