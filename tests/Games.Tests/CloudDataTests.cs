using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CloudDataTests : GameTest
{
    private readonly WebStandIn m_web;
    private readonly List<string> m_events = new List<string>();

    /// <summary>
    /// Handlers are attached before start_game, so no event fired while the game starts can be
    /// missed.
    /// </summary>
    public CloudDataTests()
    {
        start_ntp_stand_in();
        m_web = start_web_stand_in();
        GCCloudDataHandler.OnDataLoadedEvent += () => m_events.Add("loaded");
        GCCloudDataHandler.OnDataLoadFailedEvent += (error) => m_events.Add("load failed " + error);
        GCCloudDataHandler.OnDataPostSucceededEvent += () => m_events.Add("posted");
        GCCloudDataHandler.OnDataPostFailedEvent += (error) => m_events.Add("post failed " + error);
        GCCloudDataHandler.OnClearUserDataSucceededEvent += () => m_events.Add("cleared");
        GCCloudDataHandler.OnClearUserDataFailedEvent += (error) => m_events.Add("clear failed " + error);
        start_game();
    }

    /// <summary>
    /// Builds a record of app requests sent by user, with request id "request-" plus the user,
    /// request type invite, and the given friends as recipients.
    /// </summary>
    private static PostAppRequestSentData sent(string user, params string[] friends)
    {
        return new PostAppRequestSentData(user, "request-" + user, "invite", friends.ToList());
    }

    [Fact]
    public void load_data_gives_each_user_each_requested_type()
    {
        run_until(() => NetworkStateManager.isConnected);
        GCCloudDataHandler.add_requested_user_data_types(new[] { GCCloudDataHandler.UserDataTypes.TotalAppRequestsSent, GCCloudDataHandler.UserDataTypes.FriendsInvited });
        GCCloudDataHandler.post_user_data(sent("me", "f1", "f2"));
        run_until(() => m_events.Contains("posted"));
        GCCloudDataHandler.load_data("me", new Dictionary<string, string> { { "facebook", "fb-me" } }, new List<string> { "f1", "f2" });
        // A second load while the first is still running is refused at once with "System currently
        // busy", and the first one goes on.
        GCCloudDataHandler.load_data("me", null, null);
        Assert.Equal("load failed System currently busy", m_events.Last());
        run_until(() => m_events.Contains("loaded"));

        Hashtable users = GCCloudDataHandler.get_user_data();
        // The result holds the main user and each friend id. Each of them has every requested
        // type, even f1, who never posted.
        Assert.Equal(new[] { "f1", "f2", "me" }, users.Keys.Cast<string>().OrderBy(k => k));
        foreach (Hashtable user in users.Values) Assert.True(user.ContainsKey("TotalAppRequestsSent") && user.ContainsKey("FriendsInvited"));
        var me = (Hashtable)users["me"];
        // The single post to two friends counts as 2 invites; the number arrives as a double, as
        // parsed from JSON.
        Assert.Equal(2.0, ((Hashtable)me["TotalAppRequestsSent"])["invite"]);
        Assert.Equal(new ArrayList { "f1", "f2" }, me["FriendsInvited"]);
        // A user with nothing posted gets an empty table for the type, not a missing key.
        Assert.Empty((Hashtable)((Hashtable)users["f1"])["TotalAppRequestsSent"]);
    }

    [Fact]
    public void load_data_refuses_missing_ids()
    {
        run_until(() => NetworkStateManager.isConnected);
        // Both calls fail before any request: first an empty main id, then an empty entry in the
        // friend list, each with its own message.
        GCCloudDataHandler.load_data("", null, null);
        GCCloudDataHandler.load_data("me", null, new List<string> { "f1", "" });
        Assert.Equal(new[] { "load failed Main user id was missing", "load failed User id array was invalid" }, m_events);
    }

    [Fact]
    public void posts_wait_for_the_connection_and_for_one_another()
    {
        // Posts made before the connection is up are queued: after 1 s nothing has been sent and
        // the server has no players.
        Assert.False(NetworkStateManager.isConnected);
        GCCloudDataHandler.post_user_data(sent("me", "f1"));
        GCCloudDataHandler.post_user_data(new PostAppRequestAcceptedData("me", "gift", new List<string> { "r1", "r2", "r3" }));
        run(1.0f);
        Assert.Empty(m_events);
        Assert.Empty(m_web.GameServer.Players);

        // Once connected, both queued posts complete in order; the accepted-request post has three
        // recipients, so gift counts 3.
        run_until(() => m_events.Count == 2, 20.0f);
        Assert.Equal(new[] { "posted", "posted" }, m_events);
        var me = m_web.GameServer.Players["me"];
        Assert.Equal(1.0, (double)me["TotalAppRequestsSent"]["invite"]);
        Assert.Equal(3.0, (double)me["TotalAppRequestsAccepted"]["gift"]);
    }

    [Fact]
    public void unreachable_server_is_retried_then_fails_with_its_code()
    {
        run_until(() => NetworkStateManager.isConnected);
        Environment.SetEnvironmentVariable("UNITY_WEB", "http://127.0.0.1:9");
        var post = sent("me", "f1");
        // With MaxRetries 2, the post is tried 3 times, the first attempt plus two retries, before
        // the failure event carries code 50004:ServerUnreachable.
        post.MaxRetries = 2;
        GCCloudDataHandler.post_user_data(post);
        run_until(() => m_events.Count > 0, 20.0f);
        Assert.Equal(new[] { "post failed 50004:ServerUnreachable" }, m_events);
        Assert.Equal(3, post.AttemptCount);
    }

    [Fact]
    public void clear_user_data_drops_the_players_on_the_server()
    {
        run_until(() => NetworkStateManager.isConnected);
        GCCloudDataHandler.post_user_data(sent("a", "x"));
        run_until(() => m_events.Contains("posted"));
        GCCloudDataHandler.post_user_data(sent("b", "x"));
        run_until(() => m_events.Count == 2);
        GCCloudDataHandler.clear_user_data(new List<string> { "a", "b" });
        run_until(() => m_events.Count == 3);
        Assert.Equal("cleared", m_events.Last());
        Assert.Empty(m_web.GameServer.Players);

        // An empty id list is refused at once, without a request.
        GCCloudDataHandler.clear_user_data(new List<string>());
        Assert.Equal("clear failed User id(s) missing", m_events.Last());

        // Clear requests to the unreachable address fail with the same server code as posts.
        Environment.SetEnvironmentVariable("UNITY_WEB", "http://127.0.0.1:9");
        GCCloudDataHandler.clear_user_data(new List<string> { "a" });
        run_until(() => m_events.Count == 5, 20.0f);
        Assert.Equal("clear failed 50004:ServerUnreachable", m_events.Last());
    }

    [Fact]
    public void fake_data_gives_generated_users()
    {
        // Fake data loads at once, with no run, and fires loaded; the first argument is the number
        // of generated users, GCTestUser_0 onward.
        GCCloudDataHandler.load_fake_data(5, 10, 3, 4);
        Assert.Equal(new[] { "loaded" }, m_events);
        Hashtable users = GCCloudDataHandler.get_user_data();
        Assert.Equal(5, users.Count);
        var user = (Hashtable)users["GCTestUser_0"];
        // In generated users the completed-level count matches the number of level high scores,
        // and no user lists itself among friends invited.
        Assert.Equal(((Hashtable)user["LevelHighScores"]).Count, user["TotalLevelsComplete"]);
        Assert.DoesNotContain("GCTestUser_0", ((ArrayList)user["FriendsInvited"]).Cast<string>());
    }
}
