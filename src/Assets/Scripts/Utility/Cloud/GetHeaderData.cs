using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Gets the header data from the server.
/// </summary>
public class GetHeaderData : DataServerCall
{
	public System.Collections.Hashtable ReturnedData { get; private set; }
	public const string SAVED_STATE_INFO_KEY = "HeaderInfo";
	
	
	private const string ACTION_TYPE = "GetSaveStateHeaderData";

	
	public GetHeaderData(string user_id, Dictionary<string, string> secondary_user_ids)
	{
		if (string.IsNullOrEmpty(user_id) == true)
		{
			throw (new ArgumentException("Main User id missing"));
		}
		
		PlayerId = user_id;
		SecondaryPlayerIds = secondary_user_ids;
		
		// ServerCode starts as ServerUnreachable and keeps that value until a processed response
		// sets another.
		ServerUrl = BaseUrl + POST_PATH;
		
		ServerCode = VerificationCodes.ServerUnreachable;
	}
	
	/// <summary>
	/// Call this to initiate communication with the server
	/// </summary>
	/// <returns>bool indicating whether successfully tried to connect</returns>
	public override bool invoke_api_action()
	{
		// The request goes under SEND_DATA_KEY, and the server is expected to echo it back for
		// verify_sent_data. AttemptCount rises once per invocation.
		var call_to_send = get_base_hashtable();
		call_to_send[DataServerCall.ACTION_KEY] = ACTION_TYPE;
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
		// The base call sets ServerCode from the response. Every exit below calls call_finished,
		// so OnFinished fires on each path.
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
		
		// ReturnedData is the return-data table; parse_header_info reads SAVED_STATE_INFO_KEY from
		// it.
		var data_table = ret_data[DATA_KEY] as Hashtable;
		ReturnedData = data_table[RETURN_DATA_KEY] as Hashtable;
		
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
		
		//Check to make sure the return data has header info.
		if (data_table.ContainsKey(SAVED_STATE_INFO_KEY) == false)
		{
			return false;
		}
		
		//Check to make sure the saved state info is a valid hashtable.
		var save_data = data_table[SAVED_STATE_INFO_KEY] as Hashtable;
		// A present key with a null or non-table value is accepted as an empty header.
		if (save_data == null)
		{
			//There is no header info stored, not an error but return true.
			return true;
		}
		
		//Check the save data keys have array values.
		foreach (DictionaryEntry entry in save_data)
		{
			//Check to make sure all the keys have valid array values.
			var array_list = entry.Value as ArrayList;
			// A single non-array value rejects the whole response, even though parse_header_info
			// would skip just that entry.
			if (array_list == null)
			{
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// The echo is nested as DATA_KEY, then SEND_DATA_KEY, which holds PLAYER_ID_KEY and a further
	/// SEND_DATA_KEY table.
	/// </summary>
	private bool verify_sent_data(Hashtable data)
	{
		//Check to make sure the return_data is in the received data.
		var data_table = data[DataServerCall.DATA_KEY] as Hashtable;
		data_table = data_table[DataServerCall.SEND_DATA_KEY] as Hashtable;

		if (!data_table.Contains(PLAYER_ID_KEY))
		{
			return false;
		}
		
		// Compared as text, so a numeric id echoed as a number still matches its string form.
		if (data_table[PLAYER_ID_KEY].ToString() != PlayerId)
		{
			return false;
		}
		
		if (!data_table.Contains(DataServerCall.SEND_DATA_KEY))
		{
			return false;
		}
		
		data_table = data_table[DataServerCall.SEND_DATA_KEY] as Hashtable;
		if (data_table == null)
		{
			return false;
		}
		
		return true;
	}
}
