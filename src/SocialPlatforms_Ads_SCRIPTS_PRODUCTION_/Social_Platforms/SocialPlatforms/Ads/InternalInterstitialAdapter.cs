/*====================================================================================
/
/	InternalInterstitialAdapter
/
/==================================================================================*/
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
/*====================================================================================
/	
/	InternalInterstitialAdapter
/
/==================================================================================*/
public class InternalInterstitialAdapter : AdWrapperBase, IInterstitial
{
	// ========================================
	// PROPERTIES
	// ========================================
	GameObject m_ad_system_object;
	// ========================================
	// IInterstitial Interface
	// ========================================
	void IInterstitial.show(string placement_alias, string placement_id)
	{	
		// The waterfall comes from add_placement; an unregistered placement is reported as a
		// failed load right away.
		IEnumerable<InternalInterstitial> waterfall = null;
		if(s_placement_to_waterfall_map.TryGetValue(placement_id, out waterfall) == false)
		{
			send_message_interstitial_failed_to_load(placement_alias);
			return;
		}
		
		// Entries are tried in the order they were registered, and only the first whose can_show
		// is true is shown; for a waterfall of a then b where a cannot show, b is shown.
		foreach(InternalInterstitial i in waterfall)
		{
			if(i.can_show() == true)
			{
				i.show(placement_alias, placement_id);
				return;
			}
		}
		
		// Reached when the waterfall is empty or no entry can show.
		send_message_interstitial_failed_to_load(placement_alias);
	}
	void IInterstitial.cache(string placement_alias, string placement_id)
	{
		// Nothing is loaded here: loaded is reported when any entry could show now, and failed
		// otherwise, both sent at once.
		IEnumerable<InternalInterstitial> waterfall = null;
		if(s_placement_to_waterfall_map.TryGetValue(placement_id, out waterfall) == false)
		{
			send_message_interstitial_failed_to_load(placement_alias);
			return;
		}
		
		foreach(InternalInterstitial i in waterfall)
		{
			if(i.can_show() == true)
			{
				send_message_interstitial_loaded(placement_alias);
				return;
			}
		}
		
		send_message_interstitial_failed_to_load(placement_alias);
	}
	bool IInterstitial.has_cached(string placement_id)
	{
		// Same scan as cache, returning the result without sending messages.
		IEnumerable<InternalInterstitial> waterfall = null;
		if(s_placement_to_waterfall_map.TryGetValue(placement_id, out waterfall) == false)
		{
			return false;
		}
		
		foreach(InternalInterstitial i in waterfall)
		{
			if(i.can_show() == true)
			{
				return true;
			}
		}
		
		return false;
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
	// AdWrapperBase INTERFACE
	// ========================================
	override public string get_identity()
	{
		// Also used as the prefix of every message argument, through get_provider_and_placement.
		return "InternalInterstitial";
	}
	override public void initialize(string callback_handler)
	{
		// The object is found by name, and every SendMessage goes to it, so initialize must run
		// before show or cache or the send helpers hit a null object.
		m_ad_system_object = GameObject.Find(callback_handler);
		
		// The events are static and fire for every InternalInterstitial; each handler relays by
		// the instance's own PlacementAlias.
		InternalInterstitial.on_show_event += on_internal_interstitial_show_listener;
		InternalInterstitial.on_click_event += on_internal_interstitial_click_listener;
		InternalInterstitial.on_dismiss_event += on_internal_interstitial_dismiss_listener;
		InternalInterstitial.on_fail_event += on_internal_interstitial_fail_listener;
	}
	override public void create_platform_interstitial(Hashtable value_table)
	{	
	}
	override public void shutdown()
	{
		// Removes the same four handlers that initialize added.
		InternalInterstitial.on_show_event -= on_internal_interstitial_show_listener;
		InternalInterstitial.on_click_event -= on_internal_interstitial_click_listener;
		InternalInterstitial.on_dismiss_event -= on_internal_interstitial_dismiss_listener;
		InternalInterstitial.on_fail_event -= on_internal_interstitial_fail_listener;
		
		// Drops all placements and the instance map, so the next add_placement builds new
		// instances through reflection.
		s_placement_to_waterfall_map.Clear();
		s_id_to_instantiated_interstitial_map = null;
	}
	// ========================================
	// STATIC METHODS
	// ========================================
	static public void add_placement(string placement_id, IEnumerable<string> interstitial_waterfall)
	{
		// Null or empty placement IDs are ignored.
		if(string.IsNullOrEmpty(placement_id) == true)
		{
			return;	
		}
		
		// An empty or null waterfall is ignored, so any earlier registration for this placement is
		// kept.
		if(interstitial_waterfall == null || interstitial_waterfall.Any() == false)
		{
			return;	
		}
		
		// Instances are built lazily on the first add_placement, which can run before initialize
		// since it is static.
		if(s_id_to_instantiated_interstitial_map == null)
		{
			setup_internal_interstitials();
		}
		
		List<InternalInterstitial> instantiated_waterfall = new List<InternalInterstitial>();
		foreach(string id in interstitial_waterfall)
		{
			// Empty IDs and IDs with no matching instance are skipped silently, so the stored list
			// can end up empty, and show then reports a failed load.
			if(string.IsNullOrEmpty(id) == true)
			{
				continue;	
			}
			
			InternalInterstitial interstitial = null;
			if(s_id_to_instantiated_interstitial_map.TryGetValue(id, out interstitial) == false)
			{
				continue;
			}
			
			instantiated_waterfall.Add(interstitial);
		}
		
		// The indexer replaces any earlier waterfall for this placement, and the same instance can
		// appear in the waterfalls of several placements.
		s_placement_to_waterfall_map[placement_id] = instantiated_waterfall;
	}
	// ========================================
	// STATIC PROPERTIES
	// ========================================
	static Dictionary<string, IEnumerable<InternalInterstitial>> s_placement_to_waterfall_map = new Dictionary<string, IEnumerable<InternalInterstitial>>();
	/// <summary>
	/// Null means not built yet; shutdown sets it back to null.
	/// </summary>
	static Dictionary<string, InternalInterstitial> s_id_to_instantiated_interstitial_map = null;
	// ========================================
	// STATIC METHODS
	// ========================================
	static private void setup_internal_interstitials()
	{
		// Instances are keyed by Identifier; if two share an Identifier, the last one enumerated
		// wins.
		s_id_to_instantiated_interstitial_map = new Dictionary<string, InternalInterstitial>();
		
		// The returned query is lazy, so this loop is where the types are scanned and each
		// instance is constructed, once.
		IEnumerable<InternalInterstitial> internal_interstitials = instantiate_internal_interstitials();
		foreach(var i in internal_interstitials)
		{
			s_id_to_instantiated_interstitial_map[i.Identifier] = i;
		}
	}
	static private IEnumerable<InternalInterstitial> instantiate_internal_interstitials()
	{
		// Pairs each found type with a new instance and drops the types whose construction
		// returned null.
		IEnumerable<InternalInterstitial> internal_interstitials = from t in find_internal_interstitial_types() 
			select new {type = t, interstitial = create_internal_interstitial(t)} into various 
			where various.interstitial != null 
			select various.interstitial;
		return internal_interstitials;
	}
	static private IEnumerable<System.Type> find_internal_interstitial_types()
	{
		// Scans every type in every loaded assembly for non-abstract types assignable to
		// InternalInterstitial, including that type itself if it is concrete.
		IEnumerable<System.Type> types = from a in System.AppDomain.CurrentDomain.GetAssemblies().SelectMany(assembly => assembly.GetTypes(), (assembly, t)=>new {assembly, t}) 
			where typeof(InternalInterstitial).IsAssignableFrom(a.t) && a.t.IsAbstract == false 
			select a.t;
		return types;
	}
	static private InternalInterstitial create_internal_interstitial(System.Type type)
	{	
		try
		{
			// Needs a parameterless constructor; any exception gives null, and that type is left
			// out of the map.
			return System.Activator.CreateInstance(type) as InternalInterstitial;
		}
		catch(System.Exception)
		{
			return null;	
		}	
	}
	// ========================================
	// CALLBACKS
	// ========================================
	private void on_internal_interstitial_show_listener(InternalInterstitial interstitial) 
	{
		// Reports are keyed by the PlacementAlias held on the instance, not by a placement known
		// to this adapter.
		send_message_interstitial_displayed(interstitial.PlacementAlias);
	}
	private void on_internal_interstitial_click_listener(InternalInterstitial interstitial, string button_identifier)
	{
		send_message_interstitial_clicked(interstitial.PlacementAlias);
	}
	private void on_internal_interstitial_dismiss_listener(InternalInterstitial interstitial)
	{
		send_message_interstitial_dismissed(interstitial.PlacementAlias);
	}
	private void on_internal_interstitial_fail_listener(InternalInterstitial interstitial)
	{
		send_message_interstitial_failed_to_load(interstitial.PlacementAlias);
	}
	// ========================================
	// HELPER METHODS
	// ========================================
	private string get_provider_and_placement(string placement_alias)
	{
		// For alias "menu" this gives "InternalInterstitial_menu".
		return get_identity() + "_" + placement_alias;
	}
	private void send_message_interstitial_failed_to_load(string placement_alias)
	{
		// Each event sends two messages with the same argument: the listener and its track_
		// counterpart. SendMessage calls the named method on every MonoBehaviour of that object.
		string provider_and_placement = get_provider_and_placement(placement_alias);
		m_ad_system_object.SendMessage("interstitial_failed_to_load_listener", provider_and_placement);
		m_ad_system_object.SendMessage("track_interstitial_failed_to_load_listener", provider_and_placement);
	}
	private void send_message_interstitial_loaded(string placement_alias)
	{
		string provider_and_placement = get_provider_and_placement(placement_alias);
		// Loaded pair, sent only from cache.
		m_ad_system_object.SendMessage("interstitial_loaded_listener", provider_and_placement);
		m_ad_system_object.SendMessage("track_interstitial_loaded_listener", provider_and_placement);
	}
	private void send_message_interstitial_displayed(string placement_alias)
	{
		string provider_and_placement = get_provider_and_placement(placement_alias);
		// Displayed pair, sent when an instance raises its show event.
		m_ad_system_object.SendMessage("interstitial_displayed_listener", provider_and_placement);
		m_ad_system_object.SendMessage("track_interstitial_displayed_listener", provider_and_placement);
	}
	private void send_message_interstitial_clicked(string placement_alias)
	{
		string provider_and_placement = get_provider_and_placement(placement_alias);
		// Clicked pair; the button identifier from the event is not passed on.
		m_ad_system_object.SendMessage("interstitial_clicked_listener", provider_and_placement);
		m_ad_system_object.SendMessage("track_interstitial_clicked_listener", provider_and_placement);
	}
	private void send_message_interstitial_dismissed(string placement_alias)
	{
		string provider_and_placement = get_provider_and_placement(placement_alias);
		// Dismissed pair, sent when an instance raises its dismiss event.
		m_ad_system_object.SendMessage("interstitial_dismissed_listener", provider_and_placement);
		m_ad_system_object.SendMessage("track_interstitial_dismissed_listener", provider_and_placement);
	}
}
