/*
 * Starts the game's services when the component wakes. Awake logs the session figures and attaches
 * log lines to session events, then initializes the services one after another. It keeps the
 * leaderboard and achievement adapters in the properties. The cross-promotion, Facebook and Game
 * Center handlers are attached before the calls that start those services.
 */
using UnityEngine;

/// <summary>
/// The game's start: creates the services and sets them going, in the order they depend on each other.
/// </summary>
public class GameBootstrap : MonoBehaviour
{
	/// <summary>
	/// The leaderboards kept on the game server.
	/// </summary>
	public LeaderboardsAdapterBase ServerLeaderboards { get; private set; }

	/// <summary>
	/// Game Center's achievements and leaderboards (they do nothing off iOS).
	/// </summary>
	public AchievementsAdapterBase GameCenterAchievements { get; private set; }
	public LeaderboardsAdapterBase GameCenterLeaderboards { get; private set; }

	/// <summary>
	/// Unity calls Awake while AddComponent adds this component to an active object, so the host
	/// runs this whole sequence before its first frame.
	/// </summary>
	private void Awake()
	{
		Debug.Log("Session " + SessionManager.get_num_sessions_played() + " started, " + SessionManager.TotalSecondsInGame + " seconds in game so far");
		SessionManager.OnApplicationPauseEvent += (new_session_on_resume) => Debug.Log("Paused after " + SessionManager.TotalSecondsInGame + " seconds in game");
		SessionManager.OnApplicationQuitEvent += () => Debug.Log("Quit");
		NetworkTime.initialize();
		CyleBex.TimerManager.init();
		DownloadManager.Instance.initialize();
		// AdvertiserID asks the platform asynchronously on first read and gives an empty string
		// until the platform answers, so this can pass an empty id.
		GCCloudDataHandler.initialize(DeviceUtilities.AdvertiserID);
		ServerLeaderboards = new GCLeaderboardsAdapter();
		ServerLeaderboards.init();
		ABVariables.initialize();
		CrossPromo.on_cross_promo_is_available += (available) => Debug.Log("Cross-promotion: " + (available ? CrossPromo.CampaignName + " (" + CrossPromo.PackageName + ")" : "no campaign"));
		// A missing setting gives an empty string, which splits into one empty placement; "a,b"
		// gives the placements a and b.
		CrossPromo.setup(AppIDs.get_string_id("CrossPromoPlacements").Split(','));
		IAPManager.Instance.init();
		AdSystem.Instance.initialize();
		GCFacebookManager.on_login_complete_event += () => Debug.Log("Facebook: logged in as " + GCFacebookManager.Instance.CurrentUser.FullName);
		GCFacebookManager.on_friends_loaded_event += () => Debug.Log("Facebook: " + GCFacebookManager.Instance.Friends.Count + " friends loaded");
		GCFacebookManager.Instance.initialize();
		GCGameCenterManager.on_login_complete_event += () => Debug.Log("Game Center: logged in as " + Social.localUser.id);
		GCGameCenterManager.initialize();
		GameCenterAchievements = new GameCenterAchievementsAdapter();
		GameCenterAchievements.init();
		GameCenterLeaderboards = new GameCenterLeaderboardsAdapter();
		GameCenterLeaderboards.init();
	}
}
