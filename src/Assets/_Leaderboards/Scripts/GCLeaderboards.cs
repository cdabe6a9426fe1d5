using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// The GCLeaderboards class - should only be accessed by the GCLeaderboardAdapter class
/// </summary>
public static class GCLeaderboards
{
    #region Static Variables

    /// <summary>
    /// Passed to each PostPlayerScores request as its MaxRetries.
    /// </summary>
    private static int MAX_SCORE_POST_RETRY_ATTEMPTS = 3;

    /// <summary>
    /// Leaderboard storage for post-level data
    /// The data will be stored in the form Dictionary &lt;LevelID, User Score&gt;, sorted by descending user score
    /// </summary>
    private static Dictionary<string, List<LevelUserScorePair>> s_level_data = null;
    /// <summary>
    /// Leaderboard storage for user data - note that only the information requestedi n s_requested_user_data_types will be stored here. Other
    /// data will remain inaccessible by the game
    /// </summary>
    private static Dictionary<string, LeaderboardUserData> s_user_data = null;

    /// <summary>
    /// The types of user data the adapter requests - all other user data will be ignored
    /// </summary>
    private static GCCloudDataHandler.UserDataTypes[] s_requested_user_data_types = { GCCloudDataHandler.UserDataTypes.TotalLevelsComplete, 
                                                                                        GCCloudDataHandler.UserDataTypes.LevelHighScores, 
                                                                                        GCCloudDataHandler.UserDataTypes.LastPlayedTime };
    

    #endregion


    #region Events

    public static Action s_post_score_success_event = null;
    public static Action<string> s_post_score_failed_event = null;
    public static Action s_leaderboard_data_loaded_event = null;

    #endregion


    #region Initialization

    public static void initialize()
    {
        // The data types are requested before the listener is subscribed, so the types are in
        // place when data first loads.
        GCCloudDataHandler.add_requested_user_data_types(s_requested_user_data_types);
        GCCloudDataHandler.OnDataLoadedEvent += on_data_loaded_listener;
    }

    /// <summary>
    /// Called when the GCCloudDataHandler has data. If the data is in the required form, this method will trigger the leaderboard data available
    /// state
    /// </summary>
    private static void on_data_loaded_listener()
    {
        // A null result leaves any boards loaded earlier untouched and raises no event.
        Hashtable received_data = GCCloudDataHandler.get_user_data();
        if (received_data == null)
        {
            return;
        }

        parse_data(received_data);
        // parse_data always replaces both dictionaries, so these checks only stop the event if
        // parsing never set them.
        if (s_user_data == null)
        {
            return;
        }
        if (s_level_data == null)
        {
            return;
        }

        // We have the required data, so we can send the trigger
        if (s_leaderboard_data_loaded_event != null)
        {
            s_leaderboard_data_loaded_event();
        }
    }

    private struct LeaderboardUserData
    {
        public int m_num_completed_levels;
        public int m_time_of_last_session;

        public LeaderboardUserData(int num_completed_levels, int time_of_last_session)
        {
            m_num_completed_levels = num_completed_levels;
            m_time_of_last_session = time_of_last_session;
        }
    }

