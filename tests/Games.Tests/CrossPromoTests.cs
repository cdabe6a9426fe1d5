using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class CrossPromoTests : GameTest
{
    /// <summary>
    /// Host under which every campaign file is served to the game.
    /// </summary>
    private const string HOST = "crosspromo-s3.dalratec.com";
    private readonly List<string> m_events = new List<string>();

    public CrossPromoTests()
    {
        start_ntp_stand_in();
        start_web_stand_in();
        // Marks this package as already installed, so a campaign promoting it is skipped.
        Environment.SetEnvironmentVariable("UNITY_INSTALLED_PACKAGES", "com.example.installed");
    }

    public override void Dispose()
    {
        Environment.SetEnvironmentVariable("UNITY_INSTALLED_PACKAGES", null);
        Environment.SetEnvironmentVariable("AB_SERVICE_VALUES", null);
        base.Dispose();
    }

    /// <summary>
    /// Writes the values to a file in the data path and points AB_SERVICE_VALUES at it; ABVariables
    /// read it when they initialize, on their own or during game start.
    /// </summary>
    private void deliver_ab_values(string json)
    {
        string path = Path.Combine(m_data_path, "ab-values.json");
        Directory.CreateDirectory(m_data_path);
        File.WriteAllText(path, json);
        Environment.SetEnvironmentVariable("AB_SERVICE_VALUES", path);
    }

    /// <summary>
    /// Builds a 33-byte header with no pixel data, enough to give a texture the requested width and
    /// height.
    /// </summary>
    private static byte[] png(int width, int height)
    {
        var data = new byte[33];
        new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(data, 0);
        // BitConverter gives little-endian bytes on little-endian machines, so Reverse makes them
        // big-endian: 640 is written as 00 00 02 80 at offsets 16 to 19, and the height goes at 20
        // to 23.
        BitConverter.GetBytes(width).Reverse().ToArray().CopyTo(data, 16);
        BitConverter.GetBytes(height).Reverse().ToArray().CopyTo(data, 20);
        return data;
    }

    /// <summary>
    /// criteria is spliced into general_properties as raw JSON fields. The store URL holds
    /// GAME_TOKEN and PLACEMENT_TYPE placeholders, filled in on redirect.
    /// </summary>
    private void campaign(string name, string package, string criteria)
    {
        string json = "{\"cross_promotion_campaign\":{\"general_properties\":{\"user_facing_name\":\"" + name + " Game\",\"campaign_revision\":1," + criteria + "},"
            + "\"market_urls\":{\"google\":\"https://play.example/" + package + "?token={GAME_TOKEN}&placement={PLACEMENT_TYPE}\"},"
            + "\"package_names\":{\"google\":\"" + package + "\"}}}";
        // Each campaign needs its JSON plus an interstitial and a banner image, all under
        // Version7/name/.
        serve(HOST, "Version7/" + name + "/" + name + ".json", Encoding.UTF8.GetBytes(json));
        serve(HOST, "Version7/" + name + "/" + name + "_interstitial.png", png(640, 960));
        serve(HOST, "Version7/" + name + "/" + name + "_banner.png", png(320, 50));
    }

    private void start_cross_promo(params string[] waterfall)
    {
        // For waterfall A, B this builds the JSON array ["A","B"].
        deliver_ab_values("{\"CrossPromo.CrossPromoVersion\":\"7\",\"CrossPromo.CrossPromoCampaignWaterfall\":[" + string.Join(",", waterfall.Select(c => "\"" + c + "\"")) + "]}");
        // Lists each campaign's two image files, so the game knows what to download for it.
        string versions = string.Join(",", waterfall.Select(c => "\"" + c + "\":{\"" + c + "_interstitial.png\":\"png\",\"" + c + "_banner.png\":\"png\"}"));
        serve(HOST, "Version7/FileVersions.json", Encoding.UTF8.GetBytes("{\"file_versions\":{" + versions + "}}"));
        CrossPromo.on_cross_promo_is_available += (available) => m_events.Add("available " + available);
        CrossPromo.on_new_cross_promo_is_available += () => m_events.Add("new");
        CrossPromo.on_cross_promo_clicked_event += (name) => m_events.Add("clicked " + name);
        CrossPromo.on_cross_promo_decline_event += (name) => m_events.Add("declined " + name);
        start_game();
        // Handlers are attached before the game starts, and the wait stops at the first event, the
        // availability report.
        run_until(() => m_events.Count > 0, 20.0f);
    }

    [Fact]
    public void ab_variables_give_defaults_until_delivered()
    {
        // Before delivery every variable holds its default: 100, and a waterfall that only holds
        // "uninitialized".
        Assert.Equal(100, ABVariables.RANDOM_SAMPLING_THRESHOLD_GCMETRICS.Value);
        Assert.Equal(new[] { "uninitialized" }, ABVariables.CROSS_PROMO_CAMPAIGN_WATERFALL.Value);
        deliver_ab_values("{\"CyleBex.Metrics.RandomSamplingThreshold.GCMetrics\":25,\"SendLeanplumMetrics\":false,\"DisabledMetricEvents\":\"Pressed\",\"CrossPromo.CrossPromoCampaignWaterfall\":[\"A\",\"B\"]}");
        // Reading the file again applies the delivered values.
        ABVariables.initialize();
        Assert.Equal(25, ABVariables.RANDOM_SAMPLING_THRESHOLD_GCMETRICS.Value);
        Assert.False(ABVariables.LEANPLUM_METRICS_ENABLED.Value);
        Assert.Equal("Pressed", ABVariables.LEANPLUM_DISABLED_EVENTS.Value);
        Assert.Equal(new[] { "A", "B" }, ABVariables.CROSS_PROMO_CAMPAIGN_WATERFALL.Value);
        // Variables left out of the delivered JSON keep their defaults.
        Assert.Equal(100, ABVariables.RANDOM_SAMPLING_THRESHOLD_LEANPLUM.Value);
        Assert.Equal("uninitialized", ABVariables.CROSS_PROMO_VERSION.Value);
    }

    [Fact]
    public void first_valid_campaign_of_the_waterfall_becomes_ready()
    {
        // Installed is skipped because its package is installed, and Advanced needs minimum level
        // 5, so Good is the first valid campaign.
        campaign("Installed", "com.example.installed", "\"minimum_level\":0");
        campaign("Advanced", "com.example.advanced", "\"minimum_level\":5");
        campaign("Good", "com.example.good", "\"minimum_level\":0,\"waterfall_advance_criteria\":\"impressions\",\"criteria_value\":2");
        start_cross_promo("Installed", "Advanced", "Good");
        // A ready campaign reports availability, then that a new campaign is available.
        Assert.Equal(new[] { "available True", "new" }, m_events);
        Assert.True(CrossPromo.IsCrossPromotionReady);
        Assert.Equal("Good Game", CrossPromo.DisplayName);
        Assert.Equal("com.example.good", CrossPromo.PackageName);
        // Texture sizes come from the served headers: the interstitial is 640 wide, the banner 50
        // high.
        Assert.Equal(640, CrossPromo.DownloadedTextures["interstitial"].width);
        Assert.Equal(50, CrossPromo.DownloadedTextures["banner"].height);
        // Downloaded images are kept on disk under CrossPromo/<campaign>/.
        Assert.True(File.Exists(Path.Combine(m_data_path, "CrossPromo", "Good", "Good_banner.png")));

        CrossPromo.redirect_to_target_url("interstitial");
        // The placeholders are filled with the game token sample-game-token and the placement
        // passed in.
        Assert.Contains("Application.OpenURL: https://play.example/com.example.good?token=sample-game-token&placement=interstitial", Log);
        CrossPromo.decline();
        // Skip(2) passes over the available and new events from start-up.
        Assert.Equal(new[] { "clicked Good", "declined Good" }, m_events.Skip(2));
    }

    [Fact]
    public void impressions_past_the_criteria_move_the_waterfall_on_and_progress_is_saved()
    {
        // First gives way after 2 impressions, Second after 5.
        campaign("First", "com.example.first", "\"waterfall_advance_criteria\":\"impressions\",\"criteria_value\":2");
        campaign("Second", "com.example.second", "\"waterfall_advance_criteria\":\"impressions\",\"criteria_value\":5");
        start_cross_promo("First", "Second");
        Assert.Equal("First", CrossPromo.CampaignName);
        CrossPromo.increase_campaign_impression_count();
        // One impression is saved to the waterfall file at once.
        Assert.Contains("\"impressions_this_cycle\":1", File.ReadAllText(Path.Combine(m_data_path, "CrossPromo", "CrossPromoWaterfall.json")));

        // restart keeps the data path, so the saved count of 1 carries over to the new start.
        restart();
        m_events.Clear();
        start_cross_promo("First", "Second");
        Assert.Equal("First", CrossPromo.CampaignName);
        // The second impression reaches First's limit of 2, so the waterfall moves to Second and
        // records First as shown this cycle.
        CrossPromo.increase_campaign_impression_count();
        run_until(() => CrossPromo.CampaignName == "Second" && CrossPromo.IsCrossPromotionReady);
        Assert.Contains("\"has_been_shown_this_cycle\":true", File.ReadAllText(Path.Combine(m_data_path, "CrossPromo", "CrossPromoWaterfall.json")));
    }

    [Fact]
    public void campaign_on_cooldown_is_skipped()
    {
        // Resting has a cooldown of an hour, and the saved state below puts it on cooldown until
        // an hour from now, so Fresh is picked.
        campaign("Resting", "com.example.resting", "\"recently_shown_cooldown_seconds\":3600");
        campaign("Fresh", "com.example.fresh", "\"minimum_level\":0");
        Directory.CreateDirectory(Path.Combine(m_data_path, "CrossPromo"));
        // Saved state written before start, in the same form as the game's own waterfall file.
        File.WriteAllText(Path.Combine(m_data_path, "CrossPromo", "CrossPromoWaterfall.json"),
            "{\"cross_promotion_campaign\":{\"Resting\":{\"user_facing_name\":\"Resting Game\",\"campaign_revision\":1,\"recently_shown_cooldown_seconds\":3600,"
            + "\"has_been_shown_this_cycle\":false,\"on_cooldown_until_time\":\"" + DateTime.UtcNow.AddHours(1).ToString() + "\"}}}");
        start_cross_promo("Resting", "Fresh");
        Assert.Equal("Fresh", CrossPromo.CampaignName);
    }

    [Fact]
    public void blank_waterfall_tracks_its_error()
    {
        // A waterfall whose only name is blank is reported as invalid contents and as a blank A/B
        // variable in the log.
        deliver_ab_values("{\"CrossPromo.CrossPromoCampaignWaterfall\":[\"\"]}");
        start_game();
        run_until(() => Log.Contains("CampaignWaterfallInvalidContents"), 20.0f);
        Assert.Contains("ABVariableBlank", Log);
        // With no valid campaign, cross promotion never becomes ready.
        Assert.False(CrossPromo.IsCrossPromotionReady);
    }
}
