/*
 * Base for calls that upload the player's data. A subclass names the action and fills UserData,
 * and invoke_api_action sends it in the shared form. process_server_response accepts the reply
 * only when the shared status checks pass and the echo names this player and carries a UserData
 * entry. call_finished runs on every outcome.
 */
using System;
using System.Collections;

public abstract class PostUserData : DataServerCall {
	protected const string USER_DATA_KEY = "UserData";
	protected abstract string ACTION_TYPE {get;}

	public Hashtable UserData {get; protected set;}
	
	protected PostUserData() {
		UserData = new Hashtable();
	}
	
	public override bool invoke_api_action() {
		Hashtable form = get_base_hashtable();
		form[ACTION_KEY] = ACTION_TYPE;
		form[USER_DATA_KEY] = UserData;
		m_server_data[SEND_DATA_KEY] = form;
		AttemptCount++;
		return Connect();
	}
	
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
		
		call_finished();
		return ;
	}

	/// <summary>
	/// Only the presence of UserData in the echoed form is checked, not its contents; subclasses
	/// may override this to check more.
	/// </summary>
	protected virtual bool verify_sent_data( Hashtable data ) {
		Hashtable send_data = data[DATA_KEY] as Hashtable;
		send_data = send_data[SEND_DATA_KEY] as Hashtable;
		object id = send_data[PLAYER_ID_KEY];
		if(id == null || send_data[PLAYER_ID_KEY].ToString() != PlayerId) {
			return false;
		}
		
		if(send_data.Contains(SEND_DATA_KEY) == false) {
			return false;
		}
		
		send_data = send_data[SEND_DATA_KEY] as Hashtable;
		if(send_data == null) {
			return false;
		}
		
		if(send_data.ContainsKey(USER_DATA_KEY) == false) {
			return false;
		}
		
		return true;
	}
}