    /// <summary>
    /// Builds fresh dictionaries and swaps them in at the end, so readers never see a half-parsed
    /// set. Users whose entry is not a Hashtable are skipped entirely. Users without high scores
    /// still get a user record.
    /// </summary>
    private static void parse_data(Hashtable data)
    {
        // Initialize new user and level records
        Dictionary<string, List<LevelUserScorePair>> user_level_records = new Dictionary<string, List<LevelUserScorePair>>();
        Dictionary<string, LeaderboardUserData> user_user_records = new Dictionary<string, LeaderboardUserData>();

        // Parse through the data and create the new dictionaries
        // Each userdata will be represented by a Hashtable of requested data types
        foreach (string user_id in data.Keys)
        {
            Hashtable user_data = data[user_id] as Hashtable;
            if (user_data == null)
            {
                continue;
            }

            LeaderboardUserData current_user_record = new LeaderboardUserData();

            if (user_data.ContainsKey(GCCloudDataHandler.UserDataTypes.TotalLevelsComplete.ToString()))
            {
                try
                {
                    // Convert.ToInt32 throws on non-numeric text or values outside the int range,
                    // which fall back to 0. Fractional values round to even, e.g. 2.5 becomes 2.
                    current_user_record.m_num_completed_levels = Convert.ToInt32(user_data[GCCloudDataHandler.UserDataTypes.TotalLevelsComplete.ToString()]);
                }
                catch
                {
                    current_user_record.m_num_completed_levels = 0;
                }
            }
            else
            {
                current_user_record.m_num_completed_levels = 0;
            }
            if (user_data.ContainsKey(GCCloudDataHandler.UserDataTypes.LastPlayedTime.ToString()))
            {
                try
                {
                    // A missing or unreadable time is stored as Int32.MaxValue rather than 0.
                    current_user_record.m_time_of_last_session = Convert.ToInt32(user_data[GCCloudDataHandler.UserDataTypes.LastPlayedTime.ToString()]);
                }
                catch
                {
                    current_user_record.m_time_of_last_session = Int32.MaxValue;
                }
            }
            else
            {
                current_user_record.m_time_of_last_session = Int32.MaxValue;
            }

            user_user_records[user_id] = current_user_record;

            // The level high scores will be a Hashtable of Strings ID field
            // Otherwise, move onto the next user
            if (!user_data.ContainsKey(GCCloudDataHandler.UserDataTypes.LevelHighScores.ToString()))
            {
                continue;
            }
            Hashtable level_high_scores = user_data[GCCloudDataHandler.UserDataTypes.LevelHighScores.ToString()] as Hashtable;
            if (level_high_scores == null)
            {
                continue;
            }

            // For each level the user has a high score, parse it and store its value into the user_level_records dictionary
            foreach (string level_id in level_high_scores.Keys)
            {
                int score;
                try
                {
                    // An unreadable score is still recorded, as 0, so the user keeps a place on
                    // that level's board.
                    score = Convert.ToInt32(level_high_scores[level_id]);
                }
                catch
                {
                    score = 0;
                }

                // If the level does not have a leaderboard yet, create a new one
                if (!user_level_records.ContainsKey(level_id))
                {
                    user_level_records[level_id] = new List<LevelUserScorePair>();
                }

                // Log the user's score for this level
                user_level_records[level_id].Add(new LevelUserScorePair(user_id, score));
            }
        }

        // Sort the leaderboard information in descending order
        foreach (string level_name in user_level_records.Keys)
        {
            // Comparing y to x gives descending order, e.g. scores 300, 500, 100 become 500, 300,
            // 100. List.Sort is not stable, so users with equal scores may swap places.
            user_level_records[level_name].Sort((x, y) => { return y.Score.CompareTo(x.Score); });
        }

        // Save the information collected
        s_user_data = user_user_records;
        s_level_data = user_level_records;
    }

    #endregion

    /// <summary>
    /// Post a score to the cloud
    /// This method will identify the invalid score data and filter it before sending it to the server
    /// </summary>
    /// <param name="user_id">the user id associated with the score</param>
    /// <param name="level_value_pairs">a dictionary of level id's to score values</param>
    public static void post_score(string user_id, Dictionary<string, int> level_value_pairs)
    {
        // Check if the user id is null or empty
        if (String.IsNullOrEmpty(user_id))
        {
            if (s_post_score_failed_event != null)
            {
                s_post_score_failed_event("User id was missing");
            }
            return;
        }

        // Check if the level_value dictionary is null or empty
        if (level_value_pairs == null || level_value_pairs.Count == 0)
        {
           if (s_post_score_failed_event != null)
           {
               s_post_score_failed_event("Score Post had no data to post");
           }
           return;
       }

        // create the post call
        try
        {
            // If the request constructor throws ArgumentException, nothing is queued and the
            // loaded boards stay as they were. Otherwise the boards are updated right after
            // queuing, without waiting for the server's answer.
            PostPlayerScores request = new PostPlayerScores(user_id, level_value_pairs);
            request.OnFinished += on_post_score_finished_listener;
            request.MaxRetries = MAX_SCORE_POST_RETRY_ATTEMPTS;
            GCCloudDataHandler.post_user_data(request);
        }
        catch (ArgumentException ex)
        {
            if (s_post_score_failed_event != null)
            {
                s_post_score_failed_event(ex.Message);
            }
            return;
        }

        // Update the loaded data to display all the post scores
        update_loaded_data(user_id, level_value_pairs);
    }

    /// <summary>
    /// Called when PostPlayerScores is finished
    /// If the post was successful, this will update the loaded leaderboard data
    /// </summary>
    /// <param name="obj">the PostPlayerScores call which completed</param>
    private static void on_post_score_finished_listener(object obj)
    {
        PostPlayerScores request = obj as PostPlayerScores;
        if (request == null)
        {
            if (s_post_score_failed_event != null)
            {
                s_post_score_failed_event("GCLeaderboards: PostPlayerScores not received from server");
            }
            return;
        }

        // Any code other than Success counts as a failure. The message gives the numeric value and
        // then the name, separated by a colon.
        if (request.ServerCode == DataServerCall.VerificationCodes.Success)
        {
            if (s_post_score_success_event != null)
            {
                s_post_score_success_event();
            }
        }
        else
        {
            if (s_post_score_failed_event != null)
            {
                s_post_score_failed_event(((int)request.ServerCode).ToString() + ":" + request.ServerCode.ToString());
            }
        }
    }


