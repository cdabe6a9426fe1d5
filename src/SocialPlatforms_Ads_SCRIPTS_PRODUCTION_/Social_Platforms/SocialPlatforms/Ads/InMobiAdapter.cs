/*====================================================================================
/
/	InMobiAdapter
/
/==================================================================================*/
using UnityEngine;
using System.Collections;
/*====================================================================================
/
/	InMobiAdapter
/
/==================================================================================*/
public sealed class InMobiAdapter : AdWrapperBase, IBanner, IIncentivized, IInterstitial
{
	// ========================================
	// PROPERTIES
	// ========================================
	private bool m_banner_initialized = false;
	/// <summary>
	/// Each flag records whether the matching ID is configured, decided in initialize; shutdown
	/// tears down only the parts whose flag is set.
	/// </summary>
	private bool m_interstitial_initialized = false;
	private bool m_incentivized_initialized = false;
	
	/// <summary>
	/// Names of the AppIDs entries for the default IDs, used as prefixes for per-placement
	/// overrides; both stay empty until initialize finds the matching ID.
	/// </summary>
	private string m_interstitial_default_placement = string.Empty;
	private string m_incentivized_default_placement = string.Empty;
	// ========================================
	// PUBLIC METHODS
	// ========================================
	void IInterstitial.show(string placement_alias, string placement_id)
	{
		// Defaults to the InMobiInterstitialID value; if an entry named prefix + "_" +
		// placement_id exists, its value is used instead, so placement "2" checks prefix_2.
		string interstitial_id = AppIDs.InMobiInterstitialID;
		if(AppIDs.has_string_id(m_interstitial_default_placement + "_" + placement_id) == true)
		{
			interstitial_id = AppIDs.get_string_id(m_interstitial_default_placement + "_" + placement_id);
		}
		
		Hashtable value_table = new Hashtable();
		value_table["GC_PLACEMENT_ALIAS"] = placement_alias;
		value_table["GC_PLACEMENT_ID"] = placement_id;
		value_table["GC_PROVIDER_NAME"] = get_identity();
		value_table["GC_PROVIDER_ID"] = interstitial_id;
		
		// false means display now.
		GCInMobiInterstitial.request_interstitial(value_table, false);
	}
	void IInterstitial.cache(string placement_alias, string placement_id)
	{
		// Same default-then-override resolution as show.
		string interstitial_id = AppIDs.InMobiInterstitialID;
		if(AppIDs.has_string_id(m_interstitial_default_placement + "_" + placement_id) == true)
		{
			interstitial_id = AppIDs.get_string_id(m_interstitial_default_placement + "_" + placement_id);
		}
		
		Hashtable value_table = new Hashtable();
		value_table["GC_PLACEMENT_ALIAS"] = placement_alias;
		value_table["GC_PLACEMENT_ID"] = placement_id;
		value_table["GC_PROVIDER_NAME"] = get_identity();
		value_table["GC_PROVIDER_ID"] = interstitial_id;
		
		// true means load without displaying.
		GCInMobiInterstitial.request_interstitial(value_table, true);
	}
	bool IInterstitial.has_cached(string placement_id)
	{
		// Same resolution, so the cache check uses the ID that show and cache requested with.
		string interstitial_id = AppIDs.InMobiInterstitialID;
		if(AppIDs.has_string_id(m_interstitial_default_placement + "_" + placement_id) == true)
		{
			interstitial_id = AppIDs.get_string_id(m_interstitial_default_placement + "_" + placement_id);
		}
		
		return GCInMobiInterstitial.has_cached_interstitial(interstitial_id);
	}
	void IInterstitial.on_pause()
	{
	}
	void IInterstitial.on_unpause()
	{
		// Only the interstitial bridge is told about unpause; the incentivized and banner paths
		// are not.
		GCInMobiInterstitial.unpaused();
	}
	void IInterstitial.on_quit()
	{
	}
	//=====================================
	void IIncentivized.show(string placement_alias, string placement_id)
	{
		// Same scheme as the interstitial path, using the incentivized default and prefix.
		string incentivized_id = AppIDs.InMobiIncentivizedID;
		if(AppIDs.has_string_id(m_incentivized_default_placement + "_" + placement_id) == true)
		{
			incentivized_id = AppIDs.get_string_id(m_incentivized_default_placement + "_" + placement_id);
		}
		
		Hashtable value_table = new Hashtable();
		value_table["GC_PLACEMENT_ALIAS"] = placement_alias;
		value_table["GC_PLACEMENT_ID"] = placement_id;
		value_table["GC_PROVIDER_NAME"] = get_identity();
		value_table["GC_PROVIDER_ID"] = incentivized_id;
		
		// false means display now.
		GCInMobiIncentivized.request_incentivized(value_table, false);
	}
	void IIncentivized.cache(string placement_alias, string placement_id)
	{
		// Same resolution as the incentivized show.
		string incentivized_id = AppIDs.InMobiIncentivizedID;
		if(AppIDs.has_string_id(m_incentivized_default_placement + "_" + placement_id) == true)
		{
			incentivized_id = AppIDs.get_string_id(m_incentivized_default_placement + "_" + placement_id);
		}
		
		Hashtable value_table = new Hashtable();
		value_table["GC_PLACEMENT_ALIAS"] = placement_alias;
		value_table["GC_PLACEMENT_ID"] = placement_id;
		value_table["GC_PROVIDER_NAME"] = get_identity();
		value_table["GC_PROVIDER_ID"] = incentivized_id;
		
		// true means cache only.
		GCInMobiIncentivized.request_incentivized(value_table, true);
	}
	bool IIncentivized.has_cached(string placement_id)
	{
		// Resolves the same ID that show and cache would request.
		string incentivized_id = AppIDs.InMobiIncentivizedID;
		if(AppIDs.has_string_id(m_incentivized_default_placement + "_" + placement_id) == true)
		{
			incentivized_id = AppIDs.get_string_id(m_incentivized_default_placement + "_" + placement_id);
		}
		
		return GCInMobiIncentivized.has_cached_incentivized(incentivized_id);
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
	//=====================================
	bool IBanner.enable(int refresh_frequency_in_sec, AdSystemBannerPosition position, string params_in)
	{
		// Returns false in the editor so the caller knows no banner exists; elsewhere it returns
		// true without checking m_banner_initialized.
		if(Application.isEditor == true)
		{
			return false;
		}
		
		// params_in is not used; only the refresh period and position reach the bridge.
		GCInMobiBanner.create_banner(refresh_frequency_in_sec, position);
		
		return true;
	}
	void IBanner.disable()
	{
		// Disable destroys the native banner, while hide keeps it for a later show.
		GCInMobiBanner.destroy_banner();
	}
	void IBanner.show()
	{
		GCInMobiBanner.show_banner();
	}
	void IBanner.hide()
	{
		GCInMobiBanner.hide_banner();
	}
	void IBanner.next()
	{
		// Asks the bridge to refresh the current banner.
		GCInMobiBanner.refresh_banner();
	}
	// ========================================
	// INHERITED METHODS
	// ========================================
	override public string get_identity()
	{
		// Written into GC_PROVIDER_NAME of each request table.
		return "InMobi";
	}
	override public void initialize(string callback_handler)
	{
		// In the editor all three flags stay false, so shutdown later does nothing.
		if(Application.isEditor == true)
		{
			return;
		}
		
		// SDK logging is switched on through the interstitial bridge only.
		if(Debug.isDebugBuild)
		{
			GCInMobiInterstitial.enable_sdk_logging();
		}
		
		// The handler name is registered on all three bridges before checking which IDs exist.
		GCInMobiInterstitial.set_callback_handler(callback_handler);
		GCInMobiIncentivized.set_callback_handler(callback_handler);
		GCInMobiBanner.set_callback_handler(callback_handler);
		
		// Each ad type is enabled only if its own ID is configured, so any mix of the three can be
		// active.
		m_banner_initialized = AppIDs.has_string_id(ValidAppIDs.InMobiBannerID);
		m_interstitial_initialized = AppIDs.has_string_id(ValidAppIDs.InMobiInterstitialID);
		m_incentivized_initialized = AppIDs.has_string_id(ValidAppIDs.InMobiIncentivizedID);
		
		// The prefix is stored only when the ID exists; otherwise it stays empty.
		if(m_interstitial_initialized == true)
		{
			m_interstitial_default_placement = AppIDs.get_app_id_name_by_enum(ValidAppIDs.InMobiInterstitialID);
			// Each ad type is initialized separately with the shared account ID.
			GCInMobiInterstitial.init(AppIDs.InMobiAccountID);
		}
		
		if(m_incentivized_initialized == true)
		{
			m_incentivized_default_placement = AppIDs.get_app_id_name_by_enum(ValidAppIDs.InMobiIncentivizedID);
			GCInMobiIncentivized.init(AppIDs.InMobiAccountID);
		}
		
		if(m_banner_initialized == true)
		{
			// The banner needs both the account ID and the banner ID.
			GCInMobiBanner.init(AppIDs.InMobiAccountID, AppIDs.InMobiBannerID);
		}
	}
	override public void shutdown()
	{
		// Goes through the explicit IBanner implementation, which destroys the native banner.
		if(m_banner_initialized == true)
		{
			(this as IBanner).disable();
		}
		if(m_interstitial_initialized == true)
		{
			// The interstitial SDK is stopped and then destroyed; the incentivized one below is
			// only destroyed.
			GCInMobiInterstitial.stop();
			GCInMobiInterstitial.destroy();
		}
		if(m_incentivized_initialized == true)
		{
			GCInMobiIncentivized.destroy();
		}
	}
	//=====================================
	override public void enable_test_mode()
	{
		// Test mode is turned on for the interstitial and banner bridges, not the incentivized
		// one.
		GCInMobiInterstitial.enable_test_mode();
		GCInMobiBanner.enable_test_mode();
	}
	//=====================================
	override public void create_platform_banner(Hashtable value_table)
	{
		// The table is passed through unchanged.
		GCInMobiBanner.create_platform_banner(value_table);
	}
	override public void create_platform_interstitial(Hashtable value_table)
	{	
		// Same resolution as the interstitial show, keyed by the table's GC_PLACEMENT_ID; the
		// result is written back into the caller's table.
		string interstitial_id = AppIDs.InMobiInterstitialID;
		if(AppIDs.has_string_id(m_interstitial_default_placement + "_" + value_table["GC_PLACEMENT_ID"]) == true)
		{
			interstitial_id = AppIDs.get_string_id(m_interstitial_default_placement + "_" + value_table["GC_PLACEMENT_ID"].ToString());
		}
		
		value_table["GC_PROVIDER_ID"] = interstitial_id;
		
		GCInMobiInterstitial.create_platform_interstitial(value_table);
	}	
	override public void create_platform_incentivized(Hashtable value_table)
	{
		// Same resolution for incentivized, also written into the caller's table in place.
		string incentivized_id = AppIDs.InMobiIncentivizedID;
		if(AppIDs.has_string_id(m_incentivized_default_placement + "_" + value_table["GC_PLACEMENT_ID"]) == true)
		{
			incentivized_id = AppIDs.get_string_id(m_incentivized_default_placement + "_" + value_table["GC_PLACEMENT_ID"].ToString());
		}
		
		value_table["GC_PROVIDER_ID"] = incentivized_id;
		
		GCInMobiIncentivized.create_platform_incentivized(value_table);
	}
}
