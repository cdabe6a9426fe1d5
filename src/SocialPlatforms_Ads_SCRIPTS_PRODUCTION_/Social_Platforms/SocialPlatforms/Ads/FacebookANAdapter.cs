/*====================================================================================
/
/	FacebookANAdapter
/
/==================================================================================*/
using UnityEngine;
using System.Collections;
/*====================================================================================
/
/	FacebookANAdapter
/
/==================================================================================*/
public sealed class FacebookANAdapter : AdWrapperBase, IInterstitial
{
	// ========================================
	// PROPERTIES
	// ========================================
	private bool m_initialized = false;
	/// <summary>
	/// Holds the name of the AppIDs entry for the default interstitial ID, not the ID itself; it
	/// stays empty until initialize finds that entry, and per-placement overrides are looked up
	/// under this name plus "_" plus the placement ID.
	/// </summary>
	private string m_interstitial_default_placement = string.Empty;
	// ========================================
	// PUBLIC METHODS
	// ========================================
	void IInterstitial.show(string placement_alias, string placement_id)
	{		
		// Before a successful initialize the call simply returns, and no failure is reported to
		// the callback handler.
		if(m_initialized == false)
		{
			return;	
		}
		
		// Starts from the default ID and switches to a per-placement one if it exists; for a
		// default entry name N and placement "menu", the entry "N_menu" wins when present.
		string provider_id = AppIDs.get_string_id(m_interstitial_default_placement);
		if(AppIDs.has_string_id(m_interstitial_default_placement + "_" + placement_id) == true)
		{
			provider_id = AppIDs.get_string_id(m_interstitial_default_placement + "_" + placement_id);
		}
		
		Hashtable value_table = new Hashtable();
		value_table["GC_PLACEMENT_ALIAS"] = placement_alias;
		value_table["GC_PLACEMENT_ID"] = placement_id;
		value_table["GC_PROVIDER_NAME"] = get_identity();
		value_table["GC_PROVIDER_ID"] = provider_id;
		
		// false means display now.
		GCFacebookANInterstitial.request_interstitial(value_table, false);
	}
	void IInterstitial.cache(string placement_alias, string placement_id)
	{
		// Same guard as show: nothing is requested before initialize succeeds.
		if(m_initialized == false)
		{
			return;	
		}
		
		// Same default-then-override resolution as show.
		string provider_id = AppIDs.get_string_id(m_interstitial_default_placement);
		if(AppIDs.has_string_id(m_interstitial_default_placement + "_" + placement_id) == true)
		{
			provider_id = AppIDs.get_string_id(m_interstitial_default_placement + "_" + placement_id);
		}
		
		Hashtable value_table = new Hashtable();
		value_table["GC_PLACEMENT_ALIAS"] = placement_alias;
		value_table["GC_PLACEMENT_ID"] = placement_id;
		value_table["GC_PROVIDER_NAME"] = get_identity();
		value_table["GC_PROVIDER_ID"] = provider_id;
		
		// true means load without displaying.
		GCFacebookANInterstitial.request_interstitial(value_table, true);
	}
	bool IInterstitial.has_cached(string placement_id)
	{
		// Same resolution again; this check has no m_initialized guard.
		string provider_id = AppIDs.get_string_id(m_interstitial_default_placement);
		if(AppIDs.has_string_id(m_interstitial_default_placement + "_" + placement_id) == true)
		{
			provider_id = AppIDs.get_string_id(m_interstitial_default_placement + "_" + placement_id);
		}

		// Cache state is keyed by the resolved provider ID, not by the placement ID.
		return GCFacebookANInterstitial.has_cached_interstitial(provider_id);
	}
	void IInterstitial.on_pause()
	{
	}
	void IInterstitial.on_unpause()
	{
	}
	void IInterstitial.on_quit()
	{
	}
	// ========================================
	// INHERITED METHODS
	// ========================================
	override public string get_identity()
	{
		// Written into GC_PROVIDER_NAME of each request table.
		return "FacebookAN";
	}
	override public void initialize(string callback_handler)
	{
		// The adapter is enabled only when an interstitial ID is configured; otherwise
		// m_initialized stays false and show and cache return at once.
		if(AppIDs.has_string_id(ValidAppIDs.FacebookAudienceNetworkInterstitialID) == true)
		{
			GCFacebookANInterstitial.set_callback_handler(callback_handler);
			// Stores the entry name so the override keys above can be built from it.
			m_interstitial_default_placement = AppIDs.get_app_id_name_by_enum(ValidAppIDs.FacebookAudienceNetworkInterstitialID);
			m_initialized = true;
		}
	}
	/// <summary>
	/// No SDK teardown is done for this provider.
	/// </summary>
	override public void shutdown()
	{
	}
	//=====================================
	override public void enable_test_mode()
	{
	}
	//=====================================
	override public void create_platform_banner(Hashtable value_table)
	{
	}
	override public void create_platform_incentivized(Hashtable value_table)
	{
	}
	override public void create_platform_interstitial(Hashtable value_table)
	{		
		string provider_id = string.Empty;
		// Same resolution as show, written as if/else; the table value is joined into the key by
		// string concatenation.
		if(AppIDs.has_string_id(m_interstitial_default_placement + "_" + value_table["GC_PLACEMENT_ID"]) == true)
		{
			provider_id = AppIDs.get_string_id(m_interstitial_default_placement + "_" + value_table["GC_PLACEMENT_ID"].ToString());
		}
		else
		{
			provider_id = AppIDs.get_string_id(m_interstitial_default_placement);
		}
		
		// Overwrites GC_PROVIDER_ID in the caller's table in place before handing it on.
		value_table["GC_PROVIDER_ID"] = provider_id;
		
		GCFacebookANInterstitial.create_platform_interstitial(value_table);
	}
}
