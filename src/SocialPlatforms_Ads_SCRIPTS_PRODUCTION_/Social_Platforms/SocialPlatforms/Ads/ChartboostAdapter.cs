/*====================================================================================
/
/	ChartboostAdapter
/
/==================================================================================*/
using UnityEngine;
using System.Collections;
/*====================================================================================
/
/	ChartboostAdapter
/
/==================================================================================*/
public sealed class ChartboostAdapter : AdWrapperBase, IIncentivized, IInterstitial
{
	// ========================================
	// PROPERTIES
	// ========================================
	private bool m_initialized = false;
	// ========================================
	// SINGLETON
	// ========================================
	static private ChartboostAdapter s_instance = null;
	// ========================================
	// PUBLIC METHODS
	// ========================================
	void IInterstitial.show(string placement_alias, string placement_id)
	{
		// Builds the key table the native interstitial bridge reads; Chartboost puts placement_id
		// into both GC_PLACEMENT_ID and GC_PROVIDER_ID, so no AppIDs lookup happens here, unlike
		// the FacebookAN and InMobi adapters.
		Hashtable value_table = new Hashtable();
		value_table["GC_PLACEMENT_ALIAS"] = placement_alias;
		value_table["GC_PLACEMENT_ID"] = placement_id;
		value_table["GC_PROVIDER_NAME"] = get_identity();
		value_table["GC_PROVIDER_ID"] = placement_id;
		
		// The false flag asks the bridge to display now; cache sends the same table with true.
		GCChartboostInterstitial.request_interstitial(value_table, false);
	}
	void IInterstitial.cache(string placement_alias, string placement_id)
	{		
		// Same table as show, so show and cache differ only in the flag passed to the bridge.
		Hashtable value_table = new Hashtable();
		value_table["GC_PLACEMENT_ALIAS"] = placement_alias;
		value_table["GC_PLACEMENT_ID"] = placement_id;
		value_table["GC_PROVIDER_NAME"] = get_identity();
		value_table["GC_PROVIDER_ID"] = placement_id;
		
		// The true flag asks the bridge to load the ad without displaying it.
		GCChartboostInterstitial.request_interstitial(value_table, true);
	}
	bool IInterstitial.has_cached(string placement_id)
	{
		// Queried by the raw placement_id, which is the same value show and cache send as
		// GC_PROVIDER_ID.
		return GCChartboostInterstitial.has_cached_interstitial(placement_id);
	}
	void IInterstitial.on_pause()
	{
	}
	void IInterstitial.on_unpause()
	{
		// Only the interstitial bridge is told about unpause; the incentivized on_unpause below is
		// empty.
		GCChartboostInterstitial.unpaused();
	}
	void IInterstitial.on_quit()
	{
	}
	//=====================================
	void IIncentivized.show(string placement_alias, string placement_id)
	{
		// Same key layout as the interstitial path, routed to the incentivized bridge instead.
		Hashtable value_table = new Hashtable();
		value_table["GC_PLACEMENT_ALIAS"] = placement_alias;
		value_table["GC_PLACEMENT_ID"] = placement_id;
		value_table["GC_PROVIDER_NAME"] = get_identity();
		value_table["GC_PROVIDER_ID"] = placement_id;
		
		// false means display now rather than cache.
		GCChartboostIncentivized.request_incentivized(value_table, false);
	}
	void IIncentivized.cache(string placement_alias, string placement_id)
	{		
		Hashtable value_table = new Hashtable();
		value_table["GC_PLACEMENT_ALIAS"] = placement_alias;
		value_table["GC_PLACEMENT_ID"] = placement_id;
		value_table["GC_PROVIDER_NAME"] = get_identity();
		value_table["GC_PROVIDER_ID"] = placement_id;
		
		// true means cache only.
		GCChartboostIncentivized.request_incentivized(value_table, true);
	}
	bool IIncentivized.has_cached(string placement_id)
	{
		// Looked up by the raw placement_id, matching the provider ID the two methods above send.
		return GCChartboostIncentivized.has_cached_incentivized(placement_id);
	}
	void IIncentivized.on_pause()
	{
	}
	void IIncentivized.on_unpause()
	{
	}
	void IIncentivized.on_quit()
	{
	}
	// ========================================
	// INHERITED METHODS
	// ========================================
	override public string get_identity()
	{
		// This string is written into GC_PROVIDER_NAME of every table this adapter builds.
		return "Chartboost";
	}
	override public void initialize(string callback_handler)
	{
		// In the editor nothing is started, so m_initialized stays false and shutdown does
		// nothing.
		if(Application.isEditor == true)
		{
			return;
		}
		// Both the app ID and the signature must be configured; if either is missing, initialize
		// returns before any callback handler is set.
		if(!AppIDs.has_string_id(ValidAppIDs.ChartboostID) || !AppIDs.has_string_id(ValidAppIDs.ChartboostSignature))
		{
			return;
		}
		// Set only after both guards pass; shutdown clears it again.
		s_instance = this;
		
		// Both bridges get the handler name, but init is called only on the interstitial bridge,
		// with the shared app ID and signature.
		GCChartboostInterstitial.set_callback_handler(callback_handler);
		GCChartboostIncentivized.set_callback_handler(callback_handler);
		// SDK logging is automatic only in development builds; enable_test_mode turns it on in any
		// build.
		if(Debug.isDebugBuild)
		{
			GCChartboostInterstitial.enable_sdk_logging();
		}
		GCChartboostInterstitial.init(AppIDs.ChartboostID, AppIDs.ChartboostSignature);
		
		// Set last, so it is true only when every step above has run.
		m_initialized = true;
	}
	override public void shutdown()
	{
		// Skips teardown when initialize returned early, which also covers every editor session.
		if(m_initialized == false || Application.isEditor == true)
		{
			return;
		}
		// The SDK is stopped before it is destroyed, and only through the interstitial bridge,
		// matching the single init call.
		GCChartboostInterstitial.stop();
		GCChartboostInterstitial.destroy();
		
		s_instance = null;
	}
	//=====================================
	override public void enable_test_mode()
	{
		// For this provider, test mode means only SDK logging.
		GCChartboostInterstitial.enable_sdk_logging();
	}
	//=====================================
	override public void create_platform_banner(Hashtable value_table)
	{
	}
	override public void create_platform_interstitial(Hashtable value_table)
	{
		// Writes GC_PLACEMENT_ID into GC_PROVIDER_ID on the caller's table in place; a non-string
		// value becomes null through the as cast.
		string interstitial_id = value_table["GC_PLACEMENT_ID"] as string;
		value_table["GC_PROVIDER_ID"] = interstitial_id;
		
		GCChartboostInterstitial.create_platform_interstitial(value_table);
	}
	override public void create_platform_incentivized(Hashtable value_table)
	{
		// Same in-place copy as the interstitial version, for the incentivized bridge.
		string incentized_id = value_table["GC_PLACEMENT_ID"] as string;
		value_table["GC_PROVIDER_ID"] = incentized_id;
		
		GCChartboostIncentivized.create_platform_incentivized(value_table);
	}
}