    /// <summary>
    /// Update the loaded leaderboard data with new score information
    /// Note that this method will ensure that only the user's high scores will be used
    /// </summary>
    /// <param name="user_id">the user id associated with the score data</param>
    /// <param name="level_value_pairs">a dictionary of level ids and the score the user earned</param>
    private static void update_loaded_data(string user_id, Dictionary<string, int> level_value_pairs)
    {
        // Before the first successful load there is nothing to update, so posted scores show up
        // only after the next data load.
        if (s_level_data == null|| s_user_data == null)
        {
            return;
        }

        // Track the number of new completed levels the user has
        int new_completed_levels = 0;

        // Example: the board is [A:500, B:300]. B posting 400 gives [A:500, B:400]. B posting 200
        // leaves it unchanged. C posting 100 appends C and counts one newly completed level.
        foreach (string level_name in level_value_pairs.Keys)
        {
            // Ensure the level has a leaderboard
            List<LevelUserScorePair> level_data;
            if (!s_level_data.ContainsKey(level_name))
            {
                // A level with no board yet gets a new list, which is stored under the level id at
                // the end of the loop.
                level_data = new List<LevelUserScorePair>();
            }
            else
            {
                level_data = s_level_data[level_name];
            }

            // Determine if the player is already on the leaderboard
            int user_index = level_data.FindIndex((x) => { return x.ID == user_id; });

            // If not on the leaderboard, add the new entry
            if (user_index == -1)
            {
                level_data.Add(new LevelUserScorePair(user_id, level_value_pairs[level_name]));
                new_completed_levels++;
            }
                // Otherwise update it with a new high score if it is higher than the server's score
            else if (level_data[user_index].Score < level_value_pairs[level_name])
            {
                level_data[user_index] = new LevelUserScorePair(user_id, level_value_pairs[level_name]);
            }

            // In any case, keep it in descending order and save it
            level_data.Sort((x, y) => { return y.Score.CompareTo(x.Score); });
            s_level_data[level_name] = level_data;
        }

        // Update the user's information
        if (s_user_data.ContainsKey(user_id))
        {
            // LeaderboardUserData is a struct, so the changed copy must be written back. Users
            // with no record get no completed-level count.
            LeaderboardUserData current_info = s_user_data[user_id];
            current_info.m_num_completed_levels += new_completed_levels;
            s_user_data[user_id] = current_info;
        }
    }

    #region Public Data Access

    /// <summary>
    /// Get all of the loaded level ids
    /// Please note that this method WILL return null if no level ids are stored, so an additional check must be done before accessing the
    /// list to prevent null reference exceptions
    /// </summary>
    /// <returns>a list of all the loaded level id's, or null</returns>
    public static List<string> get_loaded_level_ids()
    {
        if (s_level_data == null)
        {
            return null;
        }

        // A copy to avoid the data from being manipulated while out of scope
        return new List<string>(s_level_data.Keys);
    }

    /// <summary>
    /// Get the leaderboard associated with a level
    /// </summary>
    /// <param name="level_id">the id of the level to get the leaderboard for</param>
    /// <returns>the leaderboard (List of LevelUserScorePairs) associated with the level, or null if that level either doesn't exist or
    /// no information is available</returns>
    public static List<LevelUserScorePair> get_level_leaderboard(string level_id)
    {
        if (s_level_data == null)
        {
            return null;
        }

        List<LevelUserScorePair> level_data;
        // TryGetValue leaves level_data null for an unknown id.
        s_level_data.TryGetValue(level_id, out level_data);
        return level_data;
    }

    /// <summary>
    /// Get information about a user's level progress
    /// </summary>
    /// <param name="user_id">the user's id</param>
    /// <returns>the number of levels the user has currently beaten, or -1 if the information is not available and -2 if the user id was
    /// not found</returns>
    public static int get_user_num_levels_completed(string user_id)
    {
        // If we aren't initialized, return -1
        if (s_user_data == null)
        {
            // -1 and -2 are sentinels, so callers must check for negatives before using the count.
            return -1;
        }

        // Determine if the user exists
        LeaderboardUserData data;
        if (!s_user_data.TryGetValue(user_id, out data))
        {
            // If we don't know about the user, return -2
            return -2;
        }
        else
        {
            return data.m_num_completed_levels;
        }
    }

    /// <summary>
    /// Get a user's last play session time
    /// </summary>
    /// <param name="user_id">the user's id</param>
    /// <returns>the number of seconds since the user last played or -1 if the information is not available or -2
    /// if the user id was not found.
    /// Note: time is given in UTC unix time
    /// </returns>
    public static int get_user_time_of_last_session(string user_id)
    {
        // If we aren't initialized, return -1
        if (s_user_data == null)
        {
            return -1;
        }

        // Determine if the user exists
        LeaderboardUserData data;
        if (!s_user_data.TryGetValue(user_id, out data))
        {
            // If we don't know about the user, return -2
            return -2;
        }
        else
        {
            // Int32.MaxValue here means the time was missing or unreadable when parsed.
            return data.m_time_of_last_session;
        }
    }

    #endregion

}
