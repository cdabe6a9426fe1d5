/*
 * Drives the Facebook manager from a JSON graph file. The constructor writes GRAPH under
 * m_data_path, points FACEBOOK_GRAPH at it, and hooks the manager's events into m_events before
 * the game starts. login waits until both app requests are reported, which is the last of the
 * login events. The tests then check the user, friends, requests, pictures, and the request counts
 * that reach the game server through m_web. Dispose clears the variable so that later tests start
 * without the graph.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class FacebookTests : GameTest
{
    /// <summary>
    /// logged_in false makes the game start logged out. The second app request has no data field,
    /// and the tests expect it to get the DefaultAppRequest type.
    /// </summary>
    private const string GRAPH = @"{
      ""logged_in"": false,
      ""me"": { ""id"": ""10001"", ""name"": ""Sam Player"", ""first_name"": ""Sam"", ""last_name"": ""Player"",
                ""picture"": { ""data"": { ""url"": ""https://fb-pictures.example/10001.png"", ""is_silhouette"": false } },
                ""ids_for_business"": { ""data"": [ { ""id"": ""20001"", ""app"": { ""id"": ""app-2"" } } ] } },
      ""friends"": [
        { ""id"": ""10002"", ""name"": ""Alex Friend"", ""picture"": { ""data"": { ""url"": ""https://fb-pictures.example/10002.png"", ""is_silhouette"": false } } },
        { ""id"": ""10003"", ""name"": ""Robin Friend"", ""picture"": { ""data"": { ""url"": ""https://fb-pictures.example/10003.png"", ""is_silhouette"": true } } } ],
      ""invitable_friends"": [ ""30001"", ""30002"" ],
      ""apprequests"": [
        { ""id"": ""900001"", ""message"": ""Coins!"", ""from"": { ""id"": ""10002"", ""name"": ""Alex Friend"" }, ""data"": ""{\""AppRequestType\"":\""GiftCoins\""}"" },
        { ""id"": ""900002"", ""message"": ""Hi"", ""from"": { ""id"": ""10003"", ""name"": ""Robin Friend"" } } ]
    }";

    private readonly WebStandIn m_web;
    private readonly List<string> m_events = new List<string>();

    public FacebookTests()
    {
        start_ntp_stand_in();
        m_web = start_web_stand_in();
        Directory.CreateDirectory(m_data_path);
        File.WriteAllText(Path.Combine(m_data_path, "graph.json"), GRAPH);
        // The variable has to be set before start_game, which already raises the initialized
        // event.
        Environment.SetEnvironmentVariable("FACEBOOK_GRAPH", Path.Combine(m_data_path, "graph.json"));
        GCFacebookManager.on_initialize_complete_event += () => m_events.Add("initialized");
        GCFacebookManager.on_login_complete_event += () => m_events.Add("logged in");
        GCFacebookManager.on_friends_loaded_event += () => m_events.Add("friends");
        GCFacebookManager.on_requests_loaded_event += (requests) => m_events.Add("requests " + requests.Count);
        start_game();
        // Tests begin only once NetworkStateManager reports a connection.
        run_until(() => NetworkStateManager.isConnected);
    }

    public override void Dispose()
    {
        Environment.SetEnvironmentVariable("FACEBOOK_GRAPH", null);
        base.Dispose();
    }

    private GCFacebookManager login()
    {
        var facebook = GCFacebookManager.Instance;
        facebook.login();
        // "requests 2" comes last in the login sequence, after "logged in" and "friends".
        run_until(() => m_events.Contains("requests 2"));
        return facebook;
    }

    [Fact]
    public void login_loads_the_user_friends_and_app_requests()
    {
        Assert.Equal(new[] { "initialized" }, m_events);
        Assert.False(GCFacebookManager.Instance.IsLoggedIn);
        var facebook = login();
        Assert.Equal(new[] { "initialized", "logged in", "friends", "requests 2" }, m_events);
        Assert.True(facebook.IsLoggedIn);
        Assert.Equal("Sam Player", facebook.CurrentUser.FullName);
        // SecondaryIds maps each app id from ids_for_business to the user's id for that app.
        Assert.Equal("20001", facebook.CurrentUser.SecondaryIds["app-2"]);
        Assert.Equal(new[] { "10002", "10003" }, facebook.FriendIds);
        // A request's type comes from AppRequestType inside its data string, and is
        // DefaultAppRequest when data is absent.
        Assert.Equal(new[] { "GiftCoins", "DefaultAppRequest" }, facebook.Requests.Select(r => r.RequestType));
        // A request points at the same friend object that the friend list holds, matched by the
        // sender's id.
        Assert.Same(facebook.get_friend("10002"), facebook.Requests[0].Friend);

        facebook.logout();
        // Logout takes effect after a short run and clears both the user and the friend list.
        run(0.2f);
        Assert.False(facebook.IsLoggedIn);
        Assert.Null(facebook.CurrentUser);
        Assert.Empty(facebook.Friends);
    }

    [Fact]
    public void friend_picture_loads_from_the_web()
    {
        // Only friend 10002's picture is served; 10003 is marked as a silhouette in GRAPH.
        serve("fb-pictures.example", "10002.png", new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 48, 0, 0, 0, 32 });
        var facebook = login();
        var friend = facebook.get_friend("10002");
        var failures = new List<string>();
        facebook.get_friend("10003").on_picture_load_failed_event += failures.Add;
        Assert.False(friend.PictureLoaded);
        facebook.load_friend_picture(friend);
        facebook.load_friend_picture(facebook.get_friend("10003"));
        run_until(() => friend.PictureLoaded);
        Assert.Equal(48, friend.Picture.width);
        // 10003's load fails with the default picture message, matching its is_silhouette flag,
        // while 10002's picture loads with a width of 48.
        Assert.Equal(new[] { "Friend picture is FB default" }, failures);
    }

    [Fact]
    public void accepted_and_sent_requests_are_counted_on_the_game_server()
    {
        var facebook = login();
        var posts = new List<string>();
        GCFacebookManager.on_app_requests_accepted_data_post_success_event += () => posts.Add("accepted");
        GCFacebookManager.on_app_requests_sent_data_post_success_event += () => posts.Add("sent");
        GCFacebookManager.on_app_request_completed_event += (ids, type) => posts.Add("request to " + string.Join(",", ids) + " " + type);
        GCFacebookManager.on_app_invite_completed_event += (ids, type) => posts.Add("invite to " + string.Join(",", ids) + " " + type);

        // Deleting both requests posts one "accepted" per request, counted on the game server
        // under each request's type.
        facebook.delete_app_request(facebook.Requests.ToList());
        Assert.Empty(facebook.Requests);
        run_until(() => posts.Count == 2);
        // A sent request raises the completed event first and then the sent post.
        facebook.send_app_request("Play with me", "Come", null, null, new List<string> { "10002" });
        run_until(() => posts.Count == 4);
        // The invite goes to both invitable_friends ids and counts as two AppInvite sends.
        facebook.show_app_invite_request("Join", "Invite", null, null);
        run_until(() => posts.Count == 6);
        Assert.Equal(new[] { "accepted", "accepted", "request to 10002 DefaultAppRequest", "sent", "invite to 30001,30002 AppInvite", "sent" }, posts);

        var me = m_web.GameServer.Players["10001"];
        // The counts on the game server are read back as doubles.
        Assert.Equal(1.0, (double)me["TotalAppRequestsAccepted"]["GiftCoins"]);
        Assert.Equal(1.0, (double)me["TotalAppRequestsAccepted"]["DefaultAppRequest"]);
        Assert.Equal(2.0, (double)me["TotalAppRequestsSent"]["AppInvite"]);
        // The log shows each request also being deleted on Facebook by its id.
        Assert.Contains("Facebook: DELETE 900001", Log);

        GCCloudDataHandler.load_data("10001", facebook.CurrentUser.SecondaryIds, facebook.FriendIds);
        run_until(() => GCCloudDataHandler.DataLoaded);
        // 3 is the sum of the sends so far: one DefaultAppRequest and two AppInvite.
        Assert.Equal(3, facebook.CurrentUser.TotalAppRequestsSent["data"]);
        Assert.Equal(new[] { "30001", "30002" }, facebook.CurrentUser.FriendsInvited);
        // Loading cloud data stamps the current user's LastPlayedTime with the present time.
        Assert.InRange((DateTime.UtcNow - facebook.CurrentUser.LastPlayedTime).TotalSeconds, 0, 60);
        // A friend with no saved data reads back as the Unix epoch.
        Assert.Equal(new DateTime(1970, 1, 1), facebook.get_friend("10002").LastPlayedTime);
    }

    [Fact]
    public void feed_post_succeeds_and_post_data_needs_its_texts()
    {
        var facebook = login();
        string outcome = null;
        GCFacebookManager.on_feed_post_successful_event += () => outcome = "posted";
        GCFacebookManager.on_feed_post_failed_event += (error) => outcome = error;
        facebook.post_to_feed(new FacebookPostData("Level up", "I reached level 10", "Come and play", new Uri("https://play.example/sample")));
        run_until(() => outcome != null);
        Assert.Equal("posted", outcome);

        // Name, caption and description must each be non-empty, and an empty string or null throws
        // ArgumentException. The link is optional, since the three-text constructor exists.
        Assert.Throws<ArgumentException>(() => new FacebookPostData("", "caption", "description"));
        Assert.Throws<ArgumentException>(() => new FacebookPostData("name", null, "description"));
        Assert.Throws<ArgumentException>(() => new FacebookPostData("name", "caption", ""));
    }
}
