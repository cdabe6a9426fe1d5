using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Gets the state of a certain type from the server.
/// </summary>
public class GetStateData : DataServerCall
{
	//Properties.
	public int SaveId { get; private set; }
	public string SaveType { get; private set; }
	public string SaveData { get; private set; }
	public Hashtable ReturnedData { get; private set; }
	/// <summary>
	/// Backed by a field that is set at construction, so the constructor can add keys directly.
	/// </summary>
	public Hashtable UserData {
		get{
			return m_user_data;
		}
		protected set{
			m_user_data = value;
		}
	}
	
	//Keys.
	private const string USER_DATA_KEY = "UserData";
	private const string SAVE_ID_KEY = "SaveStateId";
	private const string SAVE_TYPE_KEY = "SaveStateType";
	
	private const string SAVE_STATE_DATA_KEY = "SaveStateData";
	
	//Values.
	private const string ACTION_TYPE = "LoadState";
	
	//Members.
	private Hashtable m_user_data = new Hashtable();

	public GetStateData(string user_id, Dictionary<string, string> secondary_user_ids,
		string state_type, int save_id)
	{
		if (string.IsNullOrEmpty(user_id) == true)
		{
			throw (new ArgumentException("User id missing"));
		}
		
		if (string.IsNullOrEmpty(state_type) == true)
		{
			throw (new ArgumentException("Save State type missing"));
		}

		if (save_id <= 0)
		{
			throw (new ArgumentException("Save State id invalid"));
		}
		
		PlayerId = user_id;
		SecondaryPlayerIds = secondary_user_ids;
		
		SaveType = state_type;
		SaveId = save_id;
		
		// Type and id travel in UserData and must come back unchanged in the echo for the response
		// to be accepted.
		UserData[SAVE_TYPE_KEY] = state_type;
		UserData[SAVE_ID_KEY] = save_id;

		ServerUrl = BaseUrl + POST_PATH;
		
		ServerCode = VerificationCodes.ServerUnreachable;
	}

	/// <summary>
	/// Call this to initiate communication with the server
	/// </summary>
	/// <returns>bool indicating whether successfully tried to connect</returns>
	public override bool invoke_api_action()
	{
		var call_to_send = get_base_hashtable();
		call_to_send[DataServerCall.ACTION_KEY] = ACTION_TYPE;
		
		call_to_send[USER_DATA_KEY] = UserData;
		
		m_server_data[DataServerCall.SEND_DATA_KEY] = call_to_send;
		
		++AttemptCount;
		
		return Connect();
	}
	
	/// <summary>
	/// Called when server returns data or things time out
	/// </summary>
	/// <param name="ret_data">Server response if things succeeded</param>
	protected override void process_server_response(Hashtable ret_data)
	{
		base.process_server_response(ret_data);
		
		if (ServerCode != VerificationCodes.Success)
		{
			call_finished();
			return;
		}
		
		if (!verify_sent_data(ret_data))
		{
			ServerCode = VerificationCodes.InvalidData;
			call_finished();
			return;
		}

		if (!verify_received_data(ret_data))
		{
			ServerCode = VerificationCodes.InvalidData;
			call_finished();
			return;
		}
		
		var data_table = ret_data[DATA_KEY] as Hashtable;
		ReturnedData = data_table[RETURN_DATA_KEY] as Hashtable;
		// The payload is decrypted with the same key PostSaveState encrypts with. Changing the key
		// means earlier saves no longer decrypt to their original text.
		SaveData = CryptoUtilities.gc_rc4_decrypt(GCCloudSaveManager.DATA_OBFUSCATION_KEY,
			ReturnedData[SAVE_STATE_DATA_KEY].ToString());
		
		call_finished();
	}

	private bool verify_received_data(Hashtable ret_data)
	{
		//Check to make sure 'return_data' is in the received data.
		var data_table = ret_data[DataServerCall.DATA_KEY] as Hashtable;
		
		if (!data_table.ContainsKey(RETURN_DATA_KEY))
		{
			return false;
		}
		
		//Check to make sure the return_data is valid.
		data_table = data_table[RETURN_DATA_KEY] as Hashtable;
		if (data_table == null)
		{
			return false;
		}
		
		//Check to make sure the return data has state data.
		if (data_table.ContainsKey(SAVE_STATE_DATA_KEY) == false)
		{
			return false;
		}
		
		//Check to make sure the state data is valid.
		var state_data = data_table[SAVE_STATE_DATA_KEY] as string;
		// The "as string" cast means a non-string value also fails here, as does an empty string.
		if (string.IsNullOrEmpty(state_data) == true)
		{
			return false;
		}
		
		return true;
	}
	
	private bool verify_sent_data(Hashtable data)
	{
		//Check to make sure the return_data is in the received data.
		var data_table = data[DataServerCall.DATA_KEY] as Hashtable;
		data_table = data_table[DataServerCall.SEND_DATA_KEY] as Hashtable;

		if (!data_table.Contains(PLAYER_ID_KEY))
		{
			return false;
		}
		
		if (data_table[PLAYER_ID_KEY].ToString() != PlayerId)
		{
			return false;
		}
		
		// Same nesting as the header call: the outer SEND_DATA_KEY holds the player id, and the
		// inner one holds USER_DATA_KEY.
		data_table = data_table[DataServerCall.SEND_DATA_KEY] as Hashtable;
		if (data_table == null)
		{
			return false;
		}
		
		if (!data_table.Contains(USER_DATA_KEY))
		{
			return false;
		}
		
		var user_data_table = data_table[USER_DATA_KEY] as Hashtable;
		if (user_data_table == null)
		{
			return false;
		}
		
		if (!user_data_table.ContainsKey(SAVE_TYPE_KEY))
		{
			return false;
		}
		
		if (user_data_table[SAVE_TYPE_KEY].ToString() != SaveType)
		{
			return false;
		}
		
		if (!user_data_table.ContainsKey(SAVE_ID_KEY))
		{
			return false;
		}
		
		try
		{
			// Convert.ToInt32 accepts the id echoed as a number or a numeric string, e.g. 7L or
			// "7". Anything unconvertible fails verification instead of throwing.
			if (Convert.ToInt32(user_data_table[SAVE_ID_KEY]) != SaveId)
			{
				return false;
			}
		}
		catch
		{
			return false;
		}
		
		return true;
	}
}
