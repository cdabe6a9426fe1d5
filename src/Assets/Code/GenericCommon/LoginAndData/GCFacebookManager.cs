/*
 * Wraps the Facebook Unity SDK in a single persistent MonoBehaviour that initializes the SDK, logs
 * the player in and out, and keeps the signed-in user, their friends and their incoming app
 * requests in memory. After login, a chain of Graph calls runs in order: the current user first,
 * then the friend list. Once at least one friend is known, a coroutine starts polling for app
 * requests. Dialogs for feed posts, app requests and invites raise focus events around the SDK UI,
 * report results through static events and metrics, and can forward sent and accepted request
 * totals to GCCloudDataHandler. Friend pictures load through a small queue that allows at most
 * MAX_NUMBER_OF_WWW_CALLS downloads at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;

public class GCFacebookManager : MonoBehaviour
{
	// Asset Constants
	[SerializeField]
	private int m_request_check_time_secs = 120;
	/// <summary>
	/// Texture exposed through DefaultUserImage so callers have something to show when a friend
	/// picture is missing.
	/// </summary>
	[SerializeField]
	private Texture2D m_default_user_picture;
	
	public const string FACEBOOK_MANAGER_NAME = "GCFacebook";
	public const string FACEBOOK_MANAGER_ASSET_DIRECTORY = "Assets/Resources";
	/// <summary>
	/// Evaluates to "Assets/Resources/GCFacebook.prefab"; Instance loads the same prefab by name
	/// through Resources.Load.
	/// </summary>
	public const string FACEBOOK_MANAGER_ASSET_PATH = (FACEBOOK_MANAGER_ASSET_DIRECTORY+"/"+FACEBOOK_MANAGER_NAME+".prefab");
	/// <summary>
	/// When false, load_facebook_data never starts the app-request polling coroutine.
	/// </summary>
	[SerializeField]
	private bool m_load_app_requests = true;
	/// <summary>
	/// Gates every cloud post of sent and accepted request data; when false, requests still
	/// complete but no totals are sent.
	/// </summary>
	[SerializeField]
	private bool m_post_app_request_data_to_cloud = true;
	
	/// <summary>
	/// Key inserted into every request's data JSON by form_data_json so a receiving client can tell
	/// request kinds apart.
	/// </summary>
	public const string APP_REQUEST_TYPE_KEY = "AppRequestType";
	public const string DEFAULT_APP_REQUEST_TYPE = "DefaultAppRequest";
	public const string APP_INVITE_REQUEST_TYPE = "AppInvite";
	
	/// <summary>
	/// Permissions asked for by login(); "user_friends" is what lets /me/friends return anything.
	/// </summary>
	private readonly string[] READ_PERMISSIONS = new string[]
	{
		"user_friends"
	};
	
	// Persisted Variables
	private const string PERMISSION_SAVE_KEY = "GCFace::PermissionRequested";
	private const string INVITES_REMAINING_SAVE_KEY = "GCFace::InvitesRemaining";
	
	// json keys
	private const string FRIENDS_KEY = "friends";
	/// <summary>
	/// Graph responses carrying a list put it under this key; decode_json_and_extract_list and
	/// decode_json_and_extract_friends both read it.
	/// </summary>
	private const string DATA_KEY = "data";
	/// <summary>
	/// Only friends responses carry a summary with total_count; decode_json_and_extract_friends
	/// reads the count from it.
	/// </summary>
	private const string FRIEND_SUMMARY_KEY = "summary";
	private const string FRIEND_COUNT_KEY = "total_count";
	private const string TO_KEY = "to";
	private const string ID_KEY = "id";
	private const string REQUEST_KEY = "request";
	private const string ERROR_KEY = "error";
	private const string CANCELLED_KEY = "cancelled";
	
	// metrics
	private const string SUBTYPE_1_SOCIAL = "Social";
	private const string SUBTYPE_2_FACEBOOK = "Facebook";
	private const string ADDITIONAL_DATA_KEY = "AdditionalData";
	
	// member variables
	private const int MAX_NUMBER_OF_WWW_CALLS = 5;
	/// <summary>
	/// Retry count handed to each cloud data post before it reports failure.
	/// </summary>
	private const int MAX_DATA_POST_RETRY_ATTEMPTS = 3;
	
	/// <summary>
	/// Null until /me has loaded after login, and reset to null by logout; IsLoggedIn reports false
	/// while this is null.
	/// </summary>
	private GCFacebookFriend m_current_user;
	
	private bool m_is_initialized;
	/// <summary>
	/// Live friend list, deduplicated by Id; the current user is kept out of it by
	/// on_friends_loaded.
	/// </summary>
	private List<GCFacebookFriend> m_friends = new List<GCFacebookFriend>();
	
	/// <summary>
	/// Friends waiting for a picture download; entries are taken from the end, so the most recent
	/// request is served first.
	/// </summary>
	private List<GCFacebookFriend> m_picture_queue = new List<GCFacebookFriend>();
	/// <summary>
	/// Set when a /me/apprequests call is issued and cleared by its callback; while set, the
	/// polling loop waits before calling again.
	/// </summary>
	private bool m_requests_call_pending;
	/// <summary>
	/// Requests received but not yet deleted, unique by RequestId; delete_app_request removes them.
	/// </summary>
	private List<GCFacebookRequest> m_unprocessed_requests = new List<GCFacebookRequest>();
	
	/// <summary>
	/// Guards load_facebook_data so that login, init and app resume start the polling coroutine
	/// only once.
	/// </summary>
	private bool m_app_requests_started;
	
	/// <summary>
	/// Counts friend-list calls; on_friends_loaded multiplies it by 5 to get the retry delay after
	/// an error.
	/// </summary>
	private int m_num_load_friend_attempts;
	
	/// <summary>
	/// Free download slots: decremented when a picture download starts and incremented when it
	/// ends, so it stays within 0..MAX_NUMBER_OF_WWW_CALLS.
	/// </summary>
	private int m_current_free_calls = MAX_NUMBER_OF_WWW_CALLS;
	
	public static event Action on_initialize_complete_event = null;
	public static event Action on_fb_data_loaded_event = null;
	
	/// <summary>
	/// Raised through on_hide_unity(false) just before a feed, request or invite dialog opens.
	/// </summary>
	public static event Action on_fb_gaining_focus_event = null;
	/// <summary>
	/// Raised through on_hide_unity(true) when such a dialog returns.
	/// </summary>
	public static event Action on_fb_losing_focus_event = null;
	
	public static event Action on_login_attempt_event = null;
	public static event Action on_login_complete_event = null;
	public static event Action<string> on_login_failed_event = null;
	public static event Action on_logout_complete_event = null;
	
	public static event Action<GCFacebookFriend> on_friend_loaded_event = null;
	public static event Action on_friends_loaded_event = null;
	public static event Action<List<GCFacebookRequest>> on_requests_loaded_event = null;
	public static event Action<GCFacebookFriend> on_current_user_updated_event = null;
	
	public static event Action on_feed_post_successful_event = null;
	public static event Action<string> on_feed_post_failed_event = null;
	
	public static event Action<List<string>, string> on_app_request_completed_event = null;
	public static event Action<string> on_app_request_failed_event = null;
	public static event Action<List<string>, string> on_app_invite_completed_event = null;
	public static event Action<string> on_app_invite_failed_event = null;
	
	public static event Action on_app_requests_sent_data_post_success_event = null;
	public static event Action<string> on_app_requests_sent_data_post_failed_event = null;
	public static event Action on_app_requests_accepted_data_post_success_event = null;
	public static event Action<string> on_app_requests_accepted_data_post_failed_event = null;
	
	public static event Action on_friends_invited_data_post_success_event = null;
	public static event Action<string> on_friends_invited_data_post_failed_event = null;
	
	// ****** GCCloudDataHandler Implementation *******//
	private static GCCloudDataHandler.UserDataTypes [] s_requested_user_data_types = new GCCloudDataHandler.UserDataTypes [] {
		GCCloudDataHandler.UserDataTypes.FriendsInvited,
		GCCloudDataHandler.UserDataTypes.TotalAppRequestsAccepted,
		GCCloudDataHandler.UserDataTypes.TotalAppRequestsSent,
		GCCloudDataHandler.UserDataTypes.RecentAppRequestsAccepted,
		GCCloudDataHandler.UserDataTypes.RecentAppRequestsSent,
		GCCloudDataHandler.UserDataTypes.LastPlayedTime
	};
	
	// Create singleton
	private static object s_coroutine_object = new object();
	
	/// <summary>
	/// Appended to picture coroutine names so that each concurrent download gets a distinct name in
	/// CoroutineManager.
	/// </summary>
	private static int s_coroutine_counter = 0;
	
	private static GCFacebookManager s_instance = null;
	
	/// <summary>
	/// Lazy singleton: first looks for a scene object named GCFacebook, otherwise instantiates the
	/// prefab of that name from Resources. It adds the component if the object lacks one and keeps
	/// the object alive across scene loads.
	/// </summary>
	public static GCFacebookManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				GameObject fb_object = GameObject.Find(FACEBOOK_MANAGER_NAME);
				
				if (fb_object == null)
				{
					UnityEngine.Object resource_object = Resources.Load(FACEBOOK_MANAGER_NAME);
					
					fb_object = Instantiate(resource_object) as GameObject;
					// Renaming drops Unity's "(Clone)" suffix so a later GameObject.Find with the
					// same name would locate this object.
					fb_object.name = FACEBOOK_MANAGER_NAME;
				}
				
				s_instance = fb_object.GetComponent<GCFacebookManager>();
				
				if (s_instance == null)
				{
					s_instance = fb_object.AddComponent<GCFacebookManager>();
				}
				
				DontDestroyOnLoad(fb_object);
			}

			return s_instance;
		}
	}
	
	// Accessors
	
	public bool IsInitialized
	{
		get
		{
			return m_is_initialized;
		}
	}
	
	/// <summary>
	/// True only when the SDK is logged in, the device is online, and the /me call has produced
	/// CurrentUser. An SDK session that is offline or not yet resolved to a user counts as logged
	/// out.
	/// </summary>
	public bool IsLoggedIn
	{
		get
		{
			// User is marked as not logged in if not connected to the network
			// this is to prevent access to user information (like device token) that
			// will be out of date once the user *does* connect to the network
			if ((NetworkStateManager.isConnected == false) && (Facebook.Unity.FB.IsLoggedIn == true))
			{
				return false;
			}
			
			if ((CurrentUser == null) && (Facebook.Unity.FB.IsLoggedIn == true))
			{
				return false;
			}
			
			return Facebook.Unity.FB.IsLoggedIn;
		}
	}

	public GCFacebookFriend CurrentUser
	{
		get
		{
			return m_current_user;
		}
	}
	
	/// <summary>
	/// Returns the live list, not a copy, so callers see later additions and the clear performed on
	/// logout.
	/// </summary>
	public List<GCFacebookFriend> Friends
	{
		get
		{
			return m_friends;
		}
	}

	/// <summary>
	/// Builds a new list on each call; changing it does not touch Friends.
	/// </summary>
	public List<string> FriendIds
	{
		get
		{
			return Friends
				.Select(friend => friend.Id)
				.ToList();
		}
	}
	
	public bool AreRequestsPending
	{
		get
		{
			return (m_unprocessed_requests.Count != 0);
		}
	}
	
	/// <summary>
	/// Live list; delete_app_request removes entries from it, so callers should copy it before
	/// iterating while deleting.
	/// </summary>
	public List<GCFacebookRequest> Requests
	{
		get
		{
			return m_unprocessed_requests;
		}
	}
	
	public AccessToken CurrentAccessToken
	{
		get
		{
			return AccessToken.CurrentAccessToken;
		}
	}
	
	public Texture2D DefaultUserImage
	{
		get { return m_default_user_picture; }
	}

	/// <summary>
	/// Call once before any other Facebook use: each call subscribes the resume and data-loaded
	/// listeners again. on_init_complete runs when the SDK is ready, and on_hide_unity receives the
	/// SDK's game-shown changes.
	/// </summary>
	public void initialize(bool enable_logging = false)
	{
		SessionManager.OnApplicationResumeEvent += on_application_resume_listener;
		
		// Registers the friend and request data types this manager wants, so GCCloudDataHandler
		// includes them when it loads user data.
		GCCloudDataHandler.add_requested_user_data_types(s_requested_user_data_types);
		GCCloudDataHandler.OnDataLoadedEvent += on_data_loaded_listener;
		
		try
		{
			HideUnityDelegate hide_unity_delegate = on_hide_unity;
			InitDelegate init_delegate = on_init_complete;
			
			// If Init throws, the exception is absorbed, on_init_complete never runs, and
			// IsInitialized stays false.
			Facebook.Unity.FB.Init(AppIDs.FacebookID, false, enable_logging, false, false, true, null /* auth response */, "en_US", hide_unity_delegate, init_delegate);
		}
		catch (Exception)
		{

		}
	}
	
	/// <summary>
	/// Runs when GCCloudDataHandler finishes a load. It copies per-user stats onto the known user
	/// objects and then raises on_fb_data_loaded_event; a null data table returns without raising
	/// the event.
	/// </summary>
	private void on_data_loaded_listener()
	{
		Hashtable data = GCCloudDataHandler.get_user_data();
		
		if (data == null)
		{
			return;
		}
		parse_data(data);
			
		if (on_fb_data_loaded_event != null)
		{
			on_fb_data_loaded_event();
		}
	}
	
	/// <summary>
	/// The table is keyed by user id. Values that are not Hashtables, and ids matching neither the
	/// current user nor a known friend, are skipped, so stats for friends loaded later are not
	/// applied until the next data load.
	/// </summary>
	private void parse_data(Hashtable data)
	{
		foreach (string user_id in data.Keys)
		{
			Hashtable user_data = (data[user_id] as Hashtable);
		
			if (user_data == null)
			{
				continue;
			}
			
			GCFacebookFriend friend = null;
			
			if (CurrentUser != null && CurrentUser.Id == user_id)
			{
				friend = CurrentUser;
			}
			else
			{
				friend = get_friend(user_id);
			}
			
			if (friend == null)
			{
				continue;
			}
			
			friend.load_user_data(user_data);
		}
	}

	/// <summary>
	/// When the SDK already reports a login but no CurrentUser exists, login() first logs out and
	/// subscribes a one-shot listener. That listener calls login() again once the logout poll ends,
	/// so the second pass runs a normal login.
	/// </summary>
	public void login()
	{
		if ((FB.IsLoggedIn == true) && (CurrentUser == null))
		{
			// For some reason the user is logged in to facebook but
			// not authenticated to the server
			// In this case we need to log out of facebook to clear the erroneous state,
			// and then login to create a brand new user account
			
			on_logout_complete_event += on_logout_complete_with_pending_login_listener;
			logout();
			return;
		}
		
		// make sure that the logout poll coroutine is stopped
		CoroutineManager.Instance.stop_coroutine(s_coroutine_object, "gcfacebook_manager_poll_for_logout_coroutine");
		
		string fl = string.Empty;
		
		foreach (string permission in READ_PERMISSIONS)
		{
			fl += permission + ",";
		}
		
		fl = fl.TrimEnd(',');
		
		if (on_login_attempt_event != null)
		{
			on_login_attempt_event();
		}

		// The callback starts a coroutine because the SDK may report the result before
		// FB.IsLoggedIn turns true, and on_login_complete polls for that.
		Facebook.Unity.FB.LogInWithReadPermissions(READ_PERMISSIONS, delegate(ILoginResult result)
		{
			StartCoroutine(on_login_complete(result));
		});
	}

	/// <summary>
	/// Clears the user and friends at once, but on_logout_complete_event fires only after
	/// poll_for_logout_coroutine sees the SDK report logged out. Does nothing when the SDK is not
	/// logged in, so that event is not raised in that case.
	/// </summary>
	public void logout()
	{
		if (FB.IsLoggedIn == false)
		{
			return;
		}
		
		Facebook.Unity.FB.LogOut();
		
		// stop polling for app requests when we log out
		CoroutineManager.Instance.stop_coroutine(s_coroutine_object, "gcfacebook_manager_poll_app_requests_coroutine");
		
		// nuke user information
		m_current_user = null;
		m_friends.Clear();
		
		CoroutineManager.Instance.start_coroutine(s_coroutine_object, "gcfacebook_manager_poll_for_logout_coroutine", poll_for_logout_coroutine());
	}
	
	/// <summary>
	/// Checks the current user first, then friends; a null or empty id returns null.
	/// </summary>
	public GCFacebookFriend get_friend(string user_id)
	{
		if (string.IsNullOrEmpty(user_id))
		{
			return null;
		}
		
		if ((m_current_user != null) && (user_id == m_current_user.Id))
		{
			return m_current_user;
		}
		
		return m_friends.Find(item => item.Id == user_id);
	}
	
	/// <summary>
	/// Returns the existing instance when a friend with the same Id is already known, so references
	/// stay shared. Returns null for a null table or a missing Id; the current user is not checked
	/// here.
	/// </summary>
	public GCFacebookFriend create_friend(Hashtable dict)
	{
		if (dict == null)
		{
			return null;
		}

		GCFacebookFriend friend = new GCFacebookFriend(dict);
		
		if (string.IsNullOrEmpty(friend.Id))
		{
			return null;
		}
		
		GCFacebookFriend real_friend = m_friends.Find(item => item.Id == friend.Id);
		
		if (real_friend != null)
		{
			return real_friend;
		}
		
		m_friends.Add(friend);

		return friend;
	}
	
	/// <summary>
	/// Reports accepted requests to the cloud, grouped by type, unless discard_requests is set.
	/// Then each request is deleted on Facebook with a Graph DELETE and dropped from the pending
	/// list.
	/// </summary>
	public void delete_app_request(List<GCFacebookRequest> requests, bool discard_requests = false)
	{
		if ((requests == null) || (requests.Count == 0))
		{
			return;
		}
		
		// send stats back to server
		if ((discard_requests == false) && (m_post_app_request_data_to_cloud == true))
		{
			// Collects the distinct types in order of first appearance. Example: [A:AppInvite,
			// B:DefaultAppRequest, C:AppInvite] gives two posts, AppInvite with [A, C] and
			// DefaultAppRequest with [B].
			List<string> request_types = new List<string>();
			
			foreach (GCFacebookRequest request in requests)
			{
				if (request_types.Contains(request.RequestType) == false)
				{
					request_types.Add(request.RequestType);
				}
			}
			
			foreach (string request_type in request_types)
			{
				List<string> request_ids = requests
					.Where(x => x.RequestType == request_type)
					.Select(x => x.RequestId)
					.ToList();
				post_app_request_accepted_data(request_type, request_ids);
			}
		}
		
		// Walking from the end means that, when the caller passes Requests itself, removing an
		// entry does not shift the entries still to be visited.
		for (int i = (requests.Count-1); i >= 0; i--)
		{
			Facebook.Unity.FB.API(requests[i].RequestId, Facebook.Unity.HttpMethod.DELETE);
			if (m_unprocessed_requests.IndexOf(requests[i]) >= 0)
			{
				m_unprocessed_requests.Remove(requests[i]);
			}
		}
	}
	
	/// <summary>
	/// Opens the SDK feed dialog when a post is given and the SDK is logged in; both empty string
	/// arguments are passed through unset.
	/// </summary>
	public void post_to_feed(FacebookPostData feed_post)
	{
		if (feed_post == null)
		{
			return;
		}
		if (FB.IsLoggedIn == false)
		{
			return;
		}
		
		// Signals that Facebook UI is taking focus before the dialog opens;
		// on_post_to_feed_complete signals the return.
		on_hide_unity(false);
		
		Facebook.Unity.FB.FeedShare(string.Empty, feed_post.PostURL, feed_post.PostName, feed_post.PostCaption, feed_post.PostDescription, feed_post.PostPictureURL, string.Empty, delegate(IShareResult result) {
			on_post_to_feed_complete(result, feed_post);
		});
	}

	// App request type can be set to DEFAULT_APP_REQUEST_TYPE or APP_INVITE_REQUEST_TYPE
	public void show_app_invite_request(string message, string title, string app_request_type, Dictionary<string, object> data)
	{
		// Invites default to APP_INVITE_REQUEST_TYPE, whereas send_app_request defaults to
		// DEFAULT_APP_REQUEST_TYPE.
		if (string.IsNullOrEmpty(app_request_type))
		{
			app_request_type = APP_INVITE_REQUEST_TYPE;
		}

		string json_data = form_data_json(app_request_type, data);
				
		// The "app_non_users" filter limits the friend picker to people who do not use the app
		// yet; recipients are read from the result's To list afterwards.
		List<object> filters = new List<object>();
		filters.Add ("app_non_users");
		
		on_hide_unity(false);
		Facebook.Unity.FB.AppRequest(message, null, filters, null, null, json_data, title, delegate(IAppRequestResult result) {
			on_app_invite_complete(result, app_request_type, json_data);
		});
	}
	
	// App request type can be set to DEFAULT_APP_REQUEST_TYPE or APP_INVITE_REQUEST_TYPE
	public void send_app_request(string message, string title, string app_request_type, Dictionary<string, object> data, List<string> friend_ids)
	{
		if (string.IsNullOrEmpty(app_request_type))
		{
			app_request_type = DEFAULT_APP_REQUEST_TYPE;
		}
		
		string [] to = null;
		
		// Empty ids are removed from the caller's own list, and that same trimmed list goes to the
		// completion handler and the sent-data post. A null list opens the dialog with no preset
		// recipients.
		if (friend_ids != null)
		{
			friend_ids.RemoveAll(x => string.IsNullOrEmpty(x));
			to = friend_ids.ToArray();
		}
		
		string json_data = form_data_json(app_request_type, data);
		
		on_hide_unity(false);
		
		Facebook.Unity.FB.AppRequest(message, to, null, null, null, json_data, title, delegate(IAppRequestResult result) {
			on_app_request_complete(result, app_request_type, json_data, friend_ids);
		});
	}
	
	/// <summary>
	/// Adds the request type to the data before encoding, without replacing a type already present.
	/// A non-null caller dictionary is changed in place. Example: null data with "AppInvite"
	/// encodes a one-entry object {AppRequestType: AppInvite}.
	/// </summary>
	private string form_data_json(string app_request_type, Dictionary<string, object> data)
	{
		if (data == null)
		{
			data = new Dictionary<string, object>();
		}
		
		if (data.ContainsKey(APP_REQUEST_TYPE_KEY) == false)
		{
			data.Add(APP_REQUEST_TYPE_KEY, app_request_type);
		}
		
		return data.to_json();
	}
	
	/// <summary>
	/// Shared entry after init, login and app resume. It always refreshes the current user, whose
	/// callback goes on to load friends, and it starts request polling at most once.
	/// </summary>
	private void load_facebook_data()
	{
		load_current_user();
		
		if ((m_load_app_requests == true) && (m_app_requests_started == false))
		{
			m_app_requests_started = true;
			CoroutineManager.Instance.start_coroutine(s_coroutine_object, "gcfacebook_manager_poll_app_requests_coroutine", poll_app_requests_coroutine());
		}
	}
	
	private void load_current_user()
	{
		// Asks for a 256x256 picture; on_current_user_loaded expects the single-object reply that
		// carries an id.
		Facebook.Unity.FB.API("/me?fields=id,name,first_name,last_name,ids_for_business,picture.width(256).height(256)", HttpMethod.GET, on_current_user_loaded);
		
	}
	
	private void load_friends()
	{
		m_num_load_friend_attempts++;
		// limit=1000 caps the friends returned in one response; no paging cursor is followed.
		Facebook.Unity.FB.API("/me/friends?fields=id,name,first_name,last_name,picture.width(256).height(256)&limit=1000", HttpMethod.GET, on_friends_loaded);
	}
	
	private List<Hashtable> decode_json_and_extract_list(string json)
	{
		// Because Facebook has different frameworks for Android and iOS, the json structure
		// is different depending on whether it's from the editor, android, or iOS
		// This function encapsulates the code that finds the dictionary in the decoded json
		List<Hashtable> results_dict = new List<Hashtable>();
		
		if (string.IsNullOrEmpty(json))
		{
			return results_dict;
		}
		
		// The outcomes are: empty or unparsable JSON gives an empty list; an object with an id
		// becomes a one-item list (the /me reply); an object with a data array gives its elements;
		// anything else gives an empty list.
		Hashtable hash_table = json.hash_table_from_json();
		
		if (hash_table == null)
		{
			return results_dict;
		}
		
		if (hash_table.ContainsKey(ID_KEY))
		{
			// only data, one item
			results_dict.Add(hash_table);
			return results_dict;
		}

		if (hash_table.ContainsKey(DATA_KEY) == false)
		{
			return results_dict;
		}
		
		if ((hash_table[DATA_KEY] is ArrayList) == false)
		{
			return results_dict;
		}
		
		results_dict = list_from_arraylist(hash_table[DATA_KEY] as ArrayList);

		return results_dict;
	}
	
	/// <summary>
	/// Unlike the list version, this one reads summary.total_count into friend_count. When the
	/// summary is missing, the count stays 0, and on_friends_loaded then ignores the data array
	/// even if it has entries.
	/// </summary>
	private List<Hashtable> decode_json_and_extract_friends(string json, out int friend_count)
	{
		// Because Facebook has different frameworks for Android and iOS, the json structure
		// is different depending on whether it's from the editor, android, or iOS
		// This function encapsulates the code that finds the dictionary in the decoded json
		friend_count = 0;
		List<Hashtable> results_dict = new List<Hashtable>();
		
		if (string.IsNullOrEmpty(json))
		{
			return results_dict;
		}
		
		Hashtable hash_table = json.hash_table_from_json();
		
		if (hash_table == null)
		{
			return results_dict;
		}

		// this is an important check to disambiguate it from the app_requests check
		if (hash_table.ContainsKey(FRIEND_SUMMARY_KEY))
		{
			Hashtable summary_table = hash_table[FRIEND_SUMMARY_KEY] as Hashtable;
			if (summary_table != null)
			{
				if (summary_table.ContainsKey(FRIEND_COUNT_KEY))
				{
					// A reported count of zero returns at once with an empty list, before the data
					// array is looked at.
					friend_count = Convert.ToInt32(summary_table[FRIEND_COUNT_KEY]);
					if (friend_count == 0)
					{
						return results_dict;
					}
				}
			}
		}

		if (hash_table.ContainsKey(DATA_KEY) == false)
		{
			return results_dict;
		}
		
		if ((hash_table[DATA_KEY] is ArrayList) == false)
		{
			return results_dict;
		}
		
		results_dict = list_from_arraylist(hash_table[DATA_KEY] as ArrayList);
		
		return results_dict;
	}
	
	/// <summary>
	/// Each element must be a Hashtable; the foreach cast throws InvalidCastException for any other
	/// element type.
	/// </summary>
	private List<Hashtable> list_from_arraylist(ArrayList array_list)
	{
		List<Hashtable> hash_tables = new List<Hashtable>(array_list.Count);
		
		foreach (Hashtable hash in array_list)
		{
			hash_tables.Add(hash);
		}
		
		return hash_tables;
	}
	
	private IEnumerator poll_for_logout_coroutine()
	{
		// Checks once per fixed update, so the logout event fires on the first physics step after
		// the SDK clears its session.
		while (Facebook.Unity.FB.IsLoggedIn == true)
		{
			yield return new WaitForFixedUpdate();
		}
		
		if (on_logout_complete_event != null)
		{
			on_logout_complete_event();
		}
	}
	
	/// <summary>
	/// Unsubscribes before calling login() so the listener runs only once per pending login.
	/// </summary>
	private void on_logout_complete_with_pending_login_listener()
	{
		on_logout_complete_event -= on_logout_complete_with_pending_login_listener;
		login();
	}

	/// <summary>
	/// Only a friend still waiting in the queue can be cancelled, which reports a failed load for
	/// it. An in-flight download or an already loaded picture is left as is.
	/// </summary>
	public void cancel_load_friend_picture_request(GCFacebookFriend friend)
	{
		if (friend.Loader != null)
		{
			// cannot cancel while web attempt is running
			return;
		}
		
		if (friend.PictureLoaded)
		{
			// if the friend isnt loading and the picture is loaded, we can't cancel, so no worries!
			return;
		}
		
		if (m_picture_queue.Contains(friend))
		{
			m_picture_queue.Remove(friend);
			friend.fail_picture_load("Load cancelled");
		}
	}
	
	/// <summary>
	/// Filters out offline state, null friends, in-flight downloads, default or missing pictures
	/// and already loaded pictures; each of these except offline and null reports a failed load on
	/// the friend. A friend already queued is moved to the end, which the loader serves next.
	/// </summary>
	public void load_friend_picture(GCFacebookFriend friend)
	{
		if (NetworkStateManager.isConnected == false)
		{
			return;
		}
		
		if (friend == null)
		{
			return;
		}
		
		if (friend.Loader != null)
		{
			// already loading
			return;
		}
		
		if (friend.HasDefaultPicture == true)
		{
			friend.fail_picture_load("Friend picture is FB default");
			return;
		}
		
		if (friend.PictureLoaded == true)
		{
			friend.fail_picture_load("Picture Already Loaded");
			return;
		}
		
		if (string.IsNullOrEmpty(friend.PictureURL))
		{
			friend.fail_picture_load("Friend has no Picture URL");
			return;
		}
		
		if (m_picture_queue.Contains(friend) == true)
		{
			m_picture_queue.Remove(friend);
		}
		
		m_picture_queue.Add(friend);

		// With no free slot, the friend just waits in the queue; a finishing download starts the
		// next coroutine.
		if (m_current_free_calls > 0)
		{
			s_coroutine_counter++;
			CoroutineManager.Instance.start_coroutine(s_coroutine_object, "gcfacebook_manager_load_next_friend_picture_coroutine_"+s_coroutine_counter, load_next_friend_picture_coroutine());
		}
	}
	
	/// <summary>
	/// Each coroutine handles one friend. It takes a slot, downloads the picture, gives the slot
	/// back and, if the queue still has entries, starts a fresh coroutine. Up to five chains run in
	/// parallel.
	/// </summary>
	private System.Collections.IEnumerator load_next_friend_picture_coroutine()
	{
		// Two coroutines can be started before either runs, so the slot and queue checks are
		// repeated here.
		if (m_current_free_calls <= 0)
		{
			yield break;
		}
		
		if (m_picture_queue.Count == 0)
		{
			yield break;
		}
		
		m_current_free_calls--;
		
		// Takes from the end: with queue [A, B, C] and one free slot, C loads first, then B, then
		// A.
		GCFacebookFriend friend = m_picture_queue[m_picture_queue.Count-1];
		m_picture_queue.RemoveAt(m_picture_queue.Count-1);
		string url = friend.PictureURL;
		
		if (url.IndexOf("https") >= 0)
		{
			url = url.Replace("https", "http");
		}
		
		friend.Loader = new WWW(friend.PictureURL);
		
		yield return friend.Loader;

		if (!string.IsNullOrEmpty(friend.Loader.error))
		{
			friend.fail_picture_load("WWW failed to load:"+friend.Loader.error);
		}
		else
		{
			// On success the downloaded texture is assigned to Picture; on failure the friend gets
			// the WWW error text through fail_picture_load.
			friend.Picture = friend.Loader.texture;
		}
		
		// Clearing Loader is what lets load_friend_picture and cancel_load_friend_picture_request
		// treat the friend as idle again.
		friend.Loader = null;
		
		m_current_free_calls++;
		
		if (m_picture_queue.Count > 0)
		{
			s_coroutine_counter++;
			CoroutineManager.Instance.start_coroutine(s_coroutine_object, "gcfacebook_manager_load_next_friend_picture_coroutine_"+s_coroutine_counter, load_next_friend_picture_coroutine());
		}
	}
	
	/// <summary>
	/// Waits in one-second steps until at least one friend is known, then loops forever. The first
	/// pass calls at once, and each later pass first waits m_request_check_time_secs while a call
	/// is marked pending. It runs until logout stops it by name.
	/// </summary>
	private IEnumerator poll_app_requests_coroutine()
	{
		// we need to wait until we process the friends to start polling the friends
		while (m_friends.Count == 0)
		{
			yield return new WaitForSeconds(1.0f);
		}
		
		while (true)
		{
			if (m_requests_call_pending == true)
			{
				yield return new WaitForSeconds(m_request_check_time_secs);
			}
			Facebook.Unity.FB.API("/me/apprequests", HttpMethod.GET, on_app_requests_processed);
			m_requests_call_pending = true;
		}
	}
	
	/// <summary>
	/// Marks the SDK ready and logs app activation. It loads data straight away when a saved
	/// session is already logged in, then announces completion.
	/// </summary>
	private void on_init_complete()
	{
		m_is_initialized = true;
	
		Facebook.Unity.FB.ActivateApp();

		if (FB.IsLoggedIn)
		{
			load_facebook_data();
		}
		
		
		if (on_initialize_complete_event != null)
		{
			on_initialize_complete_event();
		}
	}
	
	/// <summary>
	/// When FB.IsLoggedIn is still false, it rechecks once a second up to max_login_check times, so
	/// about five seconds, before raising on_login_failed_event with the result's error text.
	/// </summary>
	private IEnumerator on_login_complete(ILoginResult result)
	{
		if (result != null && !string.IsNullOrEmpty(result.Error))
		{

		}
		if (FB.IsLoggedIn)
		{
			load_facebook_data();
			yield break;
		}
		
		// so we get weird race conditions where the login time can take a while
		// so its not IsLoggedIn when this callback executes. So we need to check
		// it a few times later.
		
		const int max_login_check = 5;
		
		int check_count = 0;
		while (check_count < max_login_check)
		{
			yield return new WaitForSeconds(1.0f);
			check_count++;
			
			if (FB.IsLoggedIn)
			{
				load_facebook_data();
				yield break;
			}
		}
		
		if (on_login_failed_event != null)
		{
			on_login_failed_event(result.Error);
		}
	}
	
	/// <summary>
	/// Parses /me into a user object. When the Id matches the existing current user, that object is
	/// refreshed in place, so references held by listeners stay valid; otherwise it is replaced.
	/// Events and a Connect metric follow.
	/// </summary>
	private void on_current_user_loaded(IGraphResult result)
	{		
		if (!string.IsNullOrEmpty(result.Error))
		{
			return;
		}
		
		List<Hashtable> results_dict = decode_json_and_extract_list(result.RawResult);
		
		if (results_dict.Count == 0)
		{
			return;
		}
		
		GCFacebookFriend current_user = new GCFacebookFriend(results_dict[0]);
		
		if ((m_current_user != null) && (current_user.Id == m_current_user.Id))
		{
			m_current_user.load_user(results_dict[0]);
		}
		else
		{
			m_current_user = current_user;
		}
		
		if (on_login_complete_event != null)
		{
			on_login_complete_event();
		}
		
		if (on_current_user_updated_event != null)
		{
			on_current_user_updated_event(m_current_user);
		}
		
		Dictionary<string, string> additional_data = new Dictionary<string, string>();
		additional_data.Add("UserId", m_current_user.Id);
		
		Metrics.track_event(new MetricEventData("Connect", SUBTYPE_1_SOCIAL, SUBTYPE_2_FACEBOOK, new Dictionary<string, string>() { { ADDITIONAL_DATA_KEY, additional_data.to_json() } }), MetricsLevel.High);

		// Friends load only after m_current_user is set, so on_friends_loaded can leave the user's
		// own id out of the friend list.
		load_friends();
	}
	
	private void on_friends_loaded(IGraphResult result)
	{
		if (!string.IsNullOrEmpty(result.Error))
		{
			// Retries after attempts times 5 seconds: 5s after the first failed call, 10s after
			// the second, and so on, since the counter goes up on every load_friends call.
			GameHelper.wait_to_call(this, load_friends, m_num_load_friend_attempts*5.0f, false);
			
			return;
		}
		
		int friend_count;
		List<Hashtable> json_friends = decode_json_and_extract_friends(result.RawResult, out friend_count);
		
		if (friend_count == 0)
		{
			return;
		}
		
		if (json_friends.Count == 0)
		{
			return;
		}
		
		// Known friends are refreshed in place and new ones appended; on_friend_loaded_event fires
		// for each, and on_friends_loaded_event once after the loop.
		foreach (Hashtable friend_data in json_friends)
		{
			GCFacebookFriend friend = new GCFacebookFriend(friend_data);
			
			if ((m_current_user != null) && (friend.Id == m_current_user.Id))
			{
				continue;
			}
			
			GCFacebookFriend cur_friend = m_friends.Find(item => item.Id == friend.Id);
			
			if (cur_friend != null)
			{
				friend = cur_friend;
				friend.load_user(friend_data);
			}
			else
			{
				m_friends.Add(friend);
			}
			
			if (on_friend_loaded_event != null)
			{
				on_friend_loaded_event(friend);
			}
		}
	
		if (on_friends_loaded_event != null)
		{
			on_friends_loaded_event();
		}
	}
	
	/// <summary>
	/// Merges the fetched requests into the pending list by RequestId, logging a RequestReceived
	/// metric for each new one. It raises on_requests_loaded_event when there were results or older
	/// requests are still pending, and always clears the pending flag so polling can go on.
	/// </summary>
	private void on_app_requests_processed(IGraphResult result)
	{
		if (!string.IsNullOrEmpty(result.Error))
		{
			m_requests_call_pending = false;
			return;
		}
		
		List<Hashtable> results_dict = decode_json_and_extract_list(result.RawResult);

		if (results_dict.Count > 0)
		{
			// we have new requests
			foreach (Hashtable  request_data in results_dict)
			{
				GCFacebookRequest request = new GCFacebookRequest(request_data);
				if (m_unprocessed_requests.Exists(x => x.RequestId == request.RequestId) == false)
				{
					m_unprocessed_requests.Add(request);
					
					Dictionary<string, object> additional_data = new Dictionary<string, object>();
					additional_data.Add("FriendId", request.FriendUID);
					additional_data.Add("RequestType", request.RequestType);
					additional_data.Add("RequestData", request.Data.to_json());
					
					Metrics.track_event(new MetricEventData("RequestReceived", SUBTYPE_1_SOCIAL, SUBTYPE_2_FACEBOOK, new Dictionary<string, string>() { { ADDITIONAL_DATA_KEY, additional_data.to_json() } }), MetricsLevel.Normal);
				}
			}
		}
		else
		{
			// no new requests, do we have old ones
			if (m_unprocessed_requests.Count <= 0)
			{
				m_requests_call_pending = false;
				return;
			}
		}

		if (on_requests_loaded_event != null)
		{
			on_requests_loaded_event(m_unprocessed_requests);
		}
		
		m_requests_call_pending = false;
	}
	
	/// <summary>
	/// Signals the return from the dialog first. It then reports an error, or reports success and
	/// records a Share metric with the post's fields.
	/// </summary>
	private void on_post_to_feed_complete(IShareResult result, FacebookPostData post_data)
	{
		on_hide_unity(true);
		
		if (!string.IsNullOrEmpty(result.Error))
		{  
			if (on_feed_post_failed_event != null)
			{
				on_feed_post_failed_event(result.Error);
			}
			return;
		}
		
		if (on_feed_post_successful_event != null)
		{
			on_feed_post_successful_event();
		}
		
		Dictionary<string, object> additional_data = new Dictionary<string, object>();
		additional_data.Add("PostName", post_data.PostName);
		additional_data.Add("PostURL", post_data.PostURL);
		additional_data.Add("PostDescription", post_data.PostDescription);
		additional_data.Add("PostCaption", post_data.PostCaption);

		Metrics.track_event(new MetricEventData("Share", SUBTYPE_1_SOCIAL, SUBTYPE_2_FACEBOOK, new Dictionary<string, string>() { { ADDITIONAL_DATA_KEY, additional_data.to_json() } }), MetricsLevel.High);
	}
	
	/// <summary>
	/// The error path covers SDK errors, unparsable replies and cancellation, as set by
	/// parse_request_result; it raises the failure event and a RequestFailed metric. On success,
	/// REQUEST_KEY is always present, so the index lookup after the error check cannot miss.
	/// </summary>
	private void on_app_request_complete(IAppRequestResult result, string app_request_type, string json_data, List<string> friend_ids)
	{
		on_hide_unity(true);
		
		Dictionary<string, object> parsed_result = parse_request_result(result);
		
		object error;
		if (parsed_result.TryGetValue(ERROR_KEY, out error) == true)
		{
			string error_string = error.ToString();
			
			if (on_app_request_failed_event != null)
			{
				on_app_request_failed_event(error_string);
			}

			Dictionary<string, object> additional_data = new Dictionary<string, object>();
			
			additional_data.Add("Error", error_string);
			
			Metrics.track_event(new MetricEventData("RequestFailed", SUBTYPE_1_SOCIAL, SUBTYPE_2_FACEBOOK, new Dictionary<string, string>() { { ADDITIONAL_DATA_KEY, additional_data.to_json() } }), MetricsLevel.Normal);
			
			return;
		}
		string result_request_id = parsed_result[REQUEST_KEY].ToString();

		if (m_post_app_request_data_to_cloud == true)
		{
			// friend_ids is the caller's list trimmed in send_app_request, not the SDK's recipient
			// list; a null or empty list makes the post report "Invalid friends".
			post_app_requests_sent_data(app_request_type, result_request_id, friend_ids);
		}
		
		if (on_app_request_completed_event != null)
		{
			on_app_request_completed_event(friend_ids, app_request_type);
		}
		
		Dictionary<string, object> metric_additional_data = new Dictionary<string, object>();
		metric_additional_data.Add("FriendIds", friend_ids);
		metric_additional_data.Add("RequestType", app_request_type);
		metric_additional_data.Add("RequestData", json_data);

		Metrics.track_event(new MetricEventData("RequestSent", SUBTYPE_1_SOCIAL, SUBTYPE_2_FACEBOOK, new Dictionary<string, string>() { { ADDITIONAL_DATA_KEY, metric_additional_data.to_json() } }), MetricsLevel.Normal);
	}
	
	/// <summary>
	/// Validates type, request id and every friend id, raising the sent-data failure event with a
	/// reason and stopping at the first problem. CurrentUser must be set; only ArgumentException
	/// from building or posting the data is caught and reported.
	/// </summary>
	private void post_app_requests_sent_data(string request_type, string request_id, List<string> friend_ids)
	{
		if (string.IsNullOrEmpty(request_type))
		{
			if (on_app_requests_sent_data_post_failed_event != null)
			{
				on_app_requests_sent_data_post_failed_event("GCFacebookManager: Empty request type");
			}
			return;
		}
		
		if (string.IsNullOrEmpty(request_id))
		{
			if (on_app_requests_sent_data_post_failed_event != null)
			{
				on_app_requests_sent_data_post_failed_event("GCFacebookManager: Empty request id");
			}
			return;
		}
		
		if ((friend_ids == null) || (friend_ids.Count == 0))
		{
			if (on_app_requests_sent_data_post_failed_event != null)
			{
				on_app_requests_sent_data_post_failed_event("GCFacebookManager: Invalid friends");
			}
			return;
		}
		
		foreach (string friend_id in friend_ids)
		{
			if (string.IsNullOrEmpty(friend_id))
			{
				if (on_app_requests_sent_data_post_failed_event != null)
				{
					on_app_requests_sent_data_post_failed_event("GCFacebookManager: Invalid friend");
				}
				return;
			}
		}
		
		try
		{
			PostAppRequestSentData cloud_data = new PostAppRequestSentData(CurrentUser.Id, request_id, request_type, friend_ids);
			cloud_data.OnFinished += on_post_requests_sent_finished_listener;
			cloud_data.MaxRetries = MAX_DATA_POST_RETRY_ATTEMPTS;
			GCCloudDataHandler.post_user_data(cloud_data);
		}
		catch(System.ArgumentException error)
		{
			if (on_app_requests_sent_data_post_failed_event != null)
			{
				on_app_requests_sent_data_post_failed_event(error.Message);
			}
		}
	}
	
	/// <summary>
	/// OnFinished hands back the posted object. A different type counts as failure; otherwise
	/// ServerCode decides between the success and failure events.
	/// </summary>
	private void on_post_requests_sent_finished_listener(System.Object obj)
	{
		PostAppRequestSentData cloud_data = obj as PostAppRequestSentData;
		
		if (cloud_data == null)
		{
			if (on_app_requests_sent_data_post_failed_event != null)
			{
				on_app_requests_sent_data_post_failed_event("GCFacebookManager: PostPlayerScores not received from server");
			}
			return;
		}
		
		if (cloud_data.ServerCode == DataServerCall.VerificationCodes.Success)
		{
			if (on_app_requests_sent_data_post_success_event != null)
			{
				on_app_requests_sent_data_post_success_event();
			}
		}
		else
		{
			if (on_app_requests_sent_data_post_failed_event != null)
			{
				// The failure text is the numeric code followed by the enum name, separated by a
				// colon.
				on_app_requests_sent_data_post_failed_event((int)cloud_data.ServerCode+":"+cloud_data.ServerCode);
			}
		}
	}
	
	/// <summary>
	/// Same checks as the sent-data post, but for a list of accepted request ids. request_ids must
	/// not be null, since Count is read directly; delete_app_request always passes a non-empty
	/// list.
	/// </summary>
	private void post_app_request_accepted_data(string request_type, List<string> request_ids)
	{
		if (string.IsNullOrEmpty(request_type))
		{
			if (on_app_requests_accepted_data_post_failed_event != null)
			{
				on_app_requests_accepted_data_post_failed_event("GCFacebookManager: Empty request type");
			}
			return;
		}

		if (request_ids.Count == 0) 
		{
			if (on_app_requests_accepted_data_post_failed_event != null)
			{
				on_app_requests_accepted_data_post_failed_event("GCFacebookManager: Empty request ids");
			}
			return;
		}
		
		foreach (string request_id in request_ids)
		{
			if (string.IsNullOrEmpty(request_id))
			{
				if (on_app_requests_accepted_data_post_failed_event != null)
				{
					on_app_requests_accepted_data_post_failed_event("GCFacebookManager: Empty request id");
				}
				return;
			}
		}
		
		try
		{
			PostAppRequestAcceptedData cloud_data = new PostAppRequestAcceptedData(CurrentUser.Id, request_type, request_ids);
			cloud_data.OnFinished += on_post_requests_accepted_finished_listener;
			cloud_data.MaxRetries = MAX_DATA_POST_RETRY_ATTEMPTS;
			GCCloudDataHandler.post_user_data(cloud_data);
		}
		catch(System.ArgumentException error)
		{
			if (on_app_requests_accepted_data_post_failed_event != null)
			{
				on_app_requests_accepted_data_post_failed_event(error.Message);
			}
		}
	}
	
	/// <summary>
	/// Mirror of on_post_requests_sent_finished_listener for accepted data, raising the
	/// accepted-data events.
	/// </summary>
	private void on_post_requests_accepted_finished_listener(System.Object obj)
	{
		PostAppRequestAcceptedData cloud_data = obj as PostAppRequestAcceptedData;
		
		if (cloud_data == null)
		{
			if (on_app_requests_accepted_data_post_failed_event != null)
			{
				on_app_requests_accepted_data_post_failed_event("GCFacebookManager: PostPlayerScores not received from server");
			}
			return;
		}
		
		if (cloud_data.ServerCode == DataServerCall.VerificationCodes.Success)
		{
			if (on_app_requests_accepted_data_post_success_event != null)
			{
				on_app_requests_accepted_data_post_success_event();
			}
		}
		else
		{
			if (on_app_requests_accepted_data_post_failed_event != null)
			{
				on_app_requests_accepted_data_post_failed_event((int)cloud_data.ServerCode+":"+cloud_data.ServerCode);
			}
		}
	}
	
	private void on_app_invite_complete(IAppRequestResult result, string app_request_type, string json_data)
	{
		on_hide_unity(true);
		
		Dictionary<string, object> parsed_result = parse_request_result(result);
		
		object error;
		if (parsed_result.TryGetValue(ERROR_KEY, out error) == true)
		{
			string error_string = error.ToString();
			
			if (on_app_invite_failed_event != null)
			{
				on_app_invite_failed_event(error_string);
			}
			
			Dictionary<string, object> additional_data = new Dictionary<string, object>();
			additional_data.Add("Error", error_string);
			
			Metrics.track_event(new MetricEventData("InviteFailed", SUBTYPE_1_SOCIAL, SUBTYPE_2_FACEBOOK, new Dictionary<string, string>() { { ADDITIONAL_DATA_KEY, additional_data.to_json() } }), MetricsLevel.Normal);

			return;
		}

		// On success, parse_request_result always stores a List<string> under TO_KEY, possibly
		// empty, so friend_ids is not null here and Count below is safe.
		List<string> friend_ids = parsed_result[TO_KEY] as List<string>;
		string result_request_id = parsed_result[REQUEST_KEY].ToString();

		if (m_post_app_request_data_to_cloud == true)
		{
			post_app_requests_sent_data(app_request_type, result_request_id, friend_ids);
		}
		
		if (on_app_invite_completed_event != null)
		{
			on_app_invite_completed_event(friend_ids, app_request_type);
		}
		
		Dictionary<string, object> metric_additional_data = new Dictionary<string, object>();
		metric_additional_data.Add("FriendIds", friend_ids);
		metric_additional_data.Add("RequestType", app_request_type);
		metric_additional_data.Add("RequestData", json_data);
		
		// Passes the invited friend count as an extra metric value, besides the JSON details.
		Metrics.track_event(new MetricEventData("InviteSent", SUBTYPE_1_SOCIAL, SUBTYPE_2_FACEBOOK, new Dictionary<string, string>() { { ADDITIONAL_DATA_KEY, metric_additional_data.to_json() } }, friend_ids.Count), MetricsLevel.Low);
	}
	
	/// <summary>
	/// Handles a PostAppRequestSentData result for the friends-invited events, with the same
	/// success and failure rules as the sent-data listener.
	/// </summary>
	private void on_post_friends_invited_finished_listener(System.Object obj)
	{
		PostAppRequestSentData cloud_data = obj as PostAppRequestSentData;
		
		if (cloud_data == null)
		{
			if (on_friends_invited_data_post_failed_event != null)
			{
				on_friends_invited_data_post_failed_event("GCFacebookManager: PostAppRequestSentData not received from server");
			}
			return;
		}
		
		if (cloud_data.ServerCode == DataServerCall.VerificationCodes.Success)
		{
			if (on_friends_invited_data_post_success_event != null)
			{
				on_friends_invited_data_post_success_event();
			}
		}
		else
		{
			if (on_friends_invited_data_post_failed_event != null)
			{
				on_friends_invited_data_post_failed_event((int)cloud_data.ServerCode+":"+cloud_data.ServerCode);
			}
		}
	}
	
	/// <summary>
	/// Turns the SDK result into a small dictionary, checking in order: SDK error, unparsable
	/// RawResult, a cancelled flag, then success. Exactly one of ERROR_KEY, or the pair REQUEST_KEY
	/// and TO_KEY, is set; a null RequestID becomes an empty string.
	/// </summary>
	private Dictionary<string, object> parse_request_result(IAppRequestResult result)
	{
		Dictionary<string, object> return_dict = new Dictionary<string, object>();
		
		if (!string.IsNullOrEmpty(result.Error))
		{
			return_dict.Add(ERROR_KEY, result.Error);
			
			return return_dict;
		}
		
		Hashtable data = JSONUtility.decode_json(result.RawResult) as Hashtable;

		if(data == null)
		{	
			return_dict.Add(ERROR_KEY, "Failed to parse FBResult.Text");
			return return_dict;
		}

		if (data.ContainsKey(CANCELLED_KEY))
		{
			return_dict.Add(ERROR_KEY, "Cancelled");
			return return_dict;
		}
		
		// populate dictionary based upon FBResult.Text data
		return_dict.Add(REQUEST_KEY, result.RequestID == null ? String.Empty : result.RequestID);
		
		// copy "to" list
		List<string> to_list = new List<string>();
		if (result.To != null)
		{
			foreach (string item in result.To)
			{
				to_list.Add(item);
			}
		}
		
		return_dict.Add(TO_KEY, to_list);

		return return_dict;
	}
	
	/// <summary>
	/// is_game_shown false, before a dialog, raises on_fb_gaining_focus_event; true, after it,
	/// raises on_fb_losing_focus_event. The SDK's hide-Unity callback calls this too.
	/// </summary>
	private void on_hide_unity(bool is_game_shown)
	{
		if (is_game_shown == true)
		{
			if (on_fb_losing_focus_event != null)
			{
				on_fb_losing_focus_event();
			}
		}
		else
		{
			if (on_fb_gaining_focus_event != null)
			{
				on_fb_gaining_focus_event();
			}
		}
	}

	/// <summary>
	/// Reloads the user and friends on every resume while the SDK is logged in; the polling guard
	/// in load_facebook_data keeps a second poller from starting.
	/// </summary>
	private void on_application_resume_listener(bool new_session)
	{
		if (Facebook.Unity.FB.IsLoggedIn)
		{
			load_facebook_data();
		}
	}
	
#region Sorting methods

	/// <summary>
	/// OrderBy is a stable ascending sort, and the result is a new list, so Friends keeps its own
	/// order.
	/// </summary>
	public List<GCFacebookFriend> get_friends_sorted_by_name()
	{
		return Friends
			.OrderBy(x => x.FullName)
			.ToList();
	}
	
	/// <summary>
	/// Ascending order, so the friend with the oldest LastPlayedTime comes first.
	/// </summary>
	public List<GCFacebookFriend> get_friends_sorted_by_last_play_time()
	{
		return Friends
			.OrderBy(x => x.LastPlayedTime)
			.ToList();
	}

#endregion

}
