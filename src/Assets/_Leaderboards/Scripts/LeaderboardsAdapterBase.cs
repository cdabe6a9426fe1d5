/*
 * Abstract base for leaderboard service adapters: a concrete adapter posts level scores, shows
 * boards and answers queries about loaded boards, reporting post outcomes through its events.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Base of the leaderboard services' adapters: post scores, show boards and read the loaded boards.
/// </summary>
public abstract class LeaderboardsAdapterBase
{
    /// <summary>
    /// Subscribers are dropped here unless an adapter overrides this event, so only overriding
    /// adapters notify.
    /// </summary>
    public virtual event Action<string> LeaderboardsLoadedEvent
    {
        add { }
        remove { }
    }

    public abstract event Action<string> PostSuccessEvent;
    public abstract event Action<string, string> PostFailEvent;

    public abstract string AdapterName { get; }

    public abstract void init();

    /// <summary>
    /// Posts one int score per string level key in a single call.
    /// </summary>
    public abstract void post_score(Dictionary<string, int> level_value_pairs);

    public abstract void show_leaderboards(string leaderboard_id);

    public abstract List<string> get_loaded_level_ids();

    public abstract List<LevelUserScorePair> get_level_leaderboard(string level_id);

    public abstract int get_user_num_levels_completed(string user_id);

    public abstract int get_user_time_of_last_session(string user_id);
}
