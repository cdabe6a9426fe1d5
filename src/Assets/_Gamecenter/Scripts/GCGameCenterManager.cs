using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;


/// <summary>
/// Static façade over the Unity Social API for Game Center. Every public entry point does nothing
/// off iOS, and all state is static, so it is shared by every caller.
/// </summary>
public class GCGameCenterManager : ScriptableObject
{
    public const string GAMES_MANAGER_NAME = "GCGameCenterManager";

    #region Metric Keys

    private const string METRIC_SUBTYPE_1_SOCIAL = "Social";
    private const string METRIC_SUBTYPE_2_GPG = "GameCenter";

    // used to log the user id
    private const string METRIC_ADDITIONAL_DATA_KEY = "AdditionalData"; 

    #endregion


    #region Events

    public static event Action on_initialize_complete_event;
    public static event Action on_login_attempt_event;
    public static event Action on_login_complete_event;
    public static event Action on_login_failed_event;

    #endregion


    #region Properties

    public static bool IsInitialized { get; private set; }

    /// <summary>
    /// Determines if the local user is logged in
    /// </summary>
    private static bool s_is_authenticated = false;
    /// <summary>
    /// True only on iOS, with a live network connection, after a successful authentication. Losing
    /// the connection makes this false without touching the stored flag.
    /// </summary>
    public static bool IsLoggedIn
    {
        get {
            // Don't bother if the game is the editor or
            // if the social platform is not the right one
            if (!Platforms.IsiOS)
            {
                return false;
            }

            // Determine if the network is active and the user has been authenticated
            if (!NetworkStateManager.isConnected)
            {
                return false;
            }
            return s_is_authenticated;
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// With automatic_signin, login() is called before IsInitialized is set. IsInitialized is set
    /// before the complete event fires, so handlers already see it as true.
    /// </summary>
    public static void initialize(bool automatic_signin = true)
    {
        // Don't bother if the game is the editor or
        // if the social platform is not the right one
        if (!Platforms.IsiOS)
        {
            return;
        }

        if (automatic_signin)
        {
            login();
        }

        // iOS only
        GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);

        // Finally notify that it is done
        IsInitialized = true;
        // Raising an event with no subscribers would throw, so each raise is null-checked.
        if (on_initialize_complete_event != null)
        {
            on_initialize_complete_event();
        }
    }

    public static void login()
    {
        // Don't bother if the game is the editor or
        // if the social platform is not the right one
        if (!Platforms.IsiOS)
        {
            return;
        }

        if (on_login_attempt_event != null)
        {
            on_login_attempt_event();
        }

        // The result arrives in on_login_complete, not as a return value.
        Social.localUser.Authenticate(on_login_complete);
    }

    #endregion

    #region Event Listeners

    /// <summary>
    /// Only this method sets s_is_authenticated, and only to true. A later failed login therefore
    /// leaves an earlier success in place.
    /// </summary>
    private static void on_login_complete(bool result)
    {
        if (result)
        {
            s_is_authenticated = true;

            // Listeners are notified before the metric is built, so they run even if metric
            // logging throws.
            if (on_login_complete_event != null)
            {
                on_login_complete_event();
            }

            // Log the success of the connection and the user's id
            Dictionary<string, string> additional_data = new Dictionary<string, string>();
            // The user id is serialised to JSON and nested under the AdditionalData key as a
            // single string value.
            additional_data.Add("UserId", Social.localUser.id);

            // Do minor time-intensive logging at a high level
            MetricEventData connect_metric = new MetricEventData("Connect",
                METRIC_SUBTYPE_1_SOCIAL,
                METRIC_SUBTYPE_2_GPG,
                new Dictionary<string, string>{
                    {METRIC_ADDITIONAL_DATA_KEY, additional_data.to_json()}
                }

                );
            Metrics.track_event(connect_metric, MetricsLevel.High);
        }
        else
        {
            if (on_login_failed_event != null)
            {
                on_login_failed_event();
            }
        }
    }

    #endregion
}
