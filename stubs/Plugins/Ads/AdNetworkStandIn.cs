// Stand-ins for the ad networks' native plugin wrappers (Chartboost, InMobi, Facebook Audience Network). An ad
// service is not rebuilt: a request is logged with its provider id and answered on a later frame by SendMessage to
// the callback handler object: loaded when caching; displayed, then dismissed, when showing. has_cached reflects
// what was cached and not yet shown.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal sealed class AdNetworkStandIn
{
    private readonly string m_name;
    private readonly string m_ad_type;
    private readonly HashSet<string> m_cached = new HashSet<string>();
    private string m_callback_handler;

    internal AdNetworkStandIn(string name, string ad_type)
    {
        m_name = name;
        m_ad_type = ad_type;
    }

    internal void log(string message) { Debug.Log(m_name + ": " + message); }

    internal void set_callback_handler(string callback_handler) { m_callback_handler = callback_handler; }

    internal bool has_cached(string provider_id) { return m_cached.Contains(provider_id); }

    internal void request(Hashtable value_table, bool cache_only)
    {
        string provider_id = value_table["GC_PROVIDER_ID"] as string;
        string provider_and_placement = value_table["GC_PROVIDER_NAME"] + "_" + value_table["GC_PLACEMENT_ALIAS"];
        log((cache_only ? "cache " : "show ") + m_ad_type + " " + provider_and_placement + " provider id " + provider_id);
        if (cache_only)
        {
            m_cached.Add(provider_id);
            StandInFrames.later(() => send("loaded", provider_and_placement));
            return;
        }
        m_cached.Remove(provider_id);
        StandInFrames.later(() =>
        {
            send("displayed", provider_and_placement);
            StandInFrames.later(() => send("dismissed", provider_and_placement));
        });
    }

    private void send(string what, string provider_and_placement)
    {
        var handler = GameObject.Find(m_callback_handler);
        if (handler == null) return;
        handler.SendMessage(m_ad_type + "_" + what + "_listener", provider_and_placement);
        if (m_ad_type == "interstitial") handler.SendMessage("track_interstitial_" + what + "_listener", provider_and_placement);
    }
}

public static class GCChartboostInterstitial
{
    private static readonly AdNetworkStandIn s_network = new AdNetworkStandIn("GCChartboostInterstitial", "interstitial");
    public static void init(string app_id, string app_signature) { s_network.log("init " + app_id + " " + app_signature); }
    public static void set_callback_handler(string callback_handler) { s_network.set_callback_handler(callback_handler); }
    public static void enable_sdk_logging() { s_network.log("sdk logging on"); }
    public static void request_interstitial(Hashtable value_table, bool cache_only) { s_network.request(value_table, cache_only); }
    public static bool has_cached_interstitial(string placement_id) { return s_network.has_cached(placement_id); }
    public static void create_platform_interstitial(Hashtable value_table) { s_network.log("platform interstitial " + value_table["GC_PROVIDER_ID"]); }
    public static void unpaused() { s_network.log("unpaused"); }
    public static void stop() { s_network.log("stop"); }
    public static void destroy() { s_network.log("destroy"); }
}

public static class GCChartboostIncentivized
{
    private static readonly AdNetworkStandIn s_network = new AdNetworkStandIn("GCChartboostIncentivized", "incentivized");
    public static void set_callback_handler(string callback_handler) { s_network.set_callback_handler(callback_handler); }
    public static void request_incentivized(Hashtable value_table, bool cache_only) { s_network.request(value_table, cache_only); }
    public static bool has_cached_incentivized(string placement_id) { return s_network.has_cached(placement_id); }
    public static void create_platform_incentivized(Hashtable value_table) { s_network.log("platform incentivized " + value_table["GC_PROVIDER_ID"]); }
}

public static class GCFacebookANInterstitial
{
    private static readonly AdNetworkStandIn s_network = new AdNetworkStandIn("GCFacebookANInterstitial", "interstitial");
    public static void set_callback_handler(string callback_handler) { s_network.set_callback_handler(callback_handler); }
    public static void request_interstitial(Hashtable value_table, bool cache_only) { s_network.request(value_table, cache_only); }
    public static bool has_cached_interstitial(string provider_id) { return s_network.has_cached(provider_id); }
    public static void create_platform_interstitial(Hashtable value_table) { s_network.log("platform interstitial " + value_table["GC_PROVIDER_ID"]); }
}

public static class GCInMobiInterstitial
{
    private static readonly AdNetworkStandIn s_network = new AdNetworkStandIn("GCInMobiInterstitial", "interstitial");
    public static void init(string account_id) { s_network.log("init " + account_id); }
    public static void set_callback_handler(string callback_handler) { s_network.set_callback_handler(callback_handler); }
    public static void enable_sdk_logging() { s_network.log("sdk logging on"); }
    public static void enable_test_mode() { s_network.log("test mode on"); }
    public static void request_interstitial(Hashtable value_table, bool cache_only) { s_network.request(value_table, cache_only); }
    public static bool has_cached_interstitial(string interstitial_id) { return s_network.has_cached(interstitial_id); }
    public static void create_platform_interstitial(Hashtable value_table) { s_network.log("platform interstitial " + value_table["GC_PROVIDER_ID"]); }
    public static void unpaused() { s_network.log("unpaused"); }
    public static void stop() { s_network.log("stop"); }
    public static void destroy() { s_network.log("destroy"); }
}

public static class GCInMobiIncentivized
{
    private static readonly AdNetworkStandIn s_network = new AdNetworkStandIn("GCInMobiIncentivized", "incentivized");
    public static void init(string account_id) { s_network.log("init " + account_id); }
    public static void set_callback_handler(string callback_handler) { s_network.set_callback_handler(callback_handler); }
    public static void request_incentivized(Hashtable value_table, bool cache_only) { s_network.request(value_table, cache_only); }
    public static bool has_cached_incentivized(string incentivized_id) { return s_network.has_cached(incentivized_id); }
    public static void create_platform_incentivized(Hashtable value_table) { s_network.log("platform incentivized " + value_table["GC_PROVIDER_ID"]); }
    public static void destroy() { s_network.log("destroy"); }
}

/// <summary>The InMobi banner: its state is logged and kept in State.</summary>
public static class GCInMobiBanner
{
    private static readonly AdNetworkStandIn s_network = new AdNetworkStandIn("GCInMobiBanner", "banner");
    public static string State { get; private set; }
    public static void init(string account_id, string banner_id) { s_network.log("init " + account_id + " banner " + banner_id); }
    public static void set_callback_handler(string callback_handler) { s_network.set_callback_handler(callback_handler); }
    public static void enable_test_mode() { s_network.log("test mode on"); }
    public static void create_banner(int refresh_frequency_in_sec, AdSystemBannerPosition position) { set_state("created at " + position + " every " + refresh_frequency_in_sec + "s"); }
    public static void destroy_banner() { set_state("destroyed"); }
    public static void show_banner() { set_state("shown"); }
    public static void hide_banner() { set_state("hidden"); }
    public static void refresh_banner() { s_network.log("refresh"); }
    public static void create_platform_banner(Hashtable value_table) { s_network.log("platform banner " + value_table["GC_PROVIDER_ID"]); }

    private static void set_state(string state)
    {
        State = state;
        s_network.log(state);
    }
}
