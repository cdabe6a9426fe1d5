/*
 * Loads cloud data for a main player, with optional friends and a chosen set of data types. The
 * reply is accepted only if it echoes the request and returns each asked-for type.
 * invoke_api_action sends the form. process_server_response then runs the shared status checks,
 * then verify_sent_data, then verify_received_data, and only after that stores ReturnedData.
 * call_finished is invoked on every path, so the listener must read ServerCode to learn the
 * outcome.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class GetData : DataServerCall {
	private const string ACTION_TYPE = "GetData";
	
	protected const string FRIEND_IDS_KEY = "FriendIds";
	protected const string USER_DATA_TYPES_KEY = "RequestedUserDataTypes";
	
	public List<string> FriendIds {get; private set;}
	public List<string> RequestedUserDataTypes {get; private set;}
	
	
	public Hashtable ReturnedData {get; private set;}
	
	/// <summary>
	/// Rejects a blank main id and any blank friend id or data type with ArgumentException. The
	/// lists are stored as given, not copied, and ServerCode starts as ServerUnreachable.
	/// </summary>
	public GetData( string user_id, Dictionary<string, string> secondary_user_ids, List<string> friend_ids = null, List<string> requested_data_types = null ) {
		if(string.IsNullOrEmpty(user_id) == true) {
			throw new ArgumentException("Main User id missing");
		}
		
		if(friend_ids != null) {
			foreach(string f in friend_ids) {
				if(string.IsNullOrEmpty(f) == true) {
					throw new ArgumentException("A friend id is missing");
				}
			}
		}
		
		if(requested_data_types != null) {
			foreach(string f in requested_data_types) {
				if(string.IsNullOrEmpty(f) == true) {
					throw new ArgumentException("Data type is blank");
				}
			}
		}
		
		PlayerId = user_id;
		SecondaryPlayerIds = secondary_user_ids;
		FriendIds = friend_ids;
		RequestedUserDataTypes = requested_data_types;
		
		ServerUrl = BaseUrl+POST_PATH;
		
		ServerCode = DataServerCall.VerificationCodes.ServerUnreachable;
	}
	
	
	public override bool invoke_api_action() {
		// Each attempt builds a fresh form, so a retry sends the lists' current contents.
		Hashtable form = get_base_hashtable();
		
		form[ACTION_KEY] = ACTION_TYPE;

		if(FriendIds != null) {
			form[FRIEND_IDS_KEY] = FriendIds;
		}
		
		if(RequestedUserDataTypes != null) {
			form[USER_DATA_TYPES_KEY] = RequestedUserDataTypes;
		}
		
		m_server_data[SEND_DATA_KEY] = form;
		
		// Counted before connecting, so AttemptCount is 1 after the first send; the cloud data
		// handler compares it with MaxRetries to decide on a retry.
		AttemptCount++;
		return Connect();
	}
	
	
	/*
	 * Hashtable {
	 * 		STATUS_KEY=#,
	 * 		SEND_DATA_KEY=Hashtable,
	 * 		RETURN_DATA_KEY = Hashtable
	 * }
	 */
	
	protected override void process_server_response(Hashtable ret_data) {
		base.process_server_response(ret_data);
		
		if(ServerCode != VerificationCodes.Success) {
			call_finished();
			return;
		}
		
		if(verify_sent_data(ret_data) == false) {
			ServerCode = DataServerCall.VerificationCodes.InvalidData;
			call_finished();
			return;
		}
		
		if(verify_received_data(ret_data) == false) {
			ServerCode = DataServerCall.VerificationCodes.InvalidData;
			call_finished();
			return;
		}
		
		// Both verifiers have already confirmed this nesting, so these casts yield tables here.
		Hashtable data_block = ret_data[DATA_KEY] as Hashtable;
		ReturnedData = data_block[RETURN_DATA_KEY] as Hashtable;
		
		call_finished();
		
		return ;
	}

	/// <summary>
	/// ReturnData must hold a UserData table that includes the main PlayerId. Every user entry in
	/// it, friends included, must be a table containing each requested type name. For example,
	/// asking for LevelHighScores fails the whole load if any one user lacks it. Extra users or
	/// extra types still pass.
	/// </summary>
	private bool verify_received_data( Hashtable ret_data ) {
		// The shared checks already ensured that DATA_KEY holds a Hashtable, so data_block is not
		// null here.
		Hashtable data_block = ret_data[DATA_KEY] as Hashtable;
		
		if(data_block.ContainsKey(RETURN_DATA_KEY) == false) {
			return false;
		}
		
		data_block = data_block[RETURN_DATA_KEY] as Hashtable;
		
		if(data_block == null) {
			return false;
		}
		
		if(data_block.ContainsKey(GCCloudDataHandler.USER_DATA_KEY) == false) {
			return false;
		}

		Hashtable user_data = data_block[GCCloudDataHandler.USER_DATA_KEY] as Hashtable;
		
		if(user_data == null) {
			return false;
		}
		
		if(user_data.ContainsKey(PlayerId) == false) {
			return false;
		}
		
		foreach(string user_id in user_data.Keys) {
			Hashtable fake_user_data = user_data[user_id] as Hashtable;
			
			if(fake_user_data == null) {
				return false;
			}
			
			if(RequestedUserDataTypes != null) {
				foreach(string data_type_name in RequestedUserDataTypes) {
					if(fake_user_data.ContainsKey(data_type_name) == false) {
						return false;
					}
				}
			}
		}
		
		

		return true;
	}
	
	
	/// <summary>
	/// Compares the server's echo of the request. The outer block must carry PlayerId and the form
	/// that was sent under SendData. The friend ids and data types in that form must match the
	/// local lists in count and order, compared as strings.
	/// </summary>
	private bool verify_sent_data( Hashtable data ) {
		Hashtable send_data = data[DATA_KEY] as Hashtable;
		// The shared checks already proved this echo is a Hashtable, which is why no null test
		// comes first.
		send_data = send_data[SEND_DATA_KEY] as Hashtable;
		
		if(send_data.Contains(PLAYER_ID_KEY) == false) {
			return false;
		}
		
		if(send_data[PLAYER_ID_KEY].ToString() !=  PlayerId) {
			return false;
		}
		
		if(send_data.Contains(SEND_DATA_KEY) == false) {
			return false;
		}
		
		send_data = send_data[SEND_DATA_KEY] as Hashtable;
		if(send_data == null) {
			return false;
		}
		
		// Skipped for a null or empty list, so the echoed ids are then not examined at all.
		// Otherwise ["a","b"] against an echoed ["b","a"] fails.
		if(FriendIds != null && FriendIds.Count > 0) {
			ArrayList user_ids = send_data[FRIEND_IDS_KEY] as ArrayList;
			if(user_ids == null) {
				return false;
			}
			
			if(user_ids.Count != FriendIds.Count) {
				return false;
			}
			
			for(int idx = 0; idx < user_ids.Count; idx++) {
				if(user_ids[idx].ToString() != FriendIds[idx]) {
					return false;
				}
			}
		}
		
		if(RequestedUserDataTypes != null && RequestedUserDataTypes.Count > 0) {
			ArrayList user_ids = send_data[USER_DATA_TYPES_KEY] as ArrayList;
			if(user_ids == null) {
				return false;
			}
			
			if(user_ids.Count != RequestedUserDataTypes.Count) {
				return false;
			}
			
			for(int idx = 0; idx < user_ids.Count; idx++) {
				if(user_ids[idx].ToString() != RequestedUserDataTypes[idx]) {
					return false;
				}
			}
		}
		
		return true;
	}
}
