/*
 * Tests AdSystem interstitials and banners on a started game, recording each interstitial event as
 * its kind followed by the name the handler receives. Most assertions compare that ordered list,
 * so they check both which events fire and their order: loaded, displayed, optionally clicked,
 * dismissed, or failed. Two house ads with fixed availability let the waterfall test choose which
 * ad in a placement's list is showable. The last test also checks that shutdown detaches the
 * system from house ad events and that initialize starts with an empty cache.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// Never able to show, so a placement that lists only this ad cannot be cached.
/// </summary>
public class BusyHouseAd : InternalInterstitial
{
    public override string Identifier { get { return "busy_house_ad"; } }
    public override bool can_show() { return false; }
}

public class ReadyHouseAd : InternalInterstitial
{
    public override string Identifier { get { return "ready_house_ad"; } }
    public override bool can_show() { return true; }

    /// <summary>
    /// Acts as a user who taps the play button and then closes the ad, so one show yields clicked
    /// and dismissed right after displayed.
    /// </summary>
    public override void show(string placement_alias, string placement_id)
    {
        base.show(placement_alias, placement_id);
        invoke_click_event("play_button");
        invoke_dismiss_event();
    }
}

public class AdTests : GameTest
{
    private readonly List<string> m_events = new List<string>();
    private readonly AdSystem m_ads;

    public AdTests()
    {
        start_game();
        m_ads = AdSystem.Instance;
        // The name each handler receives is expected to be the provider and the alias joined by an
        // underscore, for example InMobi_alias.
        m_ads.on_interstitial_loaded_event += (p) => m_events.Add("loaded " + p);
        m_ads.on_interstitial_failed_to_load_event += (p) => m_events.Add("failed " + p);
        m_ads.on_interstitial_displayed_event += (p) => m_events.Add("displayed " + p);
        m_ads.on_interstitial_clicked_event += (p) => m_events.Add("clicked " + p);
        m_ads.on_interstitial_dismissed_event += (p) => m_events.Add("dismissed " + p);
    }

    /// <summary>
    /// provider_id is the id expected in the cache log line: InMobi has a separate id for
    /// level_end, while Chartboost reuses the placement name.
    /// </summary>
    [Theory]
    [InlineData("InMobi", "level_end", "inmobi-interstitial-level-end")]
    [InlineData("InMobi", "menu", "inmobi-interstitial")]
    [InlineData("FacebookAN", "menu", "fan-interstitial")]
    [InlineData("Chartboost", "menu", "menu")]
    public void network_interstitial_is_cached_then_shown(string provider, string placement, string provider_id)
    {
        Assert.Contains("AdSystem: initialized " + provider, Log);
        m_ads.cache_interstitial(provider, "alias", placement);
        // has_cached_interstitial is true here, after caching, and false once show has consumed
        // the cached ad.
        Assert.True(m_ads.has_cached_interstitial(provider, placement));
        Assert.Contains("cache interstitial " + provider + "_alias provider id " + provider_id, Log);
        run(0.2f);
        m_ads.show_interstitial(provider, "alias", placement);
        Assert.False(m_ads.has_cached_interstitial(provider, placement));
        run(0.3f);
        // A network interstitial that is shown and closed gives no clicked event, unlike
        // ReadyHouseAd below.
        Assert.Equal(new[] { "loaded ", "displayed ", "dismissed " }.Select(e => e + provider + "_alias"), m_events);
        // Displaying also logs a metric named after the same provider_alias string.
        Assert.Contains("Metric [Normal] InterstitialDisplayed/Ads/" + provider + "_alias", Log);
    }

    [Fact]
    public void inmobi_banner_follows_the_ad_system()
    {
        // GCInMobiBanner.State exposes the banner's last lifecycle step, so each call can be
        // checked in turn; the 30 shows up as the refresh interval in seconds.
        IBanner banner = m_ads.get_banner("InMobi");
        Assert.True(banner.enable(30, AdSystemBannerPosition.Bottom, null));
        Assert.Equal("created at Bottom every 30s", GCInMobiBanner.State);
        banner.show();
        Assert.Equal("shown", GCInMobiBanner.State);
        banner.hide();
        Assert.Equal("hidden", GCInMobiBanner.State);
        banner.disable();
        Assert.Equal("destroyed", GCInMobiBanner.State);
        // Chartboost offers no banner, so the lookup gives null instead of an adapter.
        Assert.Null(m_ads.get_banner("Chartboost"));
    }

    [Fact]
    public void house_ad_waterfall_shows_the_first_that_can_show()
    {
        // level_end lists the busy ad first, so caching it must skip that ad and settle on
        // ready_house_ad.
        InternalInterstitialAdapter.add_placement("level_end", new[] { "busy_house_ad", "ready_house_ad" });
        InternalInterstitialAdapter.add_placement("busy", new[] { "busy_house_ad" });
        m_ads.cache_interstitial("InternalInterstitial", "end", "level_end");
        m_ads.show_interstitial("InternalInterstitial", "end", "level_end");
        // Both cache calls fail at once: busy's only ad cannot show, and the placement nowhere was
        // never added.
        m_ads.cache_interstitial("InternalInterstitial", "busy", "busy");
        m_ads.cache_interstitial("InternalInterstitial", "unknown", "nowhere");
        // Unlike a network provider, the internal placement still reports cached after it has been
        // shown.
        Assert.True(m_ads.has_cached_interstitial("InternalInterstitial", "level_end"));
        Assert.False(m_ads.has_cached_interstitial("InternalInterstitial", "busy"));
        Assert.Equal(new[] { "loaded InternalInterstitial_end", "displayed InternalInterstitial_end", "clicked InternalInterstitial_end",
                             "dismissed InternalInterstitial_end", "failed InternalInterstitial_busy", "failed InternalInterstitial_unknown" }, m_events);

        // After shutdown, a house ad shown directly adds nothing to the six recorded events.
        m_ads.shutdown();
        new ReadyHouseAd().show("after", "level_end");
        Assert.Equal(6, m_events.Count);
        // Initializing again starts with an empty cache, so the earlier level_end entry is gone.
        m_ads.initialize();
        Assert.False(m_ads.has_cached_interstitial("InternalInterstitial", "level_end"));
    }
}
