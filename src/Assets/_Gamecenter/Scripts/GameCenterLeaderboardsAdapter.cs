/*
 * Reports level scores to Game Center leaderboards through Unity's Social API, but only on an iOS
 * device whose local user GCGameCenterManager reports as logged in. init turns each "key:id" entry
 * of AppIDs.GameCenterLeaderboards into a map from game keys to Game Center ids. post_score uses
 * that map to report each score, and each report's callback raises PostSuccessEvent or
 * PostFailEvent with the adapter name. init must run first; otherwise the map is empty and every
 * score is skipped. The level and user query methods return null or -1, because this adapter loads
 * no leaderboard data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;


public class GameCenterLeaderboardsAdapter : LeaderboardsAdapterBase
{
    #region Public Constants

    public const string ADAPTER_NAME = "GameCenterLeaderboardsAdapter";

    #endregion

    #region Private Data

    private Action<string> m_post_success_event;
    private Action<string, string> m_post_fail_event;
    /// <summary>
    /// Game key to Game Center leaderboard id; filled by init and read by get_game_center_id.
    /// </summary>
    private Dictionary<string, string> m_leaderboard_ids = new Dictionary<string, string>();

    #endregion


    #region Public Properties

    public override event Action<string> PostSuccessEvent
    {
        add { m_post_success_event += value; }
        remove { m_post_success_event -= value; }
    }

    public override event Action<string, string> PostFailEvent
    {
        add { m_post_fail_event += value; }
        remove { m_post_fail_event -= value; }
    }

    public override string AdapterName
    {
        get { return ADAPTER_NAME; }
    }

    #endregion

    #region GCLeaderboardsAdapter Methods

    public override void init()
    {
        if (Application.isEditor)
        {
            return;
        }
        if (!Platforms.IsiOS)
        {
            return;
        }

        foreach (string pair in AppIDs.GameCenterLeaderboards)
        {
            // Only entries with exactly one colon are kept. For example, "level1:grp.level1" maps
            // "level1" to "grp.level1", while "a:b:c" is dropped. A repeated key keeps its last
            // id.
            string[] pairSplit = pair.Split(':');
            if (pairSplit.Length == 2)
            {
                m_leaderboard_ids[pairSplit[0]] = pairSplit[1];
            }
        }
    }

    #endregion

    #region Leaderboards Methods

    public override void post_score(Dictionary<string, int> level_value_pairs)
    {
        // Returns without raising any event, so callers hear nothing when posting in the editor or
        // while logged out.
        if (Application.isEditor || !GCGameCenterManager.IsLoggedIn)
        {
            return;
        }

        foreach (KeyValuePair<string, int> level in level_value_pairs)
        {
            // Find the game center id from the key assigned at the AppIDs.apptemplate level
            string game_center_id = get_game_center_id(level.Key);
            // Keys with no mapped id are skipped without raising PostFailEvent.
            if (string.IsNullOrEmpty(game_center_id))
            {
                continue;
            }

            // Each level is reported as its own request, so a dictionary with three mapped levels
            // raises three success or fail events.
            Social.ReportScore(level.Value, game_center_id, (success) => { on_report_complete(level.Key, success); });
        }
    }

    public override void show_leaderboards(string leaderboard_id)
    {
        // Check if the player is logged in
        if (!GCGameCenterManager.IsLoggedIn)
        {
            return;
        }

        if (String.IsNullOrEmpty(leaderboard_id))
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
            // The id is passed straight to Game Center; it is not looked up in m_leaderboard_ids.
            GameCenterPlatform.ShowLeaderboardUI(leaderboard_id, TimeScope.AllTime);
        }
    }

    public override List<string> get_loaded_level_ids()
    {
        return null;
    }

    public override List<LevelUserScorePair> get_level_leaderboard(string level_id)
    {
        return null;
    }

    public override int get_user_num_levels_completed(string user_id)
    {
        return -1;
    }

    public override int get_user_time_of_last_session(string user_id)
    {
        return -1;
    }

    #endregion
    #region Helper Methods

    private string get_game_center_id(string id)
    {
        // Find the game center id from the key assigned at the AppIDs.apptemplate level
        string output = string.Empty;
        // On a miss, TryGetValue sets output to null, so unknown keys return null and callers test
        // with IsNullOrEmpty.
        m_leaderboard_ids.TryGetValue(id, out output);

        return output;
    }

    #endregion
    #region Event Listeners

    private void on_report_complete(string id, bool success)
    {
        if (success)
        {
            if (m_post_success_event != null)
            {
                m_post_success_event(AdapterName);
            }
        }
        else
        {
            if (m_post_fail_event != null)
            {
                // The Social callback gives only a bool, so no real failure reason is available.
                m_post_fail_event(AdapterName, "unknown error");
            }
        }
    }

    #endregion
}
