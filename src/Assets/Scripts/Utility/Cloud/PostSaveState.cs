/*
 * Builds the request that uploads one save state. The constructor checks that the user id, save
 * type and data are not empty, then stores the save type and the encrypted JSON in UserData for
 * the base class to send under the "SaveState" action. When the server answers, verify_sent_data
 * accepts the response only if the request it echoes back matches these stored values.
 */
using System;
using System.Collections;

/// <summary>
/// Posts the state to the server.
/// </summary>
public class PostSaveState : PostUserData
{
	public string SaveType { get; private set; }
	public string JsonData { get; private set; }

	
	private const string SAVE_STATE_DATA_KEY = "SaveStateData";
	private const string SAVE_TYPE_KEY = "SaveStateType";

	
	protected override string ACTION_TYPE { get { return "SaveState"; } }
	
	
	public PostSaveState(string user_id, string state_type, string data)
	{
		if (string.IsNullOrEmpty(user_id) == true)
		{
			throw (new ArgumentException("User id missing"));
		}
		
		if (string.IsNullOrEmpty(state_type) == true)
		{
			throw (new ArgumentException("Save State type missing"));
		}

		if (string.IsNullOrEmpty(data) == true)
		{
			throw (new ArgumentException("Save data missing"));
		}
		
		PlayerId = user_id;
		SaveType = state_type;
		JsonData = data;
		
		UserData[SAVE_TYPE_KEY] = SaveType;
		// Encrypted with the key constant held by GCCloudSaveManager, which GetStateData uses to
		// decrypt loaded states.
		UserData[SAVE_STATE_DATA_KEY] = CryptoUtilities.gc_rc4_encrypt(
			GCCloudSaveManager.DATA_OBFUSCATION_KEY, JsonData);
		
		ServerUrl = BaseUrl + POST_PATH;
		
		ServerCode = VerificationCodes.ServerUnreachable;
	}

	/// <summary>
	/// Verifies if call 'matches' the server response
	/// </summary>
	/// <param name="data">Server response data</param>
	/// <returns>bool indicating whether valid</returns>
	protected override bool verify_sent_data(Hashtable data)
	{
		if (!base.verify_sent_data(data))
		{
			return false;
		}
		
		//Check to make sure the return_data is in the received data.
		data = data[DataServerCall.DATA_KEY] as Hashtable;
		// The echoed request sits two SEND_DATA_KEY levels deep under DATA_KEY.
		data = data[DataServerCall.SEND_DATA_KEY] as Hashtable;
		data = data[DataServerCall.SEND_DATA_KEY] as Hashtable;
		
		if (!data.Contains(USER_DATA_KEY))
		{
			return false;
		}
		
		var data_table = data[USER_DATA_KEY] as Hashtable;
		if (data_table == null)
		{
			return false;
		}
		
		if (!data_table.ContainsKey(SAVE_TYPE_KEY))
		{
			return false;
		}
		
		if (data_table[SAVE_TYPE_KEY].ToString() != UserData[SAVE_TYPE_KEY].ToString())
		{
			return false;
		}
		
		if (!data_table.ContainsKey(SAVE_STATE_DATA_KEY))
		{
			return false;
		}
		
		// Compares encrypted text, because UserData holds the encrypted form and not JsonData.
		if (data_table[SAVE_STATE_DATA_KEY].ToString() != UserData[SAVE_STATE_DATA_KEY].ToString())
		{
			return false;
		}
		
		return true;
	}
}
