/*
 * Static coordinator for the game's cloud data: it runs GetData loads, sends PostUserData uploads,
 * issues clear requests and reports each outcome through its events. initialize subscribes the
 * listener that restarts queued posts when the network reconnects. At most one load and one post
 * run at a time, guarded by the two busy flags. Posts made offline or while busy wait in a queue
 * that drains as each post ends. Failed loads and posts are retried after a fixed delay through
 * CoroutineManager until AttemptCount exceeds MaxRetries, and a successful load keeps its table
 * for get_all_data and get_user_data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GCCloudDataHandler {
	/// <summary>
	/// The names of these values are sent as the requested data types and used as keys in each
	/// user's data table.
	/// </summary>
	public enum UserDataTypes {
		TotalLevelsComplete,
		LevelHighScores,
		LastPlayedTime,
		TotalAppRequestsSent,
		RecentAppRequestsSent,
		TotalAppRequestsAccepted,
		RecentAppRequestsAccepted,
		FriendsInvited
	}
	
	
	private const int RETRY_DELAY_SECONDS = 5;
	private const int MAX_LOAD_RETRIES = 3;
	
	public const string USER_DATA_KEY = "UserData";
	public const string GAME_DATA_KEY = "GameData";
	
	/// <summary>
	/// Set while a load or its pending retry is in progress; load_data refuses new loads while it
	/// is set.
	/// </summary>
	private static bool s_get_process_busy = false;
	/// <summary>
	/// Set from the start of a post until the queue is empty and no retry is pending.
	/// </summary>
	private static bool s_post_process_busy = false;
	
	public static event Action<string> OnDataLoadFailedEvent {
		add {
			m_data_load_failed_event += value;
		}
		remove {
			m_data_load_failed_event -= value;
		}
	}
	
	public static event Action OnDataLoadedEvent {
		add {
			m_data_load_success_event += value;
			if(DataLoaded == true) {
				// A handler added after data has loaded is called at once, so a late subscriber
				// still learns of the load.
				value();
			}
		}
		remove {
			m_data_load_success_event -= value;
		}
	}
	
	public static event Action<string> OnDataPostFailedEvent {
		add {
			m_data_post_failed_event += value;
		}
		remove {
			m_data_post_failed_event -= value;
		}
	}
	
	public static event Action OnDataPostSucceededEvent {
		add {
			m_data_post_success_event += value;
		}
		remove {
			m_data_post_success_event -= value;
		}
	}
	
	public static event Action<string> OnClearUserDataFailedEvent {
		add {
			m_clear_user_data_failed_event += value;
		}
		remove {
			m_clear_user_data_failed_event -= value;
		}
	}

	public static event Action OnClearUserDataSucceededEvent {
		add {
			m_clear_user_data_success_event += value;
		}
		remove {
			m_clear_user_data_success_event -= value;
		}
	}

	private static event Action<string> m_data_load_failed_event = null;
	private static event Action m_data_load_success_event = null;
	
	private static event Action<string> m_data_post_failed_event = null;
	private static event Action m_data_post_success_event = null;
	
	private static event Action<string> m_clear_user_data_failed_event = null;
	private static event Action m_clear_user_data_success_event = null;
	
	private static Hashtable s_data = null;
	private static Queue<PostUserData> s_data_post_queue = new Queue<PostUserData>();
	
	/// <summary>
	/// Each GetData receives this same list object and keeps it without copying, so changing the
	/// types while a load is in flight changes what that load's reply is checked against.
	/// </summary>
	private static List<string> s_requested_data_type_names = new List<string>();
	
	private static System.Object s_coroutine_object = new System.Object();
	public static bool DataLoaded {get; private set;}
	private static bool s_data_is_loading = false;
	
	/// <summary>
	/// Posts queued while offline are started by the reconnect listener subscribed here, so this
	/// must run before they are expected to go out.
	/// </summary>
	public static void initialize( string advertiser_id ) {
		NetworkStateManager.OnConnectedEvent += on_network_connected_changed_listener;
		GCSocialCall.AdvertiserId = advertiser_id;
		GCSocialCall.VendorId = DeviceUtilities.get_vendor_id();
	}
	
	/// <summary>
	/// Duplicates are ignored, so each type name appears only once in the request.
	/// </summary>
	public static void add_requested_user_data_types( IEnumerable<UserDataTypes> data_types ) {
		if(data_types == null || (data_types.Any() == false)) {
			return;
		}
		
		foreach(UserDataTypes type in data_types) {
			if(s_requested_data_type_names.Contains(type.ToString()) == false) {
				s_requested_data_type_names.Add(type.ToString());
			}
		}
	}
	
	public static void remove_requested_user_data_types( IEnumerable<UserDataTypes> data_types ) {
		if(data_types == null || (data_types.Any() == false)) {
			return ;
		}
		
		foreach(UserDataTypes type in data_types) {
			if(s_requested_data_type_names.Contains(type.ToString()) == true) {
				s_requested_data_type_names.Remove(type.ToString());
			}
		}
	}
	
	public static void load_data( string main_user_id, Dictionary<string, string> secondary_user_ids, List<string> friend_ids ) {
		// Cleared first, even when the load is then refused, so get_all_data returns null until a
		// load succeeds.
		DataLoaded = false;
		if(s_get_process_busy == true) {
			invoke_load_data_failed_event("System currently busy");
			return;
		}
		
		if(NetworkStateManager.isConnected == false) {
			invoke_load_data_failed_event("No internet");
			return;
		}
		
		if(string.IsNullOrEmpty(main_user_id) == true) {
			invoke_load_data_failed_event("Main user id was missing");
			return;
		}
		
		if(friend_ids != null) {
			foreach(string id in friend_ids) {
				if(string.IsNullOrEmpty(id) == true) {
					invoke_load_data_failed_event("User id array was invalid");
					return;
				}
			}
		}
		
		// Both flags are set only after every check has passed, so a refused call leaves no busy
		// state behind.
		s_get_process_busy = true;
		s_data_is_loading = true;
		
		try {
			GetData get_form = new GetData(main_user_id, secondary_user_ids, friend_ids, s_requested_data_type_names);
			get_form.OnFinished += on_load_data_finished_listener;
			// AttemptCount is counted per send, so a MaxRetries of 3 allows up to four sends
			// before the failure is reported.
			get_form.MaxRetries = MAX_LOAD_RETRIES;
			get_form.invoke_api_action();
			
		} catch(ArgumentException e){
			invoke_load_data_failed_event(e.Message);
		}
	}

	public static void load_fake_data( int num_users, int max_num_levels, int max_friends, int max_app_request_num ) {
		s_data = generate_test_data(num_users, max_num_levels, max_friends, max_app_request_num);
		invoke_load_data_success_event();
	}
	
	/// <summary>
	/// Builds users GCTestUser_0 upward with random stats. Random.Range on ints excludes its upper
	/// bound, so each total is drawn from [recent, max) and is never below its recent count.
	/// </summary>
	private static Hashtable generate_test_data( int num_users, int max_num_levels, int max_friends, int max_app_request_num ) {
	
        Hashtable return_data = new Hashtable();
		Hashtable user_data = new Hashtable();
		string[] fake_users = new string[num_users];
		for(int y = 0; y < fake_users.Length; y++) {
			fake_users[y] = "GCTestUser_"+y;
		}
		
		
		foreach(var user in fake_users) {
			Hashtable fake_user_data = new Hashtable();
			
			fake_user_data.Add(UserDataTypes.LastPlayedTime.ToString(), DateTimeUtilities.get_epoch_utc_timestamp_double()-UnityEngine.Random.Range(0, 12960000));
			int num_app_requests_recent = UnityEngine.Random.Range(0, max_app_request_num);
			fake_user_data.Add(UserDataTypes.RecentAppRequestsAccepted.ToString(), num_app_requests_recent);
			fake_user_data.Add(UserDataTypes.TotalAppRequestsAccepted.ToString(), UnityEngine.Random.Range(num_app_requests_recent, max_app_request_num));
			
			num_app_requests_recent = UnityEngine.Random.Range(0, max_app_request_num);
			fake_user_data.Add(UserDataTypes.RecentAppRequestsSent.ToString(), num_app_requests_recent);
			fake_user_data.Add(UserDataTypes.TotalAppRequestsSent.ToString(), UnityEngine.Random.Range(num_app_requests_recent, max_app_request_num));

			// Fewer than min(max_friends, num_users) friends are picked, which is at most
			// num_users - 1. So the redraw loop below can always find a user who is neither this
			// one nor already picked.
			int num_friends = UnityEngine.Random.Range(0, Math.Min(max_friends, fake_users.Length));
			ArrayList friends_list = new ArrayList();
			for(int idx = 0; idx < num_friends; idx++) {
				int friend_index = UnityEngine.Random.Range(0, fake_users.Length);
				while(friends_list.Contains(fake_users[friend_index]) == true || fake_users[friend_index] == user) {
					friend_index = UnityEngine.Random.Range(0, fake_users.Length);
				}
				friends_list.Add(fake_users[friend_index]);
			}
			fake_user_data.Add(UserDataTypes.FriendsInvited.ToString(), friends_list);
			
			Hashtable level_scores = new Hashtable();
			int num_levels = UnityEngine.Random.Range(0, max_num_levels);
			// Level ids come from 0 up to 1.5 times the level cap. For a cap of 10 that is ids
			// 0..14 with at most 9 levels chosen, so the redraw loop always has unused ids left.
			int max_level = (int)(max_num_levels*1.5f);
			ArrayList num_used = new ArrayList();
			for(int idx = 0; idx < num_levels; idx++) {
				int level_id = UnityEngine.Random.Range(0, max_level);
				while(num_used.Contains(level_id)) {
					level_id = UnityEngine.Random.Range(0, max_level);
				}
				num_used.Add(level_id);
				level_scores.Add("level_id_"+level_id, UnityEngine.Random.Range(1, 5000));
			}
			
			fake_user_data.Add(UserDataTypes.TotalLevelsComplete.ToString(), num_levels);
			fake_user_data.Add(UserDataTypes.LevelHighScores.ToString(), level_scores);
			
			user_data.Add(user, fake_user_data);
		}
		
		// Only UserData is filled; the fake data has no GameData entry.
		return_data.Add(USER_DATA_KEY, user_data);

        return return_data;
	}
	
	private static void on_load_data_finished_listener( object obj ) {
		// Cleared before the outcome is known; a scheduled retry sets it again while it waits.
		s_get_process_busy = false;
		GetData user_data_form = obj as GetData;
		
		if(user_data_form == null) {
			invoke_load_data_failed_event("GetData not received from server");
			return;
		}
		
		if(user_data_form.ServerCode == DataServerCall.VerificationCodes.Success) {
			// If no table came back, the previously loaded data stays in s_data.
			if(user_data_form.ReturnedData != null) {
				s_data = user_data_form.ReturnedData;
			}
			invoke_load_data_success_event();
			
		} else if(user_data_form.AttemptCount > user_data_form.MaxRetries) {
			// Retries stop once AttemptCount exceeds MaxRetries. The message has the form
			// "50002:ServerError".
			invoke_load_data_failed_event(((int)user_data_form.ServerCode).ToString()+":"+user_data_form.ServerCode.ToString());
			
		} else if(CoroutineManager.Instance.start_coroutine(s_coroutine_object, "gcclouddatahandler_load_data_retry_coroutine_"+DateTime.UtcNow.ToLongTimeString(), retry_data_load(user_data_form)) == false) {
			// Reached when CoroutineManager refuses to start the retry, whose name includes the
			// current time of day.
			invoke_load_data_failed_event(((int)user_data_form.ServerCode).ToString()+":"+user_data_form.ServerCode.ToString());
		}
		
		return ;
	}
	
	private static IEnumerator retry_data_load( GetData get_form ) {
		if(get_form == null) {
			invoke_load_data_failed_event("Retry failed with invalid data_form");
			yield break;
		}
		
		// The load goes on: no other load may start until the retry has finished
		s_get_process_busy = true;
		yield return new WaitForSeconds(RETRY_DELAY_SECONDS);
		
		get_form.invoke_api_action();
		
		yield break;
	}

	private static void invoke_load_data_success_event() {
		// Also marks the data as loaded for late OnDataLoadedEvent subscribers and for the
		// getters.
		DataLoaded = true;
		s_data_is_loading = false;

		if(m_data_load_success_event != null) {
			m_data_load_success_event();
		}

	}

	private static void invoke_load_data_failed_event(string error) {
		s_data_is_loading = false;
		if(m_data_load_failed_event != null) {
			m_data_load_failed_event(error);
		}
	}
	
	/// <summary>
	/// An invalid form fails at once. A valid one is queued with no event while offline or while
	/// another post is running, and is sent later.
	/// </summary>
	public static void post_user_data( PostUserData post_form ) {
		if(post_form == null) {
			invoke_post_player_data_failed_event("Post was empty");
			return;
		}
		
		if(string.IsNullOrEmpty(post_form.PlayerId) == true) {
			invoke_post_player_data_failed_event("Data Post had no user id");
			return;
		}
		
		if(post_form.UserData == null) {
			invoke_post_player_data_failed_event("Post had no data");
			return;
		}
		
		if(NetworkStateManager.isConnected == false) {
			s_data_post_queue.Enqueue(post_form);
			return;
		}
		
		
		if(s_post_process_busy == true) {
			s_data_post_queue.Enqueue(post_form);
			return;
		}
		
		start_data_post(post_form);
	}
	
	private static void start_data_post( PostUserData post ) {
		s_post_process_busy = true;
		// Retries call invoke_api_action directly instead of coming back here, so a retried post
		// keeps a single listener.
		post.OnFinished += on_post_player_data_finished_listener;
		post.invoke_api_action();
	}
	
	/// <summary>
	/// On success or final failure, the next queued post starts at once and the busy flag stays
	/// set; the flag is cleared only when the queue is empty. A scheduled retry returns early so
	/// the flag also covers the waiting time. Posts get MaxRetries only from their creator, so with
	/// it left at 0 the first failure is final.
	/// </summary>
	private static void on_post_player_data_finished_listener( object obj ) {
		PostUserData post_form = obj as PostUserData;
		
		if(post_form == null) {
			invoke_post_player_data_failed_event("PostPlayerData not received from server");
			return;
			
		} else if(post_form.ServerCode == DataServerCall.VerificationCodes.Success) {
			invoke_post_player_data_success_event();
			
		} else if(post_form.AttemptCount > post_form.MaxRetries) {
			invoke_post_player_data_failed_event(((int)post_form.ServerCode).ToString()+":"+post_form.ServerCode.ToString());
			
		} else if(CoroutineManager.Instance.start_coroutine(s_coroutine_object, "gcclouddatahandler_post_data_retry_coroutine_"+DateTime.UtcNow.ToLongTimeString(), retry_data_post(post_form)) == true) {
			return;
			
		} else {
			invoke_post_player_data_failed_event(((int)post_form.ServerCode).ToString()+":"+post_form.ServerCode.ToString());
		}
		
		if(s_data_post_queue.Count > 0) {
			start_data_post(s_data_post_queue.Dequeue());
			return;
		}
		
		s_post_process_busy = false;
		return;
	}
	
	private static IEnumerator retry_data_post( PostUserData post_form ) {
		if(post_form == null) {
			yield break;
		}
		
		yield return new WaitForSeconds(RETRY_DELAY_SECONDS);
		post_form.invoke_api_action();
	}
	
	private static void on_network_connected_changed_listener( bool connected ) {
		// Starts only the first queued post; the rest follow one by one from the post finished
		// listener.
		if(connected == true && s_post_process_busy == false && s_data_post_queue.Count > 0) {
			start_data_post(s_data_post_queue.Dequeue());
		}
	}
	
	private static void invoke_post_player_data_success_event() {
		if(m_data_post_success_event != null) {
			m_data_post_success_event();
		}
	}
	
	private static void invoke_post_player_data_failed_event( string error ) {
		if(m_data_post_failed_event != null) {
			m_data_post_failed_event(error);
		}
	}
	
	/// <summary>
	/// Unlike loads and posts, clears have no busy flag, network check or retry. An empty or null
	/// list fails through the clear failed event.
	/// </summary>
	public static void clear_user_data( List<string> user_ids ) {
		try {
			ClearDataServerCall clear_call = new ClearDataServerCall(user_ids);
			clear_call.OnFinished += on_clear_user_data_finished_listener;
			clear_call.invoke_api_action();
		} catch(ArgumentException e) {
			invoke_clear_user_data_failed_event(e.Message);
		}
	}

	private static void on_clear_user_data_finished_listener( object obj ) {
		ClearDataServerCall post_form = obj as ClearDataServerCall;
		
		if(post_form == null) {
			invoke_clear_user_data_failed_event("ClearDataServerCall not received from server");
			
		} else if(post_form.ServerCode == DataServerCall.VerificationCodes.Success) {
			invoke_clear_user_data_success_event();
			
		} else {
			invoke_clear_user_data_failed_event(((int)post_form.ServerCode).ToString()+":"+post_form.ServerCode.ToString());
		}
	}

	private static void invoke_clear_user_data_success_event() {
		if(m_clear_user_data_success_event != null) {
			m_clear_user_data_success_event();
		}
	}

	private static void invoke_clear_user_data_failed_event( string error ) {
		if(m_clear_user_data_failed_event != null) {
			m_clear_user_data_failed_event(error);
		}
	}
	
	/// <summary>
	/// Returns null until a load, real or fake, has succeeded.
	/// </summary>
	public static Hashtable get_all_data() {
		if(DataLoaded == false) {
			return null;
		}

		return s_data;
	}
	
	public static Hashtable get_user_data() {
		if(DataLoaded == false) {
			return null;
		}
		
		// A missing UserData entry, or one that is not a table, gives null.
		return get_all_data()[USER_DATA_KEY] as Hashtable;
	}
}
