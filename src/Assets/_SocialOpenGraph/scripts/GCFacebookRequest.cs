using System.Collections;

/// <summary>
/// Facebook Request
/// Stores the information from a Facebook request
/// </summary>
public class GCFacebookRequest
{
    #region Protected Constants

    // The key used for the message from Facebook
    protected const string MESSAGE_KEY = "message";
    // The key used for the user id from Facebook
    protected const string SENDER_UID_KEY = "from";
    // The key used for the data from Facebook
    protected const string DATA_KEY = "data";
    // The key used for the id from Facebook
    protected const string ID_KEY = "id";

    #endregion
    #region Public Properties

    /// <summary>
    /// Mainly populated through GCFacebookManager
    /// </summary>
    public GCFacebookFriend Friend { get; set; }
    /// <summary>
    /// The UID of the user that invited this user to the game
    /// </summary>
    public string FriendUID { get; protected set; }
    /// <summary>
    /// The unique id of the request
    /// </summary>
    public string RequestId { get; protected set; }
    /// <summary>
    /// The type of request
    /// </summary>
    public string RequestType { get; protected set; }
    /// <summary>
    /// The message that was sent with the request
    /// </summary>
    public string Message { get; protected set; }
    /// <summary>
    /// Any datas associated with the request
    /// </summary>
    public Hashtable Data { get; protected set; }
    #endregion

    /// <summary>
    /// Load the information for the request
    /// </summary>
    /// <param name="request"></param>
    public void load_request(Hashtable request)
    {
        // A null request leaves every property at its earlier value.
        if (request == null)
        {
            return;
        }

        if (request.ContainsKey(MESSAGE_KEY))
        {
            // The as cast leaves Message null when the value is not a string.
            Message = request[MESSAGE_KEY] as string;
        }

        if (request.ContainsKey(ID_KEY))
        {
            RequestId = request[ID_KEY] as string;
        }

        if (request.ContainsKey(SENDER_UID_KEY))
        {
            // The sender is a nested table whose id is the friend's UID.
            Hashtable user = request[SENDER_UID_KEY] as Hashtable;
            if (user != null && user.ContainsKey(ID_KEY))
            {
                FriendUID = user[ID_KEY] as string;
            }
            // A known friend is reused by UID; a new one is made from the sender table only when
            // the lookup finds none.
            Friend = GCFacebookManager.Instance.get_friend(FriendUID);
            if (Friend == null)
            {
                Friend = GCFacebookManager.Instance.create_friend(user);
            }
        }

        if (request.ContainsKey(DATA_KEY))
        {
            string json = request[DATA_KEY] as string;
            // If the data fails to decode into a Hashtable, Data keeps its earlier value instead
            // of becoming null.
            Hashtable data = JSONUtility.decode_json(json) as Hashtable;
            if (data != null)
            {
                Data = data;
            }
        }
        else
        {
            Data = new Hashtable();
        }

        // The request type comes from AppRequestType in the decoded data; without it the request
        // is DefaultAppRequest.
        if (Data.Contains("AppRequestType"))
        {
            RequestType = Data["AppRequestType"].ToString();
        }
        else
        {
            RequestType = "DefaultAppRequest";
        }
    }

    /// <summary>
    /// To string method
    /// </summary>
    /// <returns>A string representing the request</returns>
    public override string ToString()
    {
        string output = string.Format("[GCFacebookRequest: FriendUID={0}, Friend={1}, RequestId={2}, RequestType={3}, Message={4}",
                                      FriendUID, Friend, RequestId, RequestType, Message);
        if (Data.Keys.Count > 0)
        {
            output += " Data={";
            foreach (string key in Data.Keys)
            {
                output += key + ":" + Data[key] + ",";
            }
            // Removes the comma after the last pair, e.g. Data={a:1,b:2, becomes Data={a:1,b:2
            // before the brace is added.
            output = output.TrimEnd(',');
            output += "}";
        }
        output += "]";
        return output;
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="request"></param>
    public GCFacebookRequest(Hashtable request)
    {
        // Data is set before loading, so a null request or data that fails to decode still leaves
        // ToString and the AppRequestType check with a table to read.
        Data = new Hashtable();
        load_request(request);
    }
}
