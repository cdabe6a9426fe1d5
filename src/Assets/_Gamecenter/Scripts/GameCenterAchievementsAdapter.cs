using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;


/// <summary>
/// Maps game-side achievement keys to Game Center ids and reports progress through Social. The map
/// is filled only on iOS outside the editor, so elsewhere every lookup misses and reports are
/// dropped.
/// </summary>
public class GameCenterAchievementsAdapter : AchievementsAdapterBase
{
    #region Public Properties

    public const string ADAPTER_NAME = "GameCenterAchievementsAdapter";

    public override string AdapterName
    {
        get { return ADAPTER_NAME; }
    }

    #endregion

    private Dictionary<string, string> m_achievement_ids = new Dictionary<string, string>();


    #region GCAchievementsAdapter methods

    public override void init()
    {
        // Don't bother if the game is the editor or
        // if the social platform is not the right one
        if (Application.isEditor)
        {
            return;
        }
        if (!Platforms.IsiOS)
        {
            return;
        }

        // If we are already logged in, then load the achievements
        if (GCGameCenterManager.IsLoggedIn)
        {
            Social.LoadAchievements(on_achievements_loaded);
        }
        // Each call to init adds another subscription.
        GCGameCenterManager.on_login_complete_event += on_login_complete_listener;

        // Entries take the form "key:gameCenterId". An entry without exactly one colon is skipped,
        // and a repeated key keeps the last id.
        foreach (string pair in AppIDs.GameCenterAchievements)
        {
            string[] pairSplit = pair.Split(':');
            if (pairSplit.Length == 2)
            {
                m_achievement_ids[pairSplit[0]] = pairSplit[1];
            }
        }
    }

    public override void update_achievement_progress(string id, float target_amount, float new_amount)
    {
        // Don't bother if the game is the editor or
        // if the social platform is not the right one
        if (Application.isEditor)
        {
            return;
        }

        if (!GCGameCenterManager.IsLoggedIn)
        {
            return;
        }

        // Find the game center id from the key assigned at the AppIDs.apptemplate level
        string gc_id = get_game_center_id(id);

        if (string.IsNullOrEmpty(gc_id))
        {
            return;
        }

        // Progress is reported on a 0 to 100 scale. For example, new_amount 3 of target_amount 4
        // gives 75.
        double percent = (new_amount / target_amount) * 100;

        // The callback receives the game-side id, not the Game Center id.
        Social.ReportProgress(gc_id, percent, (success) => { on_report_progress(id, success); } );
    }

    public override void complete_achievement(string id, float target_amount)
    {
        // Don't bother if the game is the editor or
        // if the social platform is not the right one
        if (Application.isEditor)
        {
            return;
        }

        if (!GCGameCenterManager.IsLoggedIn)
        {
            return;
        }

        // Find the game center id from the key assigned at the AppIDs.apptemplate level
        string gc_id = get_game_center_id(id);

        if (string.IsNullOrEmpty(gc_id))
        {
            return;
        }

        // Completion is reported as 100 percent regardless of target_amount.
        Social.ReportProgress(gc_id, 100, (success) => { on_report_progress(id, success); });
    }

    public override void show_achievements()
    {
        Social.ShowAchievementsUI();
    }

    #endregion


    #region Helper Methods

    private string get_game_center_id(string id)
    {
        // Find the game center id from the key assigned at the AppIDs.apptemplate level
        string output = string.Empty;
        // On a miss, TryGetValue sets output to null, overwriting the empty initial value. Callers
        // test with IsNullOrEmpty to cover both.
        m_achievement_ids.TryGetValue(id, out output);

        return output;
    }

    public static void DEBUG_reset_all_achievements()
    {
        GameCenterPlatform.ResetAllAchievements(on_achievements_reset);
    }

    #endregion


    #region Event Listeners

    private void on_login_complete_listener()
    {
        Social.LoadAchievements(on_achievements_loaded);
    }

    private void on_achievements_loaded(IAchievement[] achievements)
    {
    }

    private void on_report_progress(string id, bool success)
    {
    }

    private static void on_achievements_reset(bool success)
    {
    }

    #endregion
}
