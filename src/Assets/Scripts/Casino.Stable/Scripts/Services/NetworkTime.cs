using UnityEngine;
using System;

/// <summary>
/// NetworkTime is an authority over the current date and time of the user,
/// abstracting the process of the acquiring a timestamp from a network time server.
/// This class also maintains a local, undeterministic clock that is persistent
/// throughout the run of the game.  To query for a network date, call update_network_date.
/// 
/// The network date is not queried until necessary - if talking directly to an NTP
/// time server is too expensive, we can decide to query the server less often, use the
/// undeterministic clock to cache updates, or request a server date through a different
/// kind of service.  For now, if the date can't be queried, the most-recently acquired date
/// will be chosen.
/// 
/// Within a single session only, the network date will be periodically queried
/// at a temporal interval.
/// </summary>

public class NetworkTime:MonoBehaviour {
	
	#region static variables
	/// <summary>
	/// Holds the date as DateTime.ToBinary written as a decimal string.
	/// </summary>
	private const string LAST_NETWORK_CONNECT_DATE_KEY = "NetworkStateManager::LastNetworkDate";
	/// <summary>
	/// Retry interval in seconds. It is counted only while connected and no date is set.
	/// </summary>
	private const float REQUERY_SECONDS = 120.0f;
	private static float s_query_heartbeat = 0;
	private static bool s_is_initialized = false;
	#endregion
	
	#region properties
	public static DateTime LastConfirmedDate {
		get;
		private set;
	}

	public static float TimeOfLastConfirmedDate {
		get;
		private set;
	}

	public static bool IsLoginDateSet {
		get;
		private set;
	}

	public static DateTime ProjectedDate {
		get {
			if (!IsLoginDateSet) {
				return new DateTime();
			}
			// The last confirmed date plus whole seconds of Time.time since it was confirmed.
			// Example: confirmed at 100.0 and read at 163.7 gives 63 s later.
			return LastConfirmedDate.Add(new TimeSpan(0,0,Mathf.FloorToInt(Time.time - TimeOfLastConfirmedDate)));
		}
	}
	#endregion
	
	#region events
	public static event Action<DateTime> on_date_query_success_event;
	public static event Action on_date_query_fail_event;
	#endregion

	#region public methods
	/// <summary>login all the other services that should be working here</summary>
	public static void initialize() {
		// Safe to call repeatedly. The subscriptions below also create the SessionManager and
		// NetworkStateManager instances.
		if (s_is_initialized) {
			return;
		}
		SessionManager.OnApplicationResumeEvent += on_application_resume_listener;
		SessionManager.OnApplicationPauseEvent += on_application_pause_listener;
		SessionManager.OnApplicationQuitEvent += on_application_quit_listener;
		NetworkStateManager.OnConnectedEvent += on_network_connected_listener;
		NetworkStateManager.on_date_set_event += on_date_set_listener;
		UnityEventManager.Instance.on_unity_update_event += on_unity_update_listener;
		long temp = new DateTime().ToBinary();
		// The default is a default DateTime encoded as a string, so a missing key parses back to
		// it.
		string str = PlayerPrefs.GetString(LAST_NETWORK_CONNECT_DATE_KEY, temp.ToString());
		DateTime temp_date;
		temp_date = new DateTime();
		if (Int64.TryParse(str, out temp)) {
			try {
				// FromBinary throws on out-of-range values; such a value leaves the default date
				// in place.
				temp_date = DateTime.FromBinary(temp);
			} catch (Exception) {}
		}
		LastConfirmedDate = temp_date;		
		update_network_date();
		s_is_initialized = true;
	}

	public static void update_network_date(){
		s_query_heartbeat = 0.0f;
		if (NetworkStateManager.isConnected) {
			NetworkStateManager.query_network_date();
		} else if (on_date_query_fail_event != null) {
			IsLoginDateSet = false;
			on_date_query_fail_event();
		}
	}
	#endregion
	
	#region private methods

	private static void on_unity_update_listener(float delta_time) {
		// Re-queries every 120 s of update time until a date is confirmed.
		if (NetworkStateManager.isConnected && !IsLoginDateSet) {
			if (s_query_heartbeat < REQUERY_SECONDS) {
				s_query_heartbeat += delta_time;
			} else {
				update_network_date();
			}
		}
	}

	private static void on_network_connected_listener(bool is_connected){
		if(is_connected) {
			update_network_date();
		} 
	}
	
	private static void on_application_resume_listener(bool new_session){
		// Until a new date arrives, ProjectedDate returns a default DateTime.
		IsLoginDateSet = false;
		update_network_date();
	}

	private static void on_application_pause_listener(bool new_session) {
		save_last_confirmed_date();
	}

	private static void on_application_quit_listener() {
		save_last_confirmed_date();
	}
	
    private static void on_date_set_listener(DateTime date) {
		s_query_heartbeat = 0.0f;
        // A date equal to or earlier than the last confirmed one counts as a failure. It is still
        // stored, but TimeOfLastConfirmedDate is not updated.
        if (LastConfirmedDate >= date)
        {
            IsLoginDateSet = false;
            LastConfirmedDate = date;
            if (on_date_query_fail_event != null)
            {
                on_date_query_fail_event();
            }
        }
        else
        {
            LastConfirmedDate = date;
            TimeOfLastConfirmedDate = Time.time;
            IsLoginDateSet = true;
            save_last_confirmed_date();
            if (on_date_query_success_event != null)
            {
                on_date_query_success_event(LastConfirmedDate);
            }
        }
	}

	private static void save_last_confirmed_date() {
		// Saves the projected date, including the time elapsed since confirmation, and only when a
		// date is confirmed.
		if (IsLoginDateSet) {
			PlayerPrefs.SetString(LAST_NETWORK_CONNECT_DATE_KEY, ProjectedDate.ToBinary().ToString());
		}
	}
	#endregion
}
