/*
 * Builds the message reporting that a player accepted app requests, and checks the server's echo
 * of it. The constructor validates its arguments, stores them, writes the request type and id list
 * into the inherited UserData table, and points ServerUrl at the post path with ServerUnreachable
 * as the starting code. verify_sent_data later compares the user data in the echoed response
 * against what was stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class PostAppRequestAcceptedData : PostUserData
{
    protected const string REQUEST_IDS_KEY = "AppRequestIds";
    protected const string REQUEST_TYPE_KEY = "AppRequestType";

    public PostAppRequestAcceptedData(string user_id, string request_type, List<string> request_ids) 
    {
        // Validate input arguments
        if (String.IsNullOrEmpty(user_id))
        {
            throw new ArgumentException("User id missing");
        }

        if (String.IsNullOrEmpty(request_type))
        {
            throw new ArgumentException("Request type missing");
        }

        // A null or empty list is rejected, as is any null or empty id inside it, so Requests
        // always holds at least one non-empty id.
        if (request_ids == null || request_ids.Count == 0)
        {
            throw new ArgumentException("Number of requests handled 0 or less");
        }

        foreach (string request_id in request_ids)
        {
            if (String.IsNullOrEmpty(request_id))
            {
                throw new ArgumentException("Request missing id");
            }
        }

        // Store incoming arguments
        PlayerId = user_id;
        RequestType = request_type;
        Requests = request_ids;

        // Make up user data to send off
        UserData[REQUEST_TYPE_KEY] = RequestType;
        UserData[REQUEST_IDS_KEY] = Requests;

        // Make up server data
        ServerUrl = BaseUrl + POST_PATH;
        ServerCode = DataServerCall.VerificationCodes.ServerUnreachable;
    }

    protected override string ACTION_TYPE {
        get {
            return "AppRequestsAccepted";
        }
    }

    public string RequestType { get; private set; }
    public List<string> Requests { get; private set; }

    protected override bool verify_sent_data(Hashtable data) 
    {
        // Perform base verification
        if (!base.verify_sent_data(data))
        {
            return false;
        }

        // After the base check, walks data[DATA_KEY][SEND_DATA_KEY][SEND_DATA_KEY] to reach the
        // table that holds the user data.
        Hashtable ht = data[DATA_KEY] as Hashtable;
        ht = ht[SEND_DATA_KEY] as Hashtable;
        ht = ht[SEND_DATA_KEY] as Hashtable;

        if (!ht.Contains(USER_DATA_KEY))
        {
            return false;
        }
        
        Hashtable user_data = ht[USER_DATA_KEY] as Hashtable;
        if (user_data == null)
        {
            return false;
        }
        
        if (!user_data.ContainsKey(REQUEST_TYPE_KEY))
        {
            return false;
        }
        // Compared as strings, so the echoed value only needs the same text form as the stored
        // type.
        if (user_data[REQUEST_TYPE_KEY].ToString() != UserData[REQUEST_TYPE_KEY].ToString())
        {
            return false;
        }

        if (!user_data.ContainsKey(REQUEST_IDS_KEY))
        {
            return false;
        }

        // The echo must carry the ids as an ArrayList while the local copy is a List<string>, so
        // the two are compared by count and membership rather than directly.
        ArrayList sent_requests = user_data[REQUEST_IDS_KEY] as ArrayList;
        if (sent_requests == null)
        {
            return false;
        }

        if (sent_requests.Count != Requests.Count)
        {
            return false;
        }

        // Example: stored ["a","b"] and echoed ["b","a"] pass, since order is not checked.
        foreach (string request_id in sent_requests)
        {
            if (!Requests.Contains(request_id))
            {
                return false;
            }
        }

        return true;
    }
}
