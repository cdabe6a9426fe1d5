/*
 * Tracks which saved states exist on the server for each save type, and drives three asynchronous
 * server calls: loading that header, posting a state and loading one state. Each public entry
 * point checks its inputs, builds a call object, subscribes a private listener to its OnFinished,
 * sets MaxRetries and starts it. The listener turns the call's ServerCode into the matching
 * success or failed event. A successful header load fills the shared s_save_state_header_info
 * dictionary. Both load methods refuse to run until that dictionary holds at least one save type,
 * so load_header must finish first; posting does not need the header.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using WeltaFen;

/// <summary>
/// Used to post data to the google cloud server.
/// </summary>
public static class GCCloudSaveManager
{
	/// <summary>
	/// Each public event wraps a private delegate field, so outside code can only subscribe.
	/// Raising happens only inside this class, and when nothing is subscribed the outcome is
	/// silently dropped.
	/// </summary>
	public static event Action OnSaveStatePostSuccessEvent
	{
		add { s_save_state_post_success_event += value; }
		remove { s_save_state_post_success_event -= value; }
	}
	public static event Action<string> OnSaveStatePostFailedEvent
	{
		add { s_save_state_post_failed_event += value; }
		remove { s_save_state_post_failed_event -= value; }
	}

	public static event Action OnHeaderInfoLoadSuccessEvent
	{
		add { s_header_info_load_success_event += value; }
		remove { s_header_info_load_success_event -= value; }
	}
	public static event Action<string> OnHeaderInfoLoadFailedEvent
	{
		add { s_header_info_load_failed_event += value; }
		remove { s_header_info_load_failed_event -= value; }
	}

	/// <summary>
	/// Success arguments are the save type, the save id and the decrypted save data string, in that
	/// order.
	/// </summary>
	public static event Action<string, int, string> OnSaveStateLoadSuccessEvent
	{
		add { s_save_state_load_success_event += value; }
		remove { s_save_state_load_success_event -= value; }
	}
	public static event Action<string> OnSaveStateLoadFailedEvent
	{
		add { s_save_state_load_failed_event += value; }
		remove { s_save_state_load_failed_event -= value; }
	}

	//Used to get all available save states.
	private const int MAX_HEADER_GET_RETRY_ATTEMPTS = 1;
	/// <summary>
	/// Maps each save type to the ids available for it. It is cleared on every load_header call and
	/// refilled only when that call succeeds.
	/// </summary>
	private static Dictionary<string, List<int>> s_save_state_header_info =
		new Dictionary<string, List<int>>();
	private static Action s_save_state_post_success_event = null;
	private static Action<string> s_save_state_post_failed_event = null;
	private static Action s_header_info_load_success_event = null;
	private static Action<string> s_header_info_load_failed_event = null;
	private static Action<string, int, string> s_save_state_load_success_event = null;
	private static Action<string> s_save_state_load_failed_event = null;

	//Used to post the save states.
	private const int MAX_STATE_POST_RETRY_ATTEMPTS = 3;
	
	
	//Key for encrypt decrypt.
	public const string DATA_OBFUSCATION_KEY = "This_is_my_obfuscation_key";
	
	
	//=============================================================
	
	
	//Get the header data.
	public static void load_header(string user_id, Dictionary<string, string> secondary_user_ids)
	{
		if (string.IsNullOrEmpty(user_id) == true)
		{
			if (s_header_info_load_failed_event != null)
			{
				s_header_info_load_failed_event("User id was missing");
			}
			return;
		}
		
		// Cleared before the request, so a failed or still pending header load leaves no old ids;
		// load calls made meanwhile fail with "No header information has been loaded".
		s_save_state_header_info.Clear();
		
		try
		{
			GetHeaderData loader = new GetHeaderData(user_id, secondary_user_ids);
			loader.OnFinished += on_load_header_finished_listener;
			loader.MaxRetries = MAX_HEADER_GET_RETRY_ATTEMPTS;
			// MaxRetries is MAX_HEADER_GET_RETRY_ATTEMPTS (1); the result arrives later through
			// on_load_header_finished_listener.
			loader.invoke_api_action();
		}
		catch (ArgumentException ae)
		{
			// Argument errors from building or starting the call are reported through the failed
			// event instead of being thrown to the caller.
			if (s_header_info_load_failed_event != null)
			{
				s_header_info_load_failed_event(ae.Message);
			}
		}
	}
	
	//Called when GetHeaderData call has finished doing whatever it was supposed to do.
	private static void on_load_header_finished_listener(object obj)
	{
		var data_server_call = obj as GetHeaderData;
		// OnFinished passes a plain object, so a null or differently typed sender is reported as a
		// failure.
		if (data_server_call == null)
		{
			if (s_header_info_load_failed_event != null)
			{
				s_header_info_load_failed_event("GetHeaderData not received from server");
			}
			return;
		}
		
		if (data_server_call.ServerCode == DataServerCall.VerificationCodes.Success)
		{
			// Success is raised even when the response has no header table; the cache then stays
			// empty and later loads fail.
			parse_header_info(data_server_call.ReturnedData);
			if (s_header_info_load_success_event != null)
			{
				s_header_info_load_success_event();
			}
		}
		else
		{
			if (s_header_info_load_failed_event != null)
			{
				// Failure text is the code's numeric value, a colon, then the enum name.
				s_header_info_load_failed_event(((int)data_server_call.ServerCode).ToString()
					+ ":" + data_server_call.ServerCode.ToString());
			}
		}
	}
	
	//Parse the header data. Validation will be handled as part of the PostState or GetState.
	private static void parse_header_info(Hashtable data)
	{
		// Expects the SAVED_STATE_INFO_KEY entry to be a table from save type to a list of ids.
		var header_info = data[GetHeaderData.SAVED_STATE_INFO_KEY] as Hashtable;
		if (header_info == null)
		{
			//No header.
			return;
		}
		
		foreach (DictionaryEntry entry in header_info)
		{
			// Keys whose string form is already cached are skipped, so the first entry for a save
			// type is kept.
			if (s_save_state_header_info.ContainsKey(entry.Key.ToString()) == true)
			{
				continue;
			}
			
			// An entry whose value is not an ArrayList is left out entirely, so that save type
			// counts as not found.
			var available_ids_list = entry.Value as ArrayList;
			if (available_ids_list == null)
			{
				continue;
			}
			
			var id_list = new List<int>();
			for (int i = 0; i < available_ids_list.Count; ++i)
			{
				int parsed_int;
				try
				{
					// Values that Convert.ToInt32 cannot convert are skipped one by one; for
					// example [3, "x", 5] stores [3, 5].
					parsed_int = Convert.ToInt32(available_ids_list[i]);
				}
				catch
				{
					continue;
				}
				id_list.Add(parsed_int);
			}
			
			s_save_state_header_info[entry.Key.ToString()] = id_list;
		}
	}
	
	
	//=============================================================
	
	
	//Post a save state.
	public static void post_state(string user_id, string save_type, string json_data)
	{
		if (string.IsNullOrEmpty(user_id) == true)
		{
			if (s_save_state_post_failed_event != null)
			{
				s_save_state_post_failed_event("User id was missing");
			}
			return;
		}
		
		if (string.IsNullOrEmpty(save_type) == true)
		{
			if (s_save_state_post_failed_event != null)
			{
				s_save_state_post_failed_event("Save Type was missing");
			}
			return;
		}
		
		if (string.IsNullOrEmpty(json_data) == true)
		{
			if (s_save_state_post_failed_event != null)
			{
				s_save_state_post_failed_event("Save Data was missing");
			}
			return;
		}
		
		try
		{
			PostSaveState loader = new PostSaveState(user_id, save_type, json_data);
			loader.OnFinished += on_post_state_finished_listener;
			loader.MaxRetries = MAX_STATE_POST_RETRY_ATTEMPTS;

			// Unlike the load paths, this call is handed to GCCloudDataHandler.post_user_data to
			// send rather than started here. MaxRetries is MAX_STATE_POST_RETRY_ATTEMPTS (3).
			GCCloudDataHandler.post_user_data(loader);
		}
		catch (ArgumentException ae)
		{
			if (s_save_state_post_failed_event != null)
			{
				s_save_state_post_failed_event(ae.Message);
			}
		}
	}
	
	//Called when PostSaveState call has finished doing whatever it was supposed to do.
	private static void on_post_state_finished_listener(object obj)
	{
		var data_server_call = obj as PostSaveState;
		if (data_server_call == null)
		{
			if (s_save_state_post_failed_event != null)
			{
				s_save_state_post_failed_event("GCCloudSaveManager: PostSaveState not received from server");
			}
			return;
		}
		
		if (data_server_call.ServerCode == DataServerCall.VerificationCodes.Success)
		{
			if (s_save_state_post_success_event != null)
			{
				s_save_state_post_success_event();
			}
		}
		else
		{
			if (s_save_state_post_failed_event != null)
			{
				s_save_state_post_failed_event(((int)data_server_call.ServerCode).ToString()
					+ ":" + data_server_call.ServerCode.ToString());
			}
		}
	}
	
	
	//=============================================================
	
	
	//Get the latest of the save type.
	//Gets most recent based on save id. Not based on time of save created.
	public static void load_latest_save_state(string user_id,
		Dictionary<string, string> secondary_user_ids, string save_type)
	{
		// This check runs before the save_type check, so an empty cache is reported ahead of any
		// other error.
		if (s_save_state_header_info == null || s_save_state_header_info.Count == 0)
		{
			if (s_save_state_load_failed_event != null)
			{
				s_save_state_load_failed_event("No header information has been loaded");
			}
			return;
		}
		
		if (string.IsNullOrEmpty(save_type) == true)
		{
			if (s_save_state_load_failed_event != null)
			{
				s_save_state_load_failed_event("Save Type was missing");
			}
			return;
		}
		
		if (s_save_state_header_info.ContainsKey(save_type) == false)
		{
			if (s_save_state_load_failed_event != null)
			{
				s_save_state_load_failed_event("Save Type not found");
			}
			return;
		}
		
		// Latest means the highest id, not the newest save: header ids [2, 7, 5] load save 7.
		// load_save_state repeats these checks and also checks user_id and the id.
		load_save_state(user_id, secondary_user_ids, save_type,
			s_save_state_header_info[save_type].Max());
	}
	
	//Get the save state. Returns a json string.
	public static void load_save_state(string user_id,
		Dictionary<string, string> secondary_user_ids, string save_type, int save_id)
	{
		if (s_save_state_header_info == null || s_save_state_header_info.Count == 0)
		{
			if (s_save_state_load_failed_event != null)
			{
				s_save_state_load_failed_event("No header information has been loaded");
			}
			return;
		}
		
		if (string.IsNullOrEmpty(user_id) == true)
		{
			if (s_save_state_load_failed_event != null)
			{
				s_save_state_load_failed_event("User id was missing");
			}
			return;
		}
		
		if (string.IsNullOrEmpty(save_type) == true)
		{
			if (s_save_state_load_failed_event != null)
			{
				s_save_state_load_failed_event("Save Type was missing");
			}
			return;
		}
		
		if (s_save_state_header_info.ContainsKey(save_type) == false)
		{
			if (s_save_state_load_failed_event != null)
			{
				s_save_state_load_failed_event("Save Type not found");
			}
			return;
		}
		
		// The id only has to be positive; it is not checked against the header list, so any
		// positive id is sent to the server.
		if (save_id <= 0)
		{
			if (s_save_state_load_failed_event != null)
			{
				s_save_state_load_failed_event("Save id not valid");
			}
			return;
		}
		
		try
		{
			GetStateData loader = new GetStateData(user_id, secondary_user_ids, save_type, save_id);
			loader.OnFinished += on_get_state_finished_listener;
			// Loads reuse the post retry limit of 3.
			loader.MaxRetries = MAX_STATE_POST_RETRY_ATTEMPTS;
			
			loader.invoke_api_action();
		}
		catch (ArgumentException ae)
		{
			if (s_save_state_load_failed_event != null)
			{
				s_save_state_load_failed_event(ae.Message);
			}
		}
	}
	
	//Called when GetStateData call has finished doing whatever it was supposed to do.
	private static void on_get_state_finished_listener(object obj)
	{
		var data_server_call = obj as GetStateData;
		if (data_server_call == null)
		{
			if (s_save_state_load_failed_event != null)
			{
				s_save_state_load_failed_event("GCCloudSaveManager: GetStateData not received from server");
			}
			return;
		}
		
		if (data_server_call.ServerCode == DataServerCall.VerificationCodes.Success)
		{
			if (s_save_state_load_success_event != null)
			{
				// SaveType and SaveId come from the call object rather than the response, while
				// SaveData is the decrypted payload.
				s_save_state_load_success_event(data_server_call.SaveType,
					data_server_call.SaveId, data_server_call.SaveData);
			}
		}
		else
		{
			if (s_save_state_load_failed_event != null)
			{
				s_save_state_load_failed_event(((int)data_server_call.ServerCode).ToString()
					+ ":" + data_server_call.ServerCode.ToString());
			}
		}
	}
	
	
	//=============================================================
	
	
	//When a header has been loaded, return list of available save states.
	public static List<int> get_available_save_states(string save_type)
	{
		if (s_save_state_header_info == null)
		{
			return new List<int>();
		}
		
		if (s_save_state_header_info.ContainsKey(save_type) == false)
		{
			return new List<int>();
		}
		
		// Returns a copy, so callers cannot change the cache through it; an unknown type gives a
		// new empty list.
		return new List<int>(s_save_state_header_info[save_type]);
	}
	
	public static Dictionary<string, List<int>> get_header()
	{
		// Returns the live dictionary, not a copy. Changes made by the caller change what the load
		// methods see, and the next load_header clears it.
		return s_save_state_header_info;
	}
}
