using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class CloudSaveAndLeaderboardTests : GameTest
{
    /// <summary>
    /// Posted as save data; a load must give back this exact text.
    /// </summary>
    private const string STATE = "{\"coins\":120,\"level\":\"forest-3\"}";
    private readonly WebStandIn m_web;
    private readonly GameBootstrap m_game;
    private readonly List<string> m_events = new List<string>();

    public CloudSaveAndLeaderboardTests()
    {
        start_ntp_stand_in();
        m_web = start_web_stand_in();
        m_game = start_game();
        run_until(() => NetworkStateManager.isConnected);
    }

    [Fact]
    public void save_state_posted_then_listed_and_loaded_back()
    {
        GCCloudSaveManager.OnSaveStatePostSuccessEvent += () => m_events.Add("posted");
        GCCloudSaveManager.OnHeaderInfoLoadSuccessEvent += () => m_events.Add("header");
        GCCloudSaveManager.OnSaveStateLoadSuccessEvent += (type, id, data) => m_events.Add("loaded " + type + " " + id + " " + data);
        GCCloudSaveManager.post_state("me", "progress", "{\"coins\":1}");
        run_until(() => m_events.Count == 1);
        GCCloudSaveManager.post_state("me", "progress", STATE);
        run_until(() => m_events.Count == 2);
        GCCloudSaveManager.load_header("me", null);
        run_until(() => m_events.Count == 3);
        // After the header loads, the two posts of progress are listed as save ids 1 and 2.
        Assert.Equal(new List<int> { 1, 2 }, GCCloudSaveManager.get_available_save_states("progress"));

        // The latest save is id 2, the STATE post, not the first one.
        GCCloudSaveManager.load_latest_save_state("me", null, "progress");
        run_until(() => m_events.Count == 4);
        Assert.Equal(new[] { "posted", "posted", "header", "loaded progress 2 " + STATE }, m_events);
        // The server keeps the data in another form than the posted text, yet the load above
        // returns it unchanged.
        Assert.NotEqual(STATE, m_web.GameServer.Saves["me"]["progress"][2]);
    }

    [Fact]
    public void save_state_calls_refuse_missing_data()
    {
        var failures = new List<string>();
        GCCloudSaveManager.OnSaveStatePostFailedEvent += failures.Add;
        GCCloudSaveManager.OnSaveStateLoadFailedEvent += failures.Add;
        GCCloudSaveManager.OnHeaderInfoLoadFailedEvent += failures.Add;
        // With no header loaded yet, loading a save fails at once.
        GCCloudSaveManager.load_latest_save_state("me", null, "progress");
        // Each of these fails synchronously, so the messages are recorded in call order, ahead of
        // "header".
        GCCloudSaveManager.post_state("", "progress", STATE);
        GCCloudSaveManager.post_state("me", "", STATE);
        GCCloudSaveManager.post_state("me", "progress", "");
        GCCloudSaveManager.load_header("", null);
        GCCloudSaveManager.post_state("me", "progress", STATE);
        GCCloudSaveManager.OnHeaderInfoLoadSuccessEvent += () => failures.Add("header");
        run_until(() => m_web.GameServer.Saves.ContainsKey("me"));
        GCCloudSaveManager.load_header("me", null);
        run_until(() => failures.Contains("header"));
        // settings was never posted, so it is not in the header, and id 0 is refused because ids
        // start at 1.
        GCCloudSaveManager.load_latest_save_state("me", null, "settings");
        GCCloudSaveManager.load_save_state("me", null, "progress", 0);
        Assert.Equal(new[] { "No header information has been loaded", "User id was missing", "Save Type was missing", "Save Data was missing",
                             "User id was missing", "header", "Save Type not found", "Save id not valid" }, failures);
    }

    [Fact]
    public void scores_posted_then_loaded_as_sorted_level_boards()
    {
        var board = m_game.ServerLeaderboards;
        string me = UserIDs.get_user_id();
        board.PostSuccessEvent += (adapter) => m_events.Add("posted");
        board.PostFailEvent += (adapter, error) => m_events.Add("failed " + error);
        board.LeaderboardsLoadedEvent += (adapter) => m_events.Add("loaded " + adapter);
        // -1 means no leaderboard data has been loaded yet; after a load, a user absent from it
        // gives -2, as checked below.
        Assert.Equal(-1, board.get_user_num_levels_completed(me));

        board.post_score(new Dictionary<string, int> { { "level_1", 500 }, { "level_2", 90 } });
        // The static call posts for an explicit user id, standing in for a friend's device.
        GCLeaderboards.post_score("friend", new Dictionary<string, int> { { "level_1", 700 } });
        run_until(() => m_events.Count == 2);
        board.post_score(new Dictionary<string, int> { { "level_1", 100 } });
        // An empty score set fails at once, so its failure is recorded before the earlier post of
        // 100 reports success.
        board.post_score(new Dictionary<string, int>());
        run_until(() => m_events.Count == 4);
        Assert.Equal(new[] { "posted", "posted", "failed Score Post had no data to post", "posted" }, m_events);

        GCCloudDataHandler.load_data(me, null, new List<string> { "friend" });
        run_until(() => m_events.Contains("loaded GCLeaderboardsAdapter"));
        // Boards are sorted from the highest score down; for me, level_1 shows 500, the higher
        // score, not the later 100.
        Assert.Equal(new[] { "friend:700", me + ":500" }, board.get_level_leaderboard("level_1").Select(p => p.ID + ":" + p.Score));
        Assert.Equal(new[] { me + ":90" }, board.get_level_leaderboard("level_2").Select(p => p.ID + ":" + p.Score));
        // Levels completed counts the levels where the user has a score: me has 2, friend has 1.
        Assert.Equal(2, board.get_user_num_levels_completed(me));
        Assert.Equal(1, board.get_user_num_levels_completed("friend"));
        // The last session time is a Unix time in seconds within the past minute.
        Assert.InRange(board.get_user_time_of_last_session(me), DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
        Assert.Equal(-2, board.get_user_num_levels_completed("stranger"));

        // A new best score updates the loaded board at once, with no reload, and moves me above
        // friend.
        board.post_score(new Dictionary<string, int> { { "level_1", 800 } });
        Assert.Equal(new[] { me + ":800", "friend:700" }, board.get_level_leaderboard("level_1").Select(p => p.ID + ":" + p.Score));
    }
}
