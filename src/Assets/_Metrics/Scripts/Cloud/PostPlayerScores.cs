/*
 * A cloud request that posts one user's per-level scores. It is built on PostUserData and sent by
 * GCCloudDataHandler. The constructor checks its input, stores the score dictionary in UserData
 * under "LevelValuePairs", and sets the post URL. verify_sent_data then checks that the data
 * echoed back holds exactly the same levels and scores.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class PostPlayerScores : PostUserData
{
    #region Protected Constants

    protected const string LEVEL_VALUE_PAIRS_KEY = "LevelValuePairs";

    #endregion

    #region Public Constructors

    public PostPlayerScores(string user_id, Dictionary<string, int> level_value_pairs)
    {
        if (string.IsNullOrEmpty(user_id))
        {
            // GCLeaderboards.post_score catches this ArgumentException and passes its message to
            // s_post_score_failed_event.
            throw new ArgumentException("User id missing");
        }

        if (level_value_pairs == null || level_value_pairs.Count == 0)
        {
            throw new ArgumentException("No levels available");
        }
        PlayerId = user_id;
        UserData[LEVEL_VALUE_PAIRS_KEY] = level_value_pairs;
        ServerUrl = BaseUrl + POST_PATH;

        // Starts as unreachable, so a request that never gets a response is not read as Success.
        ServerCode = DataServerCall.VerificationCodes.ServerUnreachable;
    }

    #endregion

    #region Protected Properties

    protected override string ACTION_TYPE
    {
        get { return "PostPlayerScores"; }
    }

    #endregion

    #region Verification

    protected override bool verify_sent_data(Hashtable data)
    {
        if (!base.verify_sent_data(data))
        {
            return false;
        }
        else
        {
            // The echoed payload is nested as
            // data[DATA_KEY][SEND_DATA_KEY][SEND_DATA_KEY][USER_DATA_KEY], with SEND_DATA_KEY
            // looked up twice in a row.
            Hashtable send_data = data[DATA_KEY] as Hashtable;
            send_data = send_data[SEND_DATA_KEY] as Hashtable;
            send_data = send_data[SEND_DATA_KEY] as Hashtable;
            Hashtable user_data = send_data[USER_DATA_KEY] as Hashtable;

            if (user_data == null)
            {
                return false;
            }
            if (!user_data.ContainsKey(LEVEL_VALUE_PAIRS_KEY))
            {
                return false;
            }

            Dictionary<string, int> sent_level_data = UserData[LEVEL_VALUE_PAIRS_KEY] as Dictionary<string, int>;
            Hashtable transfered_level_data = user_data[LEVEL_VALUE_PAIRS_KEY] as Hashtable;
            if (transfered_level_data == null)
            {
                return false;
            }
            // Equal counts, plus every echoed key being found among the sent keys, means the two
            // key sets are identical.
            if (transfered_level_data.Count != sent_level_data.Count)
            {
                return false;
            }
            foreach (string key in transfered_level_data.Keys)
            {
                if (!sent_level_data.ContainsKey(key))
                {
                    return false;
                }
                try
                {
                    int send_value = sent_level_data[key];
                    // Echoed values are converted before comparing, so 120 echoed as a long or as
                    // the string "120" matches a sent 120. A value that cannot be converted throws
                    // and fails verification.
                    int transfered_value = Convert.ToInt32(transfered_level_data[key]);
                    if (transfered_value != send_value)
                    {
                        return false;
                    }
                }
                catch
                {
                    return false;
                }
            }
        }

        return true;
    }

    #endregion
}
