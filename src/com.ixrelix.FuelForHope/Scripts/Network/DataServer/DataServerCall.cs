/*
 * Shared base for calls to the cloud data endpoint. Subclasses build a form with
 * get_base_hashtable and send it in invoke_api_action, then pass the decoded reply to
 * process_server_response here before their own checks. ServerCode carries the outcome, and
 * MaxRetries and AttemptCount are left for callers to drive retries.
 */
using System;
using System.Collections;

public abstract class DataServerCall : GCSocialCall {
	protected const string POST_PATH = "cloud_data.php";
	
	private const string BUILD_KEY = "Build";
	private const string STATUS_KEY = "Status";
	
	protected const string SEND_DATA_KEY = "SendData";
	protected const string RETURN_DATA_KEY = "ReturnData";
	
	/// <summary>
	/// These numbers are the status codes the server returns in the Status field, which
	/// process_server_response parses by value.
	/// </summary>
	public enum VerificationCodes {
		Success = 0,
		InvalidData = 50001,
		ServerError = 50002,
		Invalidated = 50003,
		ServerUnreachable = 50004
	}
	
	public VerificationCodes ServerCode {get; protected set;}
	public int MaxRetries {get; set;}
	public int AttemptCount {get; set;}
	
	
	protected DataServerCall() : base(string.Empty) {
		
	}
	
	
	protected Hashtable get_base_hashtable() {
		Hashtable data = new Hashtable();
		data[BUILD_KEY] = AppInfo.Instance.Version;
		return data;
	}
	
	public abstract bool invoke_api_action();
	
	protected void call_finished() {
		if(m_call_finished != null) {
			m_call_finished(this);
		}
	}
	
	
	protected override void process_server_response(Hashtable ret_data) {
		// Defaults to ServerError and each check below overwrites it. This method never calls
		// call_finished, so subclasses must.
		ServerCode = DataServerCall.VerificationCodes.ServerError;
		
		if(ret_data.ContainsKey(ERROR_STR_KEY) == true) {
			ServerCode = DataServerCall.VerificationCodes.ServerError;
			return;
		}
		
		if(ret_data.ContainsKey(DATA_KEY) == false) {
			ServerCode = DataServerCall.VerificationCodes.InvalidData;
			return;
		}
		
		Hashtable data_block = ret_data[DATA_KEY] as Hashtable;
		if(data_block == null) {
			ServerCode = DataServerCall.VerificationCodes.InvalidData;
			return;
		}
		
		if(data_block.ContainsKey(STATUS_KEY) == false) {
			ServerCode = DataServerCall.VerificationCodes.InvalidData;
			return;
		}
		
		try {
			// The status must arrive as a double: 0.0 becomes "0" and parses to Success, and
			// 50003.0 parses to Invalidated. A non-double value throws on the cast and a
			// fractional one such as 1.5 fails to parse, both giving InvalidData. A whole number
			// not in the enum parses without error and is kept as a non-Success code.
			ServerCode = (DataServerCall.VerificationCodes)Enum.Parse( typeof(DataServerCall.VerificationCodes), ((double)data_block[STATUS_KEY]).ToString());
			
		} catch(Exception) {
			ServerCode = DataServerCall.VerificationCodes.InvalidData;
		}
		
		if(ServerCode != VerificationCodes.Success) {
			return;
		}
		
		// The echoed SendData block is required only on Success, and subclasses rely on it being a
		// Hashtable when they compare it.
		if(data_block.ContainsKey(SEND_DATA_KEY) == false) {
			ServerCode = DataServerCall.VerificationCodes.InvalidData;
			return;
		}
		
		Hashtable send_data = data_block[SEND_DATA_KEY] as Hashtable;
		
		if(send_data == null) {
			ServerCode = DataServerCall.VerificationCodes.InvalidData;
			return;
		}
	}
	
	protected override bool RequireGCUser()
	{
		return true;
	}
}
