/*
 * Builds the message reporting that a player sent an app request to a set of friends, and checks
 * the server's echo of it. The constructor rejects a missing user id, request id or type, an empty
 * friend list, and a list containing an empty id. It then stores the values and copies the request
 * id, type and friend list into the inherited UserData table, sets ServerUrl to the post path and
 * starts ServerCode at ServerUnreachable. verify_sent_data accepts the echo only if the base check
 * passes and the id, type and friend list all match.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class PostAppRequestSentData : PostUserData
{
    protected const string REQUEST_ID_KEY = "AppRequestId";
    protected const string REQUEST_TYPE_KEY = "AppRequestType";
    protected const string FRIEND_IDS_KEY = "AppRequestFriends";

    public PostAppRequestSentData(string user_id, string request_id, string app_request_type, List<string> friend_ids) 
    {
        // Validate input arguments
        if (String.IsNullOrEmpty(user_id))
        {
            throw new ArgumentException("User id missing");
        }

        if (String.IsNullOrEmpty(request_id))
        {
            throw new ArgumentException("Request id missing");
        }

        if (String.IsNullOrEmpty(app_request_type))
        {
            throw new ArgumentException("App request type blank");
        }

        if (friend_ids == null || friend_ids.Count == 0)
        {
            throw new ArgumentException("No friends in list");
        }

        foreach(string friend_id in friend_ids) 
        {
            if (String.IsNullOrEmpty(friend_id))
            {
                throw new ArgumentException("Friend invite list has empty friend ids.");
            }
        }

        // Store incoming arguments
        PlayerId = user_id;
        RequestId = request_id;
        RequestType = app_request_type;
        TargetFriends = friend_ids;
        
        // Make up user data to send off
        UserData[REQUEST_ID_KEY] = RequestId;
        UserData[REQUEST_TYPE_KEY] = RequestType;
        // The caller's list object itself is stored, so TargetFriends and UserData refer to the
        // same list and later changes to it show in both.
        UserData[FRIEND_IDS_KEY] = friend_ids;

        // Make up server data
        ServerUrl = BaseUrl + POST_PATH;
        ServerCode = DataServerCall.VerificationCodes.ServerUnreachable;
    }

    protected override string ACTION_TYPE {
        get {
            return "AppRequestsSent";
        }
    }

    public string RequestId { get; private set; }
    public string RequestType { get; private set; }
    public List<string> TargetFriends { get; private set; }

    protected override bool verify_sent_data(Hashtable data) {
        // Perform base verification
        if (!base.verify_sent_data(data))
        {
            return false;
        }
        
        // Reaches the user data through data[DATA_KEY][SEND_DATA_KEY][SEND_DATA_KEY]; a missing
        // USER_DATA_KEY reads from the Hashtable as null and is rejected just below.
        Hashtable ht = data[DATA_KEY] as Hashtable;
        ht = ht[SEND_DATA_KEY] as Hashtable;
        ht = ht[SEND_DATA_KEY] as Hashtable;
        Hashtable user_data = ht[USER_DATA_KEY] as Hashtable;
        if (user_data == null)
        {
            return false;
        }

        if (!user_data.ContainsKey(REQUEST_ID_KEY))
        {
            return false;
        }
        // The echoed id must equal the stored RequestId exactly as text, case included.
        if (user_data[REQUEST_ID_KEY].ToString() != RequestId)
        {
            return false;
        }
        
        if (!user_data.ContainsKey(REQUEST_TYPE_KEY))
        {
            return false;
        }
        if (user_data[REQUEST_TYPE_KEY].ToString() != UserData[REQUEST_TYPE_KEY].ToString())
        {
            return false;
        }

        if (!user_data.ContainsKey(FRIEND_IDS_KEY))
        {
            return false;
        }
        // Reads the list back from UserData, which holds the same list object as TargetFriends.
        List<string> my_friends = UserData[FRIEND_IDS_KEY] as List<string>;
        ArrayList sent_friends = user_data[FRIEND_IDS_KEY] as ArrayList;
        if (sent_friends == null)
        {
            return false;
        }
        if (sent_friends.Count != my_friends.Count)
        {
            return false;
        }
        // Membership is checked from the local side after the counts match: each stored friend
        // must appear in the echo, so stored ["x","y"] and echoed ["y","x"] pass.
        foreach (string friend_id in my_friends)
        {
            if (!sent_friends.Contains(friend_id))
            {
                return false;
            }
        }

        return true;
    }
}
