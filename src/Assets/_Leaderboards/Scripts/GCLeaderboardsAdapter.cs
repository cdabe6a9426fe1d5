/*
 * Forwards leaderboard calls to the static GCLeaderboards class and relays its static events as
 * this adapter's instance events, each tagged with AdapterName. init subscribes its listeners
 * before it calls GCLeaderboards.initialize, so a data-loaded signal cannot fire before someone is
 * listening. Each call to init adds another set of handlers, so calling it twice relays every
 * event twice. The query methods pass through GCLeaderboards' results unchanged, including null,
 * -1 (no data yet) and -2 (unknown user).
 */
using System;
using System.Collections.Generic;


public class GCLeaderboardsAdapter : LeaderboardsAdapterBase
{
    #region Public Constants

    public const string ADAPTER_NAME = "GCLeaderboardsAdapter";

    #endregion

    #region Private Data

    private Action<string> m_leaderboards_loaded_event;
    private Action<string> m_post_success_event;
    private Action<string, string> m_post_fail_event;

    #endregion

    #region Public Properties

    public override event Action<string> LeaderboardsLoadedEvent
    {
        add { m_leaderboards_loaded_event += value; }
        remove { m_leaderboards_loaded_event -= value; }
    }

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


    #region GCMetricsAdapter Methods

    public override void init()
    {
        // triggers
        GCLeaderboards.s_post_score_success_event += on_post_score_success_listener;
        GCLeaderboards.s_post_score_failed_event += on_post_score_failed_listener;
        // Fires after GCLeaderboards has parsed both user records and level records from the cloud
        // data.
        GCLeaderboards.s_leaderboard_data_loaded_event += on_leaderboard_data_loaded_listener;

        // Other initializations
        GCLeaderboards.initialize();
    }

    #endregion

    #region Leaderboards Methods

    public override void post_score(Dictionary<string, int> level_value_pairs)
    {
        // An empty id from UserIDs reaches listeners as PostFailEvent with "User id was missing".
        GCLeaderboards.post_score(UserIDs.get_user_id(), level_value_pairs);
    }

    public override void show_leaderboards(string leaderboard_id)
    {
        // This adapter has no leaderboard UI to show.
        ; // Nothing to do
    }

    public override List<string> get_loaded_level_ids()
    {
        // Returns null until the first cloud load has been parsed.
        return GCLeaderboards.get_loaded_level_ids();
    }

    public override List<LevelUserScorePair> get_level_leaderboard(string level_id)
    {
        return GCLeaderboards.get_level_leaderboard(level_id);
    }

    public override int get_user_num_levels_completed(string user_id)
    {
        return GCLeaderboards.get_user_num_levels_completed(user_id);
    }

    public override int get_user_time_of_last_session(string user_id)
    {
        return GCLeaderboards.get_user_time_of_last_session(user_id);
    }

    #endregion


    #region Score Posting Event Listeners

    private void on_post_score_success_listener()
    {
        // Broadcast the new score
        if (m_post_success_event != null)
        {
            // GCLeaderboards' success event has no arguments, so the adapter name is the only
            // payload.
            m_post_success_event(AdapterName);
        }
    }

    private void on_post_score_failed_listener(string error)
    {
        // Broadcast the failure
        if (m_post_fail_event != null)
        {
            // error is either GCLeaderboards' validation text or "code:name" built from the server
            // verification code.
            m_post_fail_event(AdapterName, error);
        }
    }

    #endregion


    #region Loading Event Listeners

    /// <summary>
    /// Called when the server calls have been finished and data downloaded
    /// </summary>
    private void on_leaderboard_data_loaded_listener()
    {
        if (m_leaderboards_loaded_event != null)
        {
            // Receivers can then call get_level_leaderboard and related methods, which stop
            // returning null or -1.
            m_leaderboards_loaded_event(AdapterName);
        }
    }

    #endregion
}
