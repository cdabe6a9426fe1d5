/*
 * A singleton, made on first use and kept across scene loads, owns the ad adapters. initialize
 * fills the adapter list once. Each show, cache and has_cached call looks an adapter up by its
 * get_identity string and casts it to the ad kind asked for. An unknown provider, or one lacking
 * that kind, makes the call do nothing or answer false. The adapters are given this object's name
 * for their messages; the private listener methods turn each message into a public event or a
 * metric. Unity's pause and quit are passed on to the adapters, and shutdown empties the list so
 * that initialize can build a fresh set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ad system: creates and starts the network adapters, shows and caches ads through them by provider and
/// placement, and receives their messages on its object (the adapters' callback handler).
/// </summary>
public class AdSystem : MonoBehaviour
{
	/// <summary>
	/// Instance finds or makes the object by this name, but initialize hands out gameObject.name,
	/// so adapters' messages reach this object only while it keeps that name.
	/// </summary>
	private const string SYSTEM_OBJECT_NAME = "AdSystem";

	private static AdSystem s_instance = null;
	/// <summary>
	/// Filled only by initialize and emptied by shutdown. Its order is the order in which pause and
	/// quit visit the adapters, and the first adapter with a matching identity wins a lookup.
	/// </summary>
	private readonly List<AdWrapperBase> m_adapters = new List<AdWrapperBase>();

	public event Action<string> on_interstitial_loaded_event;
	public event Action<string> on_interstitial_failed_to_load_event;
	public event Action<string> on_interstitial_displayed_event;
	public event Action<string> on_interstitial_clicked_event;
	public event Action<string> on_interstitial_dismissed_event;
	public event Action<string> on_incentivized_loaded_event;
	public event Action<string> on_incentivized_displayed_event;
	public event Action<string> on_incentivized_dismissed_event;

	public static AdSystem Instance {
		get {
			if (s_instance == null) {
				// An object with this name that is already in the scene is reused, together with
				// its own AdSystem component if it has one.
				GameObject game_object = GameObject.Find(SYSTEM_OBJECT_NAME);
				if (game_object == null) {
					game_object = new GameObject(SYSTEM_OBJECT_NAME);
				}
				s_instance = game_object.GetComponent<AdSystem>();
				if (s_instance == null) {
					s_instance = game_object.AddComponent<AdSystem>();
				}
				DontDestroyOnLoad(game_object);
			}
			return s_instance;
		}
	}

	/// <summary>
	/// Creates the network adapters and starts each with this object as its callback handler.
	/// </summary>
	public void initialize()
	{
		// While adapters exist, a second call does nothing, so no network is started twice. After
		// shutdown the list is empty and a call makes new adapters.
		if (m_adapters.Count > 0) {
			return;
		}
		m_adapters.Add(new ChartboostAdapter());
		m_adapters.Add(new InMobiAdapter());
		m_adapters.Add(new FacebookANAdapter());
		m_adapters.Add(new InternalInterstitialAdapter());
		foreach (AdWrapperBase adapter in m_adapters) {
			adapter.initialize(gameObject.name);
			Debug.Log("AdSystem: initialized " + adapter.get_identity());
		}
	}

	public void shutdown()
	{
		foreach (AdWrapperBase adapter in m_adapters) {
			adapter.shutdown();
		}
		m_adapters.Clear();
	}

	private T get_adapter<T>(string provider_name) where T : class
	{
		// Compares get_identity exactly, then casts with as, so an unknown provider and an adapter
		// not implementing T both give null; for example, get_adapter<IBanner> on an adapter that
		// is only an IInterstitial returns null.
		return m_adapters.Find((adapter) => adapter.get_identity() == provider_name) as T;
	}

	public void show_interstitial(string provider_name, string placement_alias, string placement_id)
	{
		// An unknown provider, or one without interstitials, drops the call without any log or
		// event.
		IInterstitial adapter = get_adapter<IInterstitial>(provider_name);
		if (adapter != null) {
			adapter.show(placement_alias, placement_id);
		}
	}

	public void cache_interstitial(string provider_name, string placement_alias, string placement_id)
	{
		IInterstitial adapter = get_adapter<IInterstitial>(provider_name);
		if (adapter != null) {
			adapter.cache(placement_alias, placement_id);
		}
	}

	public bool has_cached_interstitial(string provider_name, string placement_id)
	{
		IInterstitial adapter = get_adapter<IInterstitial>(provider_name);
		// False both when the provider can't show interstitials and when nothing is cached for
		// placement_id; callers can't tell these cases apart.
		return adapter != null && adapter.has_cached(placement_id);
	}

	public void show_incentivized(string provider_name, string placement_alias, string placement_id)
	{
		IIncentivized adapter = get_adapter<IIncentivized>(provider_name);
		if (adapter != null) {
			adapter.show(placement_alias, placement_id);
		}
	}

	public void cache_incentivized(string provider_name, string placement_alias, string placement_id)
	{
		IIncentivized adapter = get_adapter<IIncentivized>(provider_name);
		if (adapter != null) {
			adapter.cache(placement_alias, placement_id);
		}
	}

	public bool has_cached_incentivized(string provider_name, string placement_id)
	{
		IIncentivized adapter = get_adapter<IIncentivized>(provider_name);
		return adapter != null && adapter.has_cached(placement_id);
	}

	/// <summary>
	/// The banner adapter of the provider, or null when it shows no banners.
	/// </summary>
	public IBanner get_banner(string provider_name)
	{
		return get_adapter<IBanner>(provider_name);
	}

	private void OnApplicationPause(bool paused)
	{
		foreach (AdWrapperBase adapter in m_adapters) {
			// An adapter that is both kinds is told twice, once through each interface; one that
			// is neither kind is skipped.
			IInterstitial interstitial = adapter as IInterstitial;
			IIncentivized incentivized = adapter as IIncentivized;
			if (paused) {
				if (interstitial != null) interstitial.on_pause();
				if (incentivized != null) incentivized.on_pause();
			} else {
				if (interstitial != null) interstitial.on_unpause();
				if (incentivized != null) incentivized.on_unpause();
			}
		}
	}

	private void OnApplicationQuit()
	{
		foreach (AdWrapperBase adapter in m_adapters) {
			if (adapter is IInterstitial) (adapter as IInterstitial).on_quit();
			if (adapter is IIncentivized) (adapter as IIncentivized).on_quit();
		}
	}

	// Messages from the adapters and the networks: each names the provider and placement.

	private void interstitial_loaded_listener(string provider_and_placement) { raise(on_interstitial_loaded_event, provider_and_placement); }
	private void interstitial_failed_to_load_listener(string provider_and_placement) { raise(on_interstitial_failed_to_load_event, provider_and_placement); }
	private void interstitial_displayed_listener(string provider_and_placement) { raise(on_interstitial_displayed_event, provider_and_placement); }
	private void interstitial_clicked_listener(string provider_and_placement) { raise(on_interstitial_clicked_event, provider_and_placement); }
	private void interstitial_dismissed_listener(string provider_and_placement) { raise(on_interstitial_dismissed_event, provider_and_placement); }
	private void incentivized_loaded_listener(string provider_and_placement) { raise(on_incentivized_loaded_event, provider_and_placement); }
	private void incentivized_displayed_listener(string provider_and_placement) { raise(on_incentivized_displayed_event, provider_and_placement); }
	private void incentivized_dismissed_listener(string provider_and_placement) { raise(on_incentivized_dismissed_event, provider_and_placement); }

	/// <summary>
	/// These five raise no public event; each only sends a metric in the Ads category, named by its
	/// fixed event name, with the provider and placement string passed on as given.
	/// </summary>
	private void track_interstitial_loaded_listener(string provider_and_placement) { track("InterstitialLoaded", provider_and_placement); }
	private void track_interstitial_failed_to_load_listener(string provider_and_placement) { track("InterstitialFailedToLoad", provider_and_placement); }
	private void track_interstitial_displayed_listener(string provider_and_placement) { track("InterstitialDisplayed", provider_and_placement); }
	private void track_interstitial_clicked_listener(string provider_and_placement) { track("InterstitialClicked", provider_and_placement); }
	private void track_interstitial_dismissed_listener(string provider_and_placement) { track("InterstitialDismissed", provider_and_placement); }

	private static void raise(Action<string> ad_event, string provider_and_placement)
	{
		// The delegate was read into the parameter before the call, so a handler unsubscribed
		// during the call still runs this time.
		if (ad_event != null) {
			ad_event(provider_and_placement);
		}
	}

	private static void track(string event_name, string provider_and_placement)
	{
		Metrics.track_event(new MetricEventData(event_name, "Ads", provider_and_placement), MetricsLevel.Normal);
	}
}
