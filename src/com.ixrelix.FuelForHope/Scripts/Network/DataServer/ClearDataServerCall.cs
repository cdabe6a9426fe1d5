/*
 * Asks the server to clear stored data for a list of user ids and turns the raw HTTP response into
 * a VerificationCodes result. The caller builds it with a non-empty id list and then calls
 * invoke_api_action, which puts the ids in the base call's outgoing data and connects to the clear
 * endpoint. The reply comes back through server_call_succeeded, which checks status, body, JSON
 * shape and the error block in turn. Only a reply that passes every check sets Success and
 * notifies the finished listener.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ClearDataServerCall : GCSocialCall {
	protected const string POST_PATH = "clear_players.php";
	
	private const string BUILD_KEY = "Build";
	private const string STATUS_KEY = "Status";
	
	protected const string SEND_DATA_KEY = "SendData";
	protected const string TARGET_USERS_KEY = "ClearUsers";
	
	public List<string> TargetIds {get; private set;}
	public DataServerCall.VerificationCodes ServerCode {get; protected set;}
	
	/// <summary>
	/// Throws ArgumentException for a null or empty list; ServerUnreachable stays the result until
	/// a reply arrives.
	/// </summary>
	public ClearDataServerCall( List<string> user_ids = null ) : base(string.Empty) {
		if(user_ids == null || user_ids.Count == 0) {
			throw new ArgumentException("User id(s) missing");
		}
		
		TargetIds = user_ids;
		ServerCode = DataServerCall.VerificationCodes.ServerUnreachable;
	}
	
	
	public bool invoke_api_action() {
		// The ids go straight into the base call's data, not inside a SendData form with a Build
		// entry as the cloud data calls send them.
		m_server_data[TARGET_USERS_KEY] = TargetIds;
		ServerUrl = BaseUrl+POST_PATH;
		
		return Connect();
	}
	
	
	private Hashtable get_base_hashtable() {
		Hashtable data = new Hashtable();
		data[BUILD_KEY] = AppInfo.Instance.Version;
		return data;
	}
	
	
	protected void call_finished() {
		if(m_call_finished != null) {
			m_call_finished(this);
		}
	}
	
	protected override void server_call_succeeded(HttpCallResponse response) {
		// Starts at ServerError so that every early return below leaves that code rather than
		// ServerUnreachable.
		ServerCode = DataServerCall.VerificationCodes.ServerError;
		if(response == null) {
			server_call_failed(response);
			return;
		}
		
		// Any 4xx or 5xx status, such as 404, counts as failure even when a body came back.
		if((int)response.StatusCode >= 400) {
			response.ErrorStr = "Server returned a failed status code of:"+response.StatusCode;
			server_call_failed(response);
			return;
		}
		
		if(string.IsNullOrEmpty(response.DataStr) == true) {
			response.ErrorStr = "No data returned from the server.";
			server_call_failed(response);
			return;
		}
		
		Hashtable ret_data = JSONUtility.decode_json(response.DataStr) as Hashtable;
		if(ret_data == null) {
			response.ErrorStr = "Failed to decode the json data. data:"+response.DataStr;
			server_call_failed(response);
			return;
		}
		
		if(ret_data.ContainsKey(ERROR_KEY) == true) {
			Hashtable error = ret_data[ERROR_KEY] as Hashtable;
			if(error == null) {
				response.ErrorStr = "Server returned error but error key was not hashtable.";
				
			}else {
				// Code and message are joined: code 7 with message "bad" gives "Server returned :7
				// bad". A message alone gives it with a leading space, and neither gives the
				// fallback text below.
				response.ErrorStr = string.Empty;
				if(error.ContainsKey(ERROR_CODE) == true) {
					response.ErrorStr = "Server returned :"+error[ERROR_CODE];
				}
				
				if(error.ContainsKey(ERROR_MSG) == true) {
					response.ErrorStr += " "+error[ERROR_MSG];
				}
				
				if(string.IsNullOrEmpty(response.ErrorStr) == true) {
					response.ErrorStr = "Server returned error but no code or msg";
				}
			}
			
			server_call_failed(response);
			return;
		}
		
		// A reply without the KEY_KEY entry is rejected even though it reported no error.
		if(ret_data.ContainsKey(KEY_KEY) == false) {
			response.ErrorStr = "Key is missing from the returned data";
			server_call_failed(response);
			return;
		}
		
		// Only this path reaches Success; the listener is told before the call drops itself from
		// the base class's list of live calls.
		ServerCode = DataServerCall.VerificationCodes.Success;
		call_finished();
		
		s_call_instances.Remove(this);
		
		return ;
	}
	
	protected override void process_server_response(Hashtable ret_data) {
		
	}
	
	protected override bool RequireGCUser ()
	{
		return true;
	}
}
