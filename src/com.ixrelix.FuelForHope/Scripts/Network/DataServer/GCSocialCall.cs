using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every call to the game server: posts the call's data as JSON, with the player's ids, and hands the
/// decoded answer to process_server_response. OnFinished reaches the caller when the call failed on the way.
/// </summary>
public abstract class GCSocialCall {
	private const string BASE_PRODUCTION_URL = "https://gameserver.example/";
	private const string BASE_DEVELOPMENT_URL = "https://gameserver-dev.example/";

	protected const string ACTION_KEY = "Action";
	protected const string DATA_KEY = "Data";
	protected const string PLAYER_ID_KEY = "PlayerId";
	protected const string SECONDARY_PLAYER_IDS_KEY = "SecondaryPlayerIds";
	protected const string ADVERTISER_ID_KEY = "AdvertiserId";
	protected const string VENDOR_ID_KEY = "VendorId";
	protected const string ERROR_STR_KEY = "ErrorStr";
	protected const string ERROR_KEY = "Error";
	protected const string ERROR_CODE = "Code";
	protected const string ERROR_MSG = "Message";
	protected const string KEY_KEY = "Key";

	/// <summary>
	/// The calls under way, kept until they finish.
	/// </summary>
	protected static List<GCSocialCall> s_call_instances = new List<GCSocialCall>();

	public static string AdvertiserId { get; set; }
	public static string VendorId { get; set; }

	protected Hashtable m_server_data = new Hashtable();
	protected Action<object> m_call_finished;

	public event Action<object> OnFinished {
		add {
			m_call_finished += value;
		}
		remove {
			m_call_finished -= value;
		}
	}

	public string PlayerId { get; protected set; }
	public Dictionary<string, string> SecondaryPlayerIds { get; protected set; }
	public string ServerUrl { get; protected set; }

	/// <summary>
	/// The game server's address.
	/// </summary>
	protected string BaseUrl {
		get { return Debug.isDebugBuild ? BASE_DEVELOPMENT_URL : BASE_PRODUCTION_URL; }
	}

	protected GCSocialCall(string server_url) {
		ServerUrl = server_url;
	}

	/// <summary>
	/// Posts the call to ServerUrl.
	/// </summary>
	protected bool Connect() {
		Hashtable post_data = new Hashtable(m_server_data);
		if (RequireGCUser()) {
			post_data[PLAYER_ID_KEY] = PlayerId;
		}
		post_data[SECONDARY_PLAYER_IDS_KEY] = SecondaryPlayerIds;
		post_data[ADVERTISER_ID_KEY] = AdvertiserId;
		post_data[VENDOR_ID_KEY] = VendorId;

		HttpCallRequest request = new HttpCallRequest(ServerUrl, post_data.to_json());
		request.m_call_succeeded += server_call_succeeded;
		request.m_call_failed += server_call_failed;
		if (!s_call_instances.Contains(this)) {
			s_call_instances.Add(this);
		}
		return request.Connect();
	}

	protected virtual void server_call_succeeded(HttpCallResponse response) {
		Hashtable ret_data = JSONUtility.decode_json(response.DataStr) as Hashtable;
		if (ret_data == null) {
			response.ErrorStr = "Failed to decode the json data. data:" + response.DataStr;
			server_call_failed(response);
			return;
		}
		s_call_instances.Remove(this);
		process_server_response(ret_data);
	}

	/// <summary>
	/// The call did not get a usable answer: the caller is told, with the call's server code as it stands.
	/// </summary>
	protected virtual void server_call_failed(HttpCallResponse response) {
		if (response != null) {
			Debug.Log("GCSocialCall: " + ServerUrl + " failed: " + response.ErrorStr);
		}
		s_call_instances.Remove(this);
		if (m_call_finished != null) {
			m_call_finished(this);
		}
	}

	protected abstract void process_server_response(Hashtable ret_data);

	/// <summary>
	/// Whether the call is made for the game's user, whose id it sends.
	/// </summary>
	protected abstract bool RequireGCUser();
}
