using UnityEngine;

using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

/// <summary>
/// Walks the AB campaign waterfall in order and picks the first eligible campaign. It downloads one
/// image per placement and keeps per-campaign counters in CrossPromoWaterfall.json. All work runs
/// in named coroutines.
/// </summary>
public static class CrossPromo
{
	#region Static Events
	public static event Action<string>	on_cross_promo_decline_event;
	public static event Action<string>	on_cross_promo_clicked_event;
	public static event Action<bool>	on_cross_promo_is_available;
	public static event Action			on_new_cross_promo_is_available;
	#endregion
	#region Private Static Attributes
	
	#region Constants
	private const string		CLOUDFRONT_URL					= "https://crosspromo-s3.dalratec.com/";
	private const string		DIRECT_S3_URL					= "http://crosspromo-s3.dalratec.com.s3-website-us-east-1.amazonaws.com/";
	private const string		ALWAYS_SHOW						= "alwaysshow";
	private const string		VERSION_PATH_STRING				= "Version";
	private const string		JSON_S3_FILE_NAME				= "{0}{1}.json";
	
	private const string		PLATFORM_AMAZON					= "amazon";
	private const string		PLATFORM_GOOGLE					= "google";
	private const string		PLATFORM_IPAD					= "ipad";
	private const string		PLATFORM_IOS					= "ios";
	
	private const string		GENERAL_CATEGORY_NAME			= "general_properties";
	private const string		URL_CATEGORY_NAME				= "market_urls";
	private const string		PACKAGE_CATEGORY_NAME			= "package_names";
	
	private const string		MIDNIGHT_TIMER_NAME				= "CrossPromoMidnight";
	private const string		DOWNLOAD_SAVE_KEY				= "CrossPromo::LastDownload";
	private const string		CAMPAIGN_SAVE_KEY				= "CrossPromo::LastDownloadCampaign";
	private const string		INSTALLED_GAMES_KEY				= "InstalledGames";
	private const string		CAMPAIGN_KEY					= "Campaign";
	private const string		PLACEMENT_KEY					= "Placement";
	private const string		TOTAL_DISPLAYS_KEY				= "TotalDisplays";
	
	private const float			DOWNLOAD_TIMEOUT				= 20.0f;

	private const string		RUN_WATERFALL_COROUTINE				= "run_waterfall_coroutine";
	private const string		CHECK_AB_VARIABLE_STATUS_COROUTINE	= "check_ab_variable_status_coroutine";
	private const string		MIDNIGHT_CHECK_COROUTINE			= "midnight_check_coroutine";

	private const string		TOP_LEVEL_JSON_NODE_NAME			= "cross_promotion_campaign";
	private const string		JSON_SAVE_FILE_NAME					= "CrossPromoWaterfall.json";
	private const string		FILE_VERSIONS_TOP_LEVEL_NODE_NAME	= "file_versions";
	private const string		FILE_VERSIONS_FILE_NAME				= "FileVersions.json";

	private const string		JSON_FACING_NAME				= "user_facing_name";
	private const string		JSON_CAMPAIGN_REVISION			= "campaign_revision";
	private const string		JSON_MIN_LEVEL					= "minimum_level";
	private const string		JSON_DAILY_LIMIT				= "daily_impression_limit";
	private const string		JSON_SHOWN_COOLDOWN				= "recently_shown_cooldown_seconds";
	private const string		JSON_ADVANCE_CRITERIA			= "waterfall_advance_criteria";
	private const string		JSON_CRITERIA_VALUE				= "criteria_value";
	private const string		JSON_HAS_BEEN_SHOWN				= "has_been_shown_this_cycle";
	private const string		JSON_CYCLE_SESSIONS				= "sessions_this_cycle";
	private const string		JSON_DAILY_IMPRESSIONS			= "daily_impression_count";
	private const string		JSON_TOTAL_IMPRESSIONS			= "total_impressions_ever";
	private const string		JSON_CYCLE_IMPRESSIONS			= "impressions_this_cycle";
	private const string		JSON_LAST_DISPLAY				= "last_display_time";
	private const string		JSON_COOLDOWN_UNTIL				= "on_cooldown_until_time";
	#endregion
	
	#region Static Attributes
	private static readonly YieldInstruction			WAIT_FOR_END_OF_FRAME			= new WaitForEndOfFrame();
	/// <summary>
	/// Owner key under which every named coroutine here is started and stopped.
	/// </summary>
	private static object								s_coroutine_object				= new object();
	private static string								s_cross_promo_version_base_url	= string.Empty;
	private static string								s_campaign_base_url				= string.Empty;
	private static string								s_market_url					= string.Empty;
	private static string								s_game_token					= string.Empty;
	private static string								s_platform_name					= string.Empty;
	
	private static string								s_save_directory				= string.Empty;
	private static CampaignCriteria						s_current_campaign				= new CampaignCriteria();
	private static Dictionary<string, CampaignCriteria>	s_campaigns_from_file			= null;
	
	/// <summary>
	/// Campaign name -&gt; ("&lt;campaign&gt;_&lt;placement&gt;.png" -&gt; saved extension), filled
	/// from FileVersions.json.
	/// </summary>
	private static Dictionary<string, Dictionary<string, string>> s_campaign_to_file_info_mapping	= new Dictionary<string, Dictionary<string, string>>();
	
	private static int									s_current_progression_level		= 0;
	
	/// <summary>
	/// Set once the waterfall has restarted after an exhausted pass.
	/// </summary>
	private static bool									s_start_new_cycle				= false;
	private static bool									s_is_startup_complete			= false;
	private static bool									s_is_fetching_file_versions		= false;
	private static bool									s_is_running_waterfall			= false;
	
	private static string[]								s_placements_to_fill			= null;
	/// <summary>
	/// Names of running texture downloads, one per placement, matching their coroutine names.
	/// </summary>
	private static List<string>							s_active_coroutine_list			= new List<string>();
	#endregion
	#endregion
	#region Public Static Attributes
	public		static bool							IsCrossPromotionReady	{ get; private set; }
	public		static Dictionary<string, Texture>	DownloadedTextures		{ get; private set; }
	public		static string						DisplayName				{ get; private set; }
	public		static string						CampaignName			{ get; private set; }
	public		static string						PackageName				{ get; private set; }
	#endregion
	#region Static Constructor
	static CrossPromo()
	{
		DownloadedTextures = new Dictionary<string, Texture>();
	}
	#endregion
	#region Property Getters
	private static string CrossPromoSaveDirectory
	{
		get
		{
			if (true == string.IsNullOrEmpty(s_save_directory))
			{
				s_save_directory = Application.persistentDataPath;
				s_save_directory += "/CrossPromo";
			}

			return s_save_directory;
		}
	}

	private static string CrossPromoJsonSaveFile
	{
		get
		{
			return CrossPromoSaveDirectory + "/" + JSON_SAVE_FILE_NAME;
		}
	}
	#endregion
	#region Private Types
	/// <summary>
	/// Server criteria (level, limits, cooldown, advance rule) plus this player's counters. One
	/// instance per campaign is kept in the save file.
	/// </summary>
	private class CampaignCriteria
	{
		public		string		user_facing_name					= null;
		public		int			campaign_revision					= 0;
		public		int			minimum_level						= 0;
		public		int			daily_impression_limit				= 0;
		public		int			recently_shown_cooldown_seconds		= 0;

		public		string		waterfall_advance_criteria			= null;
		public		int			criteria_value						= 0;

		public		int			sessions_this_cycle					= 0;
		public		int			daily_impression_count				= 0;
		public		int			total_impressions_ever				= 0;
		public		int			impressions_this_cycle				= 0;
		/// <summary>
		/// Defaults to true so a new instance is never valid. Only parse_general_info or a restored
		/// save sets it false, which is why run_waterfall_coroutine gets past its early exit after
		/// clear_incomplete_campaign_setup.
		/// </summary>
		public		bool		has_been_shown_this_cycle			= true;

		public		DateTime	last_display_time					= new DateTime();
		public		DateTime	on_cooldown_until_time				= new DateTime();
	}
	#endregion
	#region Public Static Functions
	public static void	setup(params string[] placements_to_fill)
	{
		// Null or empty placements leave everything untouched: no disk read, no listeners, no
		// download.
		if (null == placements_to_fill)        { return; }
		if (0    == placements_to_fill.Length) { return; }
		
		s_placements_to_fill	= placements_to_fill;
		s_game_token			= AppIDs.CrossPromoAttributionToken;
		set_platform_name();
		// See if the user has a missing install
		did_install_last_cross_promo();

		// Try from disk, this is the only copy of the save we have if this setup happens offline and
		// will be overwritten by the newest copy if we are lucky enough to be online after we load the offline one
		read_waterfall_file_from_disk();

		// Wait for a successful AB variable check before we start making our own requests
		if (true == NetworkStateManager.isConnected)
		{
			CoroutineManager.Instance.start_coroutine(s_coroutine_object, CHECK_AB_VARIABLE_STATUS_COROUTINE, check_ab_variable_status_coroutine());
		}
		else
		{
			// The listener removes itself on the first connection, so the AB check starts only
			// once.
			NetworkStateManager.OnConnectedEvent += online_connection_status_listener;
		}
	}

	/// <summary>
	/// Stops any running waterfall and clears the candidate before looking again.
	/// IsCrossPromotionReady stays false until a new campaign is found.
	/// </summary>
	public static void	reset_campaign_waterfall()
	{
		CoroutineManager.Instance.stop_coroutine(s_coroutine_object, RUN_WATERFALL_COROUTINE);
		IsCrossPromotionReady = false;

		// Need to clear the currently in action positions to start at the beginning of the waterfall
		clear_incomplete_campaign_setup();
		// kicks off the start reading the fun bits
		// Always fetch a new file_versions.json since we don't know if the S3 files have updated or not
		fetch_file_versions_json();
	}

	private static void set_platform_name()
	{
		if (true == Platforms.IsAmazon)
		{
			s_platform_name = PLATFORM_AMAZON;
		}
		else
		{
			s_platform_name = PLATFORM_GOOGLE;
		}
	}

	/// <summary>
	/// Clears the cycle fields on every saved campaign, keeps daily and total counts, and writes
	/// the file.
	/// </summary>
	private static void clear_last_cycle()
	{
		if (null == s_campaigns_from_file)
		{
			return;
		}

		foreach (var campaign in s_campaigns_from_file)
		{
			var current_campaign = campaign.Value;
			if (null == current_campaign)
			{
				continue;
			}

			// Only these three need to change, the rest remain the same
			current_campaign.has_been_shown_this_cycle	= false;
            current_campaign.sessions_this_cycle = 0;
            current_campaign.impressions_this_cycle = 0;
		}

		serialize_output_file();
	}

	#region Session Support
	/// <summary>
	/// The flag is ignored; every pause counts a session and reruns the waterfall.
	/// </summary>
	private static void on_application_pause_listener(bool new_session_started)
	{
		begin_new_session();
	}

	private static void on_application_resume_listener(bool new_session_started)
	{
		did_install_last_cross_promo();
	}

	private static void on_application_quit_listener()
	{
		increase_current_campaign_session();
	}

	private static bool did_install_last_cross_promo()
	{
		//	The goal of this is to give Metrics the info that we started and installed a campaign within the same session,
		//		which of course implies that the user played a session that exercised the campaign
		
		// Has the user started down the path to install any campaigns?
		bool installed_last_campaign = false;
		// A missing or empty key means no pending click, so nothing is reported and nothing is
		// deleted.
		string application_id = PlayerPrefs.GetString(DOWNLOAD_SAVE_KEY, null);
		if (string.IsNullOrEmpty(application_id))
		{
			return false;
		}
		
		// Is the game player associated with the campaign installed on the device?
		installed_last_campaign = MarketUtilities.is_application_installed(application_id);
		if (true == installed_last_campaign)
		{		
		// If so, track it so we know the user has downloaded a campaign
			string campaign_name = PlayerPrefs.GetString(CAMPAIGN_SAVE_KEY, null);
			if (false == string.IsNullOrEmpty(campaign_name))
			{
				Dictionary<string, string> metric_info = new Dictionary<string, string>
				{
					{ CAMPAIGN_KEY, campaign_name },
				};
				Metrics.track_event(new MetricEventData("CrossPromoInstall", "Ads", "CrossPromo", metric_info));
			}
		}
		
		// Door is closed, clean it up
		PlayerPrefs.DeleteKey(DOWNLOAD_SAVE_KEY);
		// The pending key is dropped whether or not the game was found, so each click is checked
		// once. CAMPAIGN_SAVE_KEY stays until the next click overwrites it.
		PlayerPrefs.Save();
		
		return installed_last_campaign;
	}

	private static void begin_new_session()
	{
		increase_current_campaign_session();

		// Re-arms the one-time restart in run_waterfall_coroutine.
		s_start_new_cycle = false;
		reset_campaign_waterfall();
	}
	#endregion
	#region Campaign Session Info
	/// <summary>
	/// Counts one session against the shown campaign. Nothing happens unless IsCrossPromotionReady.
	/// </summary>
	private static void increase_current_campaign_session()
	{
		if (false == IsCrossPromotionReady)
		{
			return;
		}

        try
        {
            // We should only get to increase the session count if we show this promo to the player
            s_current_campaign.sessions_this_cycle = checked(s_current_campaign.sessions_this_cycle + 1);
        }
        catch (OverflowException)
        {
            // Too many sessions, better then wrapping around to a real small number
			s_current_campaign.sessions_this_cycle = Int32.MaxValue;
        }

		// Marking shown before saving lets add_campaign_to_output_file stamp the cooldown. The
		// reset then moves on to the next campaign.
		if (false == is_current_campaign_valid())
		{
			s_current_campaign.has_been_shown_this_cycle = true;
			add_campaign_to_output_file(s_current_campaign, CampaignName);
			reset_campaign_waterfall();
        }
        else
        {
            add_campaign_to_output_file(s_current_campaign, CampaignName);
        }
	}

    /// <summary>
    /// How many impressions of this campaign should be counted in the current cycle? 
    /// usually 1, but can be more in special circumstances (such as when we give a closeup-thumbnail combo)
    /// </summary>
    /// <param name="how_many_additional_impressions">How many additional impressions.</param>
	public static void	increase_campaign_impression_count(int how_many_additional_impressions = 1)
	{
		if (false == IsCrossPromotionReady)
		{
			return;
		}

        // We've had to show another impression so update the time
        s_current_campaign.last_display_time = NetworkTime.ProjectedDate;

        try
        {
            s_current_campaign.total_impressions_ever = checked(s_current_campaign.total_impressions_ever + how_many_additional_impressions);
        }
        catch (OverflowException)
        {
            // Too many impressions, better then wrapping around to a real small number
			s_current_campaign.total_impressions_ever = Int32.MaxValue;
        }

        try
        {
            s_current_campaign.daily_impression_count = checked(s_current_campaign.daily_impression_count + how_many_additional_impressions);
        }
        catch (OverflowException)
        {
            // Too many impressions, better then wrapping around to a real small number
			s_current_campaign.daily_impression_count = Int32.MaxValue;
        }

        try
        {
            s_current_campaign.impressions_this_cycle = checked(s_current_campaign.impressions_this_cycle + how_many_additional_impressions);
        }
        catch (OverflowException)
        {
            // Too many impressions, better then wrapping around to a real small number
			s_current_campaign.impressions_this_cycle = Int32.MaxValue;
        }

        // Test in case the waterfall wants to advance
		if (false == is_current_campaign_valid())
		{
			// Same order as in increase_current_campaign_session: mark shown, save with cooldown,
			// then restart the waterfall.
			s_current_campaign.has_been_shown_this_cycle = true;
			add_campaign_to_output_file(s_current_campaign, CampaignName);
			reset_campaign_waterfall();
        }
        else
        {
            add_campaign_to_output_file(s_current_campaign, CampaignName);
        }
	}

    public static void set_progression_level(int progress_indicator)
    {
        // Not the type of level we are looking for
        if (progress_indicator < 0)
            return;

        s_current_progression_level = progress_indicator;

        // waterfall is ready to go, let's try again with the new values
        if ((true == s_is_startup_complete)
        && (false == s_is_running_waterfall)
        && (false == IsCrossPromotionReady))
        {
            // Runs only when idle with no campaign ready, since a higher level may now meet
            // minimum_level. A ready campaign is left running.
            clear_last_cycle();
            reset_campaign_waterfall();
        }
    }
	#endregion
	public static void	decline()
	{
		// Tell the outside world we are going to be waiting for a while before another event is fired
		if (null != on_cross_promo_decline_event)
		{
			on_cross_promo_decline_event(CampaignName);
		}
	}

	public static void	redirect_to_target_url(string placement_name)
	{
		if (null != on_cross_promo_clicked_event)
		{
			on_cross_promo_clicked_event(CampaignName);
		}

		Dictionary<string, string> metric_info = new Dictionary<string, string>
		{
			{ CAMPAIGN_KEY,			CampaignName								},
			{ PLACEMENT_KEY,		placement_name								},
			{ TOTAL_DISPLAYS_KEY,	s_current_campaign.total_impressions_ever.ToString()	},
		};
		Metrics.track_event(new MetricEventData("Pressed", "Ads", "CrossPromo", metric_info));

		string FinalUrl = s_market_url;
		// Every {PLACEMENT_TYPE} token becomes the placement name, so one market URL serves every
		// placement.
		FinalUrl = FinalUrl.Replace("{PLACEMENT_TYPE}", placement_name);
		
		// Allow testing through package names
		if (ALWAYS_SHOW != PackageName)
		{
			// Track which campaign is actually getting installed so we can see if users are starting campaigns in the middle of gameplay,
			//	which kind of negates the purpose of cross promo a little bit if they aren't even exposed to the promo for a session.
			PlayerPrefs.SetString(DOWNLOAD_SAVE_KEY, PackageName);
			PlayerPrefs.SetString(CAMPAIGN_SAVE_KEY, CampaignName);
			PlayerPrefs.Save();
		}
		
		Application.OpenURL(FinalUrl);
	}

	private static void online_connection_status_listener(bool is_connected)
	{
		if (true == is_connected)
		{
			CoroutineManager.Instance.start_coroutine(s_coroutine_object, CHECK_AB_VARIABLE_STATUS_COROUTINE, check_ab_variable_status_coroutine());
			NetworkStateManager.OnConnectedEvent -= online_connection_status_listener;
		}
	}
	#region Actual Worker Functions
	#region Try to get the latest campaign files
	private static IEnumerator	check_ab_variable_status_coroutine()
	{
		if (   (null != ABVariables.CROSS_PROMO_CAMPAIGN_WATERFALL.Value)
		    && (0    != ABVariables.CROSS_PROMO_CAMPAIGN_WATERFALL.Value.Length)
			&& (false == string.IsNullOrEmpty(ABVariables.CROSS_PROMO_CAMPAIGN_WATERFALL.Value[0])) )
		{
			// Waits one frame at a time while the first entry still reads "uninitialized". The
			// blank check above has already run, so a blank list is rejected without waiting.
			while ("uninitialized" == ABVariables.CROSS_PROMO_CAMPAIGN_WATERFALL.Value[0])
			{
				yield return new WaitForEndOfFrame();
			}

			// Listen for time to shut the whole thing off when playing a game
			SessionManager.OnApplicationPauseEvent		+= on_application_pause_listener;
			SessionManager.OnApplicationQuitEvent		+= on_application_quit_listener;
			SessionManager.OnApplicationResumeEvent		+= on_application_resume_listener;

			// Setup the base directory for future downloads
			s_cross_promo_version_base_url = string.Format("{0}{1}{2}/",
			                                               UnityEngine.Debug.isDebugBuild ? DIRECT_S3_URL : CLOUDFRONT_URL,
			                                               VERSION_PATH_STRING,
			                                               ABVariables.CROSS_PROMO_VERSION.Value);
			s_is_startup_complete = true;
			fetch_file_versions_json();
		}
		else
		{
			track_error_metrics("CampaignWaterfallInvalidContents", "ABVariableBlank");
		}

		// We want to check as soon as we can to make the midnight queue reset won't have to send telemetry many days late
		CoroutineManager.Instance.start_coroutine(s_coroutine_object, MIDNIGHT_CHECK_COROUTINE, midnight_check_coroutine());
		yield break;
	}

	private static IEnumerator	midnight_check_coroutine()
	{
		// Wait for network time so we can make sure the stopwatch will work
		while (false == NetworkTime.IsLoginDateSet)
		{
			yield return new WaitForEndOfFrame();
		}

		// Setup a stopwatch so we can queue everything up for 12:00AM in this time zone
		DateTime		tomorrow_midnight	 = new DateTime(NetworkTime.ProjectedDate.Year, NetworkTime.ProjectedDate.Month, NetworkTime.ProjectedDate.Day);
		tomorrow_midnight = tomorrow_midnight.AddDays(1.0);
		TimeSpan		time_till_midnight	 = tomorrow_midnight - NetworkTime.ProjectedDate;

		CyleBex.TimerManager.add_stopwatch_timer(MIDNIGHT_TIMER_NAME, time_till_midnight);
		// This event fires for every timer, hence the name filter in midnight_waterfall_restart.
		// That method also unsubscribes before re-arming, so there is only ever one subscription.
		CyleBex.TimerStopwatch.on_timer_finished_event += midnight_waterfall_restart;
	}

	private static void	midnight_waterfall_restart(string timer_name)
	{
		if (MIDNIGHT_TIMER_NAME != timer_name)
		{
			return;
		}

		// We might have already fetched the updated info, in which case this just skips, but will be filled when the cycle ends
        if ((false == s_is_running_waterfall)
		&&  (false == IsCrossPromotionReady))
		{
		    clear_last_cycle();
		    reset_campaign_waterfall();
		}
		CyleBex.TimerStopwatch.on_timer_finished_event -= midnight_waterfall_restart;

		// Wait again to reach the next midnight, day after tomorrow
		CoroutineManager.Instance.start_coroutine(s_coroutine_object, MIDNIGHT_CHECK_COROUTINE, midnight_check_coroutine());
	}

	private static void	fetch_file_versions_json()
	{
		// Allows only one versions request at a time. Both callbacks clear the flag before doing
		// anything else.
		if (true == s_is_fetching_file_versions)
		{
			return;
		}

		// Once a versions file has been parsed the mapping is kept, so later resets go straight to
		// the waterfall without downloading it again.
		if (0 < s_campaign_to_file_info_mapping.Count)
		{
			CoroutineManager.Instance.start_coroutine(s_coroutine_object, RUN_WATERFALL_COROUTINE, run_waterfall_coroutine());
			return;
		}

		string		file_versions_url	= s_cross_promo_version_base_url + FILE_VERSIONS_FILE_NAME;
		HttpCallRequest file_versions_request = new HttpCallRequest(file_versions_url);
		file_versions_request.m_call_succeeded += (response) =>
		{
			s_is_fetching_file_versions = false;
			// An unparseable versions file ends here, and the waterfall is not started.
			if (false == parse_file_versions_json(response.DataStr))
			{
				return;
			}
			delete_invalid_files();
			CoroutineManager.Instance.start_coroutine(s_coroutine_object, RUN_WATERFALL_COROUTINE, run_waterfall_coroutine());
		};
		file_versions_request.m_call_failed += (response) =>
		{
			s_is_fetching_file_versions = false;
			track_error_metrics("S3DownloadContentError", FILE_VERSIONS_FILE_NAME);
			// On a failed request the waterfall still runs. With an empty mapping, images are
			// looked up under the .png fallback path.
			CoroutineManager.Instance.start_coroutine(s_coroutine_object, RUN_WATERFALL_COROUTINE, run_waterfall_coroutine());
		};

		s_is_fetching_file_versions = true;
		file_versions_request.Connect();
	}

	private static IEnumerator	run_waterfall_coroutine()
	{
		s_is_running_waterfall = true;

		// A valid waterfall array of games was not included in the A/B variable, we are done
		if (0 == ABVariables.CROSS_PROMO_CAMPAIGN_WATERFALL.Value.Length)
		{
			track_error_metrics("CampaignWaterfallEmpty");

			if (null != on_cross_promo_is_available)
			{
				on_cross_promo_is_available(false);
			}

			s_is_running_waterfall = false;

			yield break;
		}

		// If we are dealing with an existing campaign still awaiting completion, we don't need to redownload the campaign file, just the thumbnails
		if (true == is_current_campaign_valid())
		{
			s_is_running_waterfall = false;
			yield break;
		}

		// Try campaigns in the order defined by the waterfall
		int installed_games_counter = 0;
		string installed_games_string = string.Empty;
		prune_old_saved_campaigns();
		IsCrossPromotionReady	= false;
		for	(int waterfall_index = 0; waterfall_index < ABVariables.CROSS_PROMO_CAMPAIGN_WATERFALL.Value.Length; ++waterfall_index)
		{
			// We are going to set everything up for a new campaign, so we have to clear out all the container values before we start
			clear_incomplete_campaign_setup();

			// Variables we will use wil;l be accessible by anyone listening to the static properties
			CampaignName					= ABVariables.CROSS_PROMO_CAMPAIGN_WATERFALL.Value[waterfall_index];
			if (true == string.IsNullOrEmpty(CampaignName))
			{
				track_error_metrics("CampaignWaterfallInvalidContents", "CampaignNameBlank");
				continue;
			}
			// Example: base "<root>Version3/" and campaign "Foo" give "<root>Version3/Foo/" and
			// the JSON URL "<root>Version3/Foo/Foo.json".
			s_campaign_base_url				= string.Format("{0}{1}/", s_cross_promo_version_base_url, CampaignName);

			// Series of calls to gather the necessary things to display this image and driect the player to the right game
			string campaign_json_url		= string.Format(JSON_S3_FILE_NAME, s_campaign_base_url, CampaignName);
			string campaign_json_file		= string.Empty;
			bool is_fetching_campaign_json	= true;
			HttpCallRequest campaign_json_request = new HttpCallRequest(campaign_json_url);
			campaign_json_request.m_call_succeeded += (response) =>
			{
				campaign_json_file		= response.DataStr;
				is_fetching_campaign_json	= false;
			};
			campaign_json_request.m_call_failed += (response) =>
			{
				track_error_metrics("S3DownloadContentError", "CampaignJSON");
				is_fetching_campaign_json	= false;
			};
			campaign_json_request.Connect();
			while (true == is_fetching_campaign_json)
			{
				yield return new WaitForEndOfFrame();
			}
			// An empty body is treated like a failed request.
			if (true == string.IsNullOrEmpty(campaign_json_file))
			{
				// Unable to parse a file, so the rest of the chain is useless
				continue;
			}

			// Use data from the campaign json to determine validity of the campaign
			if (false == parse_campaign_info_json(campaign_json_file))
			{
				// Unable to parse a file, so the rest of the chain is useless
				continue;
			}

			// Check the cooldown to make sure we stay off the same campaign for X amount of time, and get our game names
			if (false == is_current_campaign_valid())
			{
				continue;
			}

			// Don't show campaigns for the games the player already has installed unless the package is set to always show mode
			if	(	(ALWAYS_SHOW != PackageName.ToLower())
				 && (true == MarketUtilities.is_application_installed(PackageName)) )
			{
				installed_games_string += PackageName + ", ";
				++installed_games_counter;
				continue;
			}

			// Ok, this campaign is actually the one we are going to show to the player, populate the thumbnails
			fetch_placement_images();
			// Each exit path of fetch_texture_coroutine removes its placement from this list. A
			// path that did not would keep this loop waiting forever.
			while (0 != s_active_coroutine_list.Count)
			{
				yield return new WaitForEndOfFrame();
			}

			// If we didn't download all the needed images, forget this campaign and try the next one
			if (DownloadedTextures.Count != s_placements_to_fill.Length)
			{
				continue;
			}

			// We found our campaign!
			IsCrossPromotionReady = true;
			if (null != on_cross_promo_is_available)
			{
				on_cross_promo_is_available(true);
			}
			if ((null != on_new_cross_promo_is_available) && (false == s_current_campaign.has_been_shown_this_cycle))
			{
				on_new_cross_promo_is_available();
			}

			// General telemetry so we know what campaign is running
			if (false == string.IsNullOrEmpty(installed_games_string))
			{
				// Registering the fact that this installed games check is only for telemetry purposes
				Dictionary<string, string> metric_info = new Dictionary<string, string>
				{
					{ INSTALLED_GAMES_KEY,	installed_games_string	},
				};
				Metrics.track_event(new MetricEventData("InstalledGamesList", "Ads", "CrossPromo", metric_info));
			}

			s_is_running_waterfall = false;
			yield break;
		}

		// End of the waterfall, so clear all the "has been shown" etc things so we can start back at the beginning
		clear_last_cycle();

		// Only one automatic retry per exhaustion. The first dry pass clears the cycle counters
		// and starts over, and no-fill is reported only if that pass also finds nothing.
		// begin_new_session re-arms the retry.
		if (false == s_start_new_cycle)
		{
			s_start_new_cycle = true;
			reset_campaign_waterfall();
			yield break;
		}

		// It's fine is the waterfall contains a game with a package name of "alwaysshow", just means it isn't
		//	going to show up in a useful spot in a logic chain
		
		//	A waterfall :
		//		1)	Has no entries						- is BAD
		//		2)	Has at least one viable candidate	- is NOT BAD
		//		3)	Has more than one candidate			- is NOT BAD
		//		4)	Has more than two candidates		- is REALLY NOT BAD, probably see No Viable Campaign soon though
		//
		//	So we want to tell data analyst that there might be something wrong if they are trying to run multi-campaigns, but don't want to waste the space in telemetry
		if (   (0 < ABVariables.CROSS_PROMO_CAMPAIGN_WATERFALL.Value.Length)
			&& (ABVariables.CROSS_PROMO_CAMPAIGN_WATERFALL.Value.Length == installed_games_counter) )
		{
			// Every entry was skipped because its game is installed. Example: three entries, all
			// installed, gives a counter of 3 and this event. Entries skipped for any other reason
			// lead to NoViableCampaign.
			track_error_metrics("AllCampaignsCompletedNoFill");
		}
		else
		{
			track_error_metrics("NoViableCampaign");
		}

		if (null != on_cross_promo_is_available)
		{
			on_cross_promo_is_available(false);
		}

		s_is_running_waterfall = false;
	}

	/// <summary>
	/// Checks run in order and the first failure wins. Side effect: a new day resets
	/// daily_impression_count in memory.
	/// </summary>
	private static bool is_current_campaign_valid()
	{
		// Advanced to the next one, this one is not to be seen for the rest of the cycle
		if (true == s_current_campaign.has_been_shown_this_cycle)
		{
			return false;
		}

		// We are not able to show this campaign until we have reached a certain level
		if (s_current_campaign.minimum_level > s_current_progression_level)
		{
			return false;
		}

		// This campaign should only show once a day
		if (0 != s_current_campaign.daily_impression_limit)
		{
			// A new day means a later year or a later day of the year than last_display_time.
			// Example: last shown on day 365 and now day 1 of the next year, so the year test
			// resets the count. A never-shown campaign keeps the default DateTime in year 1 and
			// always resets.
			if (   (NetworkTime.ProjectedDate.Year      > s_current_campaign.last_display_time.Year)
			    || (NetworkTime.ProjectedDate.DayOfYear > s_current_campaign.last_display_time.DayOfYear) )
			{
				// Reset only in memory; it is saved the next time add_campaign_to_output_file
				// runs.
				s_current_campaign.daily_impression_count = 0;
			}

			// Example: with a limit of 2, two impressions today make the campaign invalid until
			// the next day. A limit of 0 skips this block, so there is no daily cap.
			if (s_current_campaign.daily_impression_count >= s_current_campaign.daily_impression_limit)
			{
				return false;
			}
		}

		// Don't display this next game if the player just saw it
		if (   (0 < s_current_campaign.recently_shown_cooldown_seconds)
		    && (NetworkTime.ProjectedDate < s_current_campaign.on_cooldown_until_time))
		{
			// Blocks until on_cooldown_until_time, which add_campaign_to_output_file stamps when
			// the campaign is marked shown. A cooldown of 0 seconds never blocks.
			return false;
		}

		// Determines tuning of advancing from campaign to campaign in case the player can log in often but is waiting for the time criteria
		if ("impressions" == s_current_campaign.waterfall_advance_criteria)
		{
			if (s_current_campaign.impressions_this_cycle >= s_current_campaign.criteria_value)
			{
				return false;
			}
		}
		else if ("sessions" == s_current_campaign.waterfall_advance_criteria)
		{
			if (s_current_campaign.sessions_this_cycle >= s_current_campaign.criteria_value)
			{
				return false;
			}
		}

		return true;
	}
	#endregion
	#region Download Images
	private static void	clear_incomplete_campaign_setup()
	{
		for (int index = 0; index < s_active_coroutine_list.Count; ++index)
		{
			CoroutineManager.Instance.stop_coroutine(s_coroutine_object, s_active_coroutine_list[index]);
		}
		s_active_coroutine_list.Clear();
		DownloadedTextures.Clear();

		s_market_url		= string.Empty;
		CampaignName		= string.Empty;
		PackageName			= string.Empty;
		DisplayName			= string.Empty;
		s_current_campaign	= new CampaignCriteria();
	}

	private static void	fetch_placement_images()
	{
		if (   (true == string.IsNullOrEmpty(CampaignName))
		    || (true == string.IsNullOrEmpty(s_campaign_base_url)) )
		{
			return;
		}

		for (int index = 0; index < s_placements_to_fill.Length; ++index)
		{
			string placement		= s_placements_to_fill[index];
			string campaign_name	= CampaignName + "_" + placement;
			
			string saved_file_path	= campaign_name + ".png";
			Dictionary<string, string> file_info;
			if (true == s_campaign_to_file_info_mapping.TryGetValue(CampaignName, out file_info))
			{
				string corrected_file_extension;
				// A placement missing from its campaign's mapping is neither loaded nor fetched,
				// so that campaign fails the texture count check.
				if (true == file_info.TryGetValue(saved_file_path, out corrected_file_extension))
				{
					// The mapping key is "<campaign>_<placement>.png" and its value is the
					// extension the file is saved under. Example: "Foo_banner.png" -> "jpg" reads
					// "<save dir>/Foo/Foo_banner.jpg".
					string saved_file_name	= string.Format("{0}/{1}/{2}.{3}", CrossPromoSaveDirectory, CampaignName, campaign_name, corrected_file_extension);
					Texture saved_image		= load_image_from_disk(saved_file_name);
					if (null != saved_image)
					{
						DownloadedTextures.Add(placement, saved_image);
						continue;
					}

					add_coroutine_to_active_list(placement, fetch_texture_coroutine(placement, corrected_file_extension));
				}
			}
			else
			{
				// Should never hit this since we will remove any mismatched files, but just in case the file versions are missing this campaign
				string saved_file_name	= string.Format("{0}/{1}/{2}.png", CrossPromoSaveDirectory, CampaignName, campaign_name);
				Texture saved_image		= load_image_from_disk(saved_file_name);
				if (null != saved_image)
				{
					DownloadedTextures.Add(placement, saved_image);
					continue;
				}

				add_coroutine_to_active_list(placement, fetch_texture_coroutine(placement, "png"));
			}
		}
	}

	private static Texture	load_image_from_disk(string filepath)
	{
		if (true == File.Exists(filepath))
		{
			try
			{
				byte[] image_byte_array	= File.ReadAllBytes(filepath);
				// The 2x2 size is a placeholder that LoadImage replaces with the image's size. A
				// texture that fails to load is destroyed, and any exception returns null so the
				// caller falls back to downloading.
				Texture2D loaded_image	= new Texture2D(2, 2, TextureFormat.ARGB32, false);
				bool successful_load	= loaded_image.LoadImage(image_byte_array);
				if (true == successful_load)
				{
					return loaded_image;
				}
				UnityEngine.Object.Destroy(loaded_image);
			}
			catch (Exception)
			{}
		}

		return null;
	}

	private static IEnumerator	fetch_texture_coroutine(string placement, string save_file_extension)
	{
		// The server file always ends in .png; only the saved copy uses the mapped extension.
		string	texture_url				= string.Format("{0}{1}_{2}.png", s_campaign_base_url, CampaignName, placement);
		WWW		texture_request			= new WWW(texture_url);

		bool	did_timeout				= false;
		float	start_download_time		= Time.unscaledTime;
		while (false == texture_request.isDone)
		{
			// Uses unscaled time, so a zero time scale does not stall the 20 second limit.
			if (DOWNLOAD_TIMEOUT < (Time.unscaledTime - start_download_time))
			{
				did_timeout				= true;
				break;
			}

			yield return new WaitForEndOfFrame();
		}

		if (true == did_timeout)
		{
			texture_request.Dispose();
			track_error_metrics("S3DownloadTimeout", "Texture");
			s_active_coroutine_list.Remove(placement);
			yield break;
		}

		// Something went wrong with the download, mark the request as all done so the chain knows it is done
		if (false == string.IsNullOrEmpty(texture_request.error))
		{
			track_error_metrics("S3DownloadContentError", "TextureRequestError");
			s_active_coroutine_list.Remove(placement);
			yield break;
		}
		// The file was downloaded with no failure, but the contents are invalid
		if   (   (null == texture_request.bytes)
			  || (0    == texture_request.bytes.Length) )
		{
			track_error_metrics("S3DownloadContentError", "TextureNullOrEmptyBytes");
			s_active_coroutine_list.Remove(placement);
			yield break;
		}

		// Save the file to disk so it can be used quickly next time we start an app
		try
		{
			string output_folder	= CrossPromoSaveDirectory + "/" + CampaignName;
			if (false == Directory.Exists(output_folder))
			{
				Directory.CreateDirectory(output_folder);
			}

			string output_filepath	= string.Format("{0}/{1}_{2}.{3}", output_folder, CampaignName, placement, save_file_extension);
			File.WriteAllBytes(output_filepath, texture_request.bytes);
		}
		catch (Exception e)
		{}

		// A failed disk write is ignored, and the downloaded texture is still used this run.
		DownloadedTextures.Add(placement, texture_request.texture);
		s_active_coroutine_list.Remove(placement);
	}

	private static void track_error_metrics(string error, string details = "")
	{
		Dictionary<string, object> additional_info = new Dictionary<string, object>
		{
			{ "Error",				error		},
			{ CAMPAIGN_KEY,			CampaignName },
		};
		if (false == string.IsNullOrEmpty(details))
		{
			additional_info["Details"] = details;
		}
		// Details are added only when non-empty, and the event is sent at MetricsLevel.Debug.
		Metrics.track_event(new MetricEventData("Debug", "CyleBex", "CrossPromo", new Dictionary<string, string>{ {"AdditionalData", additional_info.to_json()} }), MetricsLevel.Debug);
	}

	private static void add_coroutine_to_active_list(string coroutine_name, IEnumerator coroutine_to_track)
	{
		// Tracked only if the start succeeded, so the waiting loop never waits on a coroutine that
		// never ran.
		if (true == CoroutineManager.Instance.start_coroutine(s_coroutine_object, coroutine_name, coroutine_to_track))
		{
			s_active_coroutine_list.Add(coroutine_name);
		}
	}
	#endregion
	#region JSON file parsing
	/// <summary>
	/// Each listed campaign's entry is replaced. The mapping is never cleared, so campaigns missing
	/// from a newer file keep their old entries.
	/// </summary>
	private static bool	parse_file_versions_json(string file_versions_text)
	{
		if (true == string.IsNullOrEmpty(file_versions_text))
		{
			return false;
		}

		Hashtable table = JSONUtility.decode_json(file_versions_text) as Hashtable;
		if (null == table)
		{
            return false;
        }

		Hashtable folder_table = table[FILE_VERSIONS_TOP_LEVEL_NODE_NAME] as Hashtable;
		if (null == folder_table)
		{
            return false;
		}

		foreach (DictionaryEntry folder_entry in folder_table)
		{
			string campaign_name = folder_entry.Key as string;
			if (true == string.IsNullOrEmpty(campaign_name))
			{
				continue;
			}

			Hashtable file_info_entries = folder_entry.Value as Hashtable;
			if (null == file_info_entries)
			{
				continue;
			}

			s_campaign_to_file_info_mapping[campaign_name] = parse_file_info_for_specific_campaign(file_info_entries);
		}

		return true;
	}

	private static Dictionary<string, string>	parse_file_info_for_specific_campaign(Hashtable table)
	{
		Dictionary<string, string> specific_campaign_mapping	= new Dictionary<string, string>();

		foreach (DictionaryEntry file_entry in table)
		{
			string user_facing_name = file_entry.Key as string;
			if (true == string.IsNullOrEmpty(user_facing_name))
			{
				continue;
			}

			string correct_file_name = file_entry.Value as string;
			if (true == string.IsNullOrEmpty(correct_file_name))
			{
				continue;
			}

			specific_campaign_mapping[user_facing_name] = correct_file_name;
		}

		return specific_campaign_mapping;
	}

	private static void	delete_invalid_files()
	{
		if (0 == s_campaign_to_file_info_mapping.Count)
		{
			return;
		}

		// Bail because we haven't downloaded anything yet
		if (false == Directory.Exists(CrossPromoSaveDirectory))
		{
			return;
		}

		try
		{
			DirectoryInfo current_folder	= new DirectoryInfo(CrossPromoSaveDirectory);
			DirectoryInfo[] found_folders	= current_folder.GetDirectories();	// There should never be any files that we don't understand in this folder
			foreach (var campaign_folder in found_folders)
			{
				Dictionary<string, string> campaign_to_file_map;
				if (false == s_campaign_to_file_info_mapping.TryGetValue(campaign_folder.Name, out campaign_to_file_map))
				{
					// A folder whose name is not a campaign in the mapping is removed together
					// with its contents.
					recursive_file_delete(campaign_folder.FullName, true);
					continue;
				}

				FileInfo[] found_files = campaign_folder.GetFiles();
				foreach (var current_file in found_files)
				{
					string filenameWitoutExt = Path.GetFileNameWithoutExtension(current_file.Name);
					// Database doesn't know about this file, just nuke immediately
					//	(enforces the requirement that the user has every expected image downloaded)
					string png = filenameWitoutExt + ".png";
					string correct_file_extension = null;
					if (false == campaign_to_file_map.TryGetValue(png, out correct_file_extension))
					{
						current_file.Delete();
						continue;
					}

					string current_file_extension = Path.GetExtension(current_file.Name);
					if (true == string.IsNullOrEmpty(current_file_extension))
					{
						continue;
					}
					int file_extension_index = current_file_extension.IndexOf(".");
					if (0 > file_extension_index)
					{
						continue;
					}

					// Path.GetExtension keeps the leading dot, so ".jpg" becomes "jpg" before
					// comparing.
					current_file_extension = current_file_extension.Substring(file_extension_index + 1);
					if (current_file_extension != correct_file_extension)
					{
						current_file.Delete();
						continue;
					}
				}
			}
		}
		catch (Exception)
		{
		}
	}

	private static bool	parse_campaign_info_json(string json_string)
	{
		Hashtable table = JSONUtility.decode_json(json_string) as Hashtable;
		if (null == table)
		{
            return false;
		}

		if (false == table.ContainsKey(TOP_LEVEL_JSON_NODE_NAME))
		{
            return false;
		}

		Hashtable main_section = table[TOP_LEVEL_JSON_NODE_NAME] as Hashtable;
		if (null == main_section)
		{
            return false;
		}

		foreach (DictionaryEntry item in main_section)
		{
			if (null == item.Value)
			{
				continue;
			}

			string section_name = item.Key as string;
			// Hashtable order is not fixed, so sections may be parsed in any order. A failing
			// general or package section rejects the campaign.
			if (section_name == GENERAL_CATEGORY_NAME)
			{
				if (false == parse_general_info(item.Value as Hashtable))
				{
					return false;
				}
			}
			else if (section_name == URL_CATEGORY_NAME)
			{
				// Its result is not checked. A blank URL leaves s_market_url empty and the
				// campaign still counts as parsed.
				parse_url_info(item.Value as Hashtable);
			}
			else if (section_name == PACKAGE_CATEGORY_NAME)
			{
				if (false == parse_package_info(item.Value as Hashtable))
				{
					return false;
				}
			}
		}

		return true;
	}

	private static bool	parse_general_info(Hashtable data)
	{
		if (null == data)
		{
            return false;
		}

		if (true == data.ContainsKey(JSON_FACING_NAME))
		{
			s_current_campaign.user_facing_name	= data[JSON_FACING_NAME] as string;
			DisplayName							= s_current_campaign.user_facing_name;
		}
		else
		{
			return false;
		}

		// Need to overwrite the basic settings when we reset to the previous values
		s_current_campaign.has_been_shown_this_cycle	= false;
		s_current_campaign.sessions_this_cycle			= 0;
		s_current_campaign.impressions_this_cycle		= 0;
		s_current_campaign.daily_impression_count		= 0;
		s_current_campaign.total_impressions_ever		= 0;

		// No scheduled display time yet
		s_current_campaign.last_display_time			= new DateTime();
		s_current_campaign.on_cooldown_until_time		= new DateTime();

		if (true == data.ContainsKey(JSON_CAMPAIGN_REVISION))
		{
			// We need to know revision before we try and recover the saved attributes off disk
			try
			{
				s_current_campaign.campaign_revision = System.Convert.ToInt32(data[JSON_CAMPAIGN_REVISION]);
			}
			catch (Exception)
			{
				return false;
			}

			// When the saved revision is equal or newer, the saved copy replaces every field,
			// including the criteria, and the server criteria below are not read.
			if (true == restore_saved_campaign(s_current_campaign, CampaignName))
			{
				return true;
			}
		}
		else
		{
			// We need revision to make all the other comparisons, so if we don't have it the data file is invalid
			return false;
		}

		foreach (DictionaryEntry item in data)
		{
			string data_key = item.Key as string;
			if (null == data_key)
			{
				continue;
			}

			if (data_key == JSON_FACING_NAME)	// already handled
			{
				continue;
			}
			if (data_key == JSON_CAMPAIGN_REVISION)	// Already handled above
			{
				continue;
			}

			if (false == parse_specific_criteria(s_current_campaign, data_key, item.Value))
			{
				return false;
			}
		}

		return true;
	}

	private static bool	parse_specific_criteria(CampaignCriteria current_working_campaign, string data_key, object data_value)
	{
		// Null values or keys fail. Keys that match no branch succeed and are ignored.
		if (   (null == data_value)
			|| (true == string.IsNullOrEmpty(data_key)) )
		{
			return false;
		}

		try
		{
            if (data_key == JSON_MIN_LEVEL)
            {
                current_working_campaign.minimum_level = System.Convert.ToInt32(data_value);
            }
            else if (data_key == JSON_DAILY_LIMIT)
            {
                current_working_campaign.daily_impression_limit = System.Convert.ToInt32(data_value);
            }
            else if (data_key == JSON_SHOWN_COOLDOWN)
            {
                current_working_campaign.recently_shown_cooldown_seconds = System.Convert.ToInt32(data_value);
            }
            else if (data_key == JSON_ADVANCE_CRITERIA)
            {
                // A non-string value throws here and is caught below, failing the parse.
                current_working_campaign.waterfall_advance_criteria = (string)data_value;
            }
            else if (data_key == JSON_CRITERIA_VALUE)
            {
                current_working_campaign.criteria_value = System.Convert.ToInt32(data_value);
            }
            else if (data_key == JSON_HAS_BEEN_SHOWN)
            {
                current_working_campaign.has_been_shown_this_cycle = System.Convert.ToBoolean(data_value);
            }
            else if (data_key == JSON_CYCLE_SESSIONS)
            {
                current_working_campaign.sessions_this_cycle = System.Convert.ToInt32(data_value);
            }
            else if (data_key == JSON_DAILY_IMPRESSIONS)
            {
                current_working_campaign.daily_impression_count = System.Convert.ToInt32(data_value);
            }
            else if (data_key == JSON_TOTAL_IMPRESSIONS)
            {
                current_working_campaign.total_impressions_ever = System.Convert.ToInt32(data_value);
            }
            else if (data_key == JSON_CYCLE_IMPRESSIONS)
            {
                current_working_campaign.impressions_this_cycle = System.Convert.ToInt32(data_value);
            }
            else if (data_key == JSON_LAST_DISPLAY)
            {
                // Parses the text serialize_output_file wrote with DateTime.ToString(); both sides
                // use the current culture.
                current_working_campaign.last_display_time = System.Convert.ToDateTime(data_value);
            }
            else if (data_key == JSON_COOLDOWN_UNTIL)
            {
                current_working_campaign.on_cooldown_until_time = System.Convert.ToDateTime(data_value);
            }
		}
		catch (Exception)
		{
			return false;
		}

		return true;
	}

	private static void	parse_url_info(Hashtable data)
	{
		if (null == data)
		{
			return;
		}

		// Keyed by s_platform_name, which is "amazon" or "google" as set in set_platform_name.
		string url_string = data[s_platform_name] as string;
		if (true == string.IsNullOrEmpty(url_string))
		{
            track_error_metrics("S3DownloadContentError", "MarketUrlBlank");
            return;
		}

		url_string = url_string.Replace("{GAME_TOKEN}", s_game_token);

		// When the ID is unknown, only the exact "&advertising_id={ADVERTISER_ID}" segment is
		// removed; the token in any other form is left in place.
		if (true == url_string.Contains("{ADVERTISER_ID}"))
		{
			if (true == string.IsNullOrEmpty(DeviceUtilities.AdvertiserID))
			{
				// If we don't know the advertiser ID yet, remove it
				url_string = url_string.Replace("&advertising_id={ADVERTISER_ID}", null);
			}
			else
			{
				url_string = url_string.Replace("{ADVERTISER_ID}", WWW.EscapeURL(DeviceUtilities.AdvertiserID));
			}
		}
		
		s_market_url = url_string;
	}

	private static bool	parse_package_info(Hashtable data)
	{
		if (null == data)
		{
            return false;
		}

		PackageName = data[s_platform_name] as string;
		if (true == string.IsNullOrEmpty(PackageName))
		{
            track_error_metrics("S3DownloadContentError", "PackageNameBlank");
            return false;
		}

		return true;
	}
	#endregion
	#region Save File Handling
	private static bool	read_waterfall_file_from_disk()
	{
		// Someone else has already started filling the dictionary, don't continue or else stuff will get messed up
		if (null == s_campaigns_from_file)
		{
			s_campaigns_from_file = new Dictionary<string, CampaignCriteria>();
		}
		else
		{
			return false;
		}

		string file_contents = null;
		try
		{
			if (true == File.Exists(CrossPromoJsonSaveFile))
			{
				file_contents = File.ReadAllText(CrossPromoJsonSaveFile);
			}
			else
			{
				return false;
			}
		}
		catch (Exception)
		{
			return false;
		}

		if (true == string.IsNullOrEmpty(file_contents))
		{
			return false;
		}

		Hashtable table = JSONUtility.decode_json(file_contents) as Hashtable;
		if (null == table)
		{
			return false;
		}

		if (false == table.ContainsKey(TOP_LEVEL_JSON_NODE_NAME))
		{
			return false;
		}

		Hashtable main_section = table[TOP_LEVEL_JSON_NODE_NAME] as Hashtable;
		if (null == main_section)
		{
			return false;
		}
		
		foreach (DictionaryEntry item in main_section)
		{
			Hashtable child_section = item.Value as Hashtable;
			if (null == child_section)
			{
				continue;
			}

			CampaignCriteria current_campaign = new CampaignCriteria();
			foreach (DictionaryEntry child_item in child_section)
			{
				string data_key = child_item.Key as string;
				if (data_key == JSON_FACING_NAME)
				{
 					current_campaign.user_facing_name = child_item.Value as string;
				}
				else if (data_key == JSON_CAMPAIGN_REVISION)
				{
					try
					{
						current_campaign.campaign_revision = System.Convert.ToInt32(child_item.Value);
					}
					catch (Exception)
					{
						return false;
					}
				}

				// Facing name and revision also pass through here; they match no branch and return
				// true. Any value that fails to convert aborts the whole load.
				if ((null != child_item.Value) && (false == parse_specific_criteria(current_campaign, data_key, child_item.Value)))
				{
					return false;
				}
			}

			s_campaigns_from_file.Add(item.Key as string, current_campaign);
		}

		return true;
	}

	private static void	prune_old_saved_campaigns()
	{
		// No saved campaign file, no reason to try
		if   (   (null == s_campaigns_from_file)
			  || (0    == s_campaigns_from_file.Count) )
		{
			return;
		}

		// Remove anything in the file that we aren't going to try and display
		List<string> keys_to_remove = new List<string>();
		// Every saved name starts as a removal candidate, and names in the current waterfall are
		// then taken off. Example: saved A, B, C with waterfall B, D removes A and C. Only the
		// in-memory copy changes; the file follows at the next save.
		foreach (var saved_campaign in s_campaigns_from_file)
		{
			string saved_campaign_name = saved_campaign.Key;
			if (null != saved_campaign_name)
			{
				keys_to_remove.Add(saved_campaign_name);
			}
		}

		// Keep the campaigns that are part of the current waterfall by taking them off the removal list
		for (int index = 0; index < ABVariables.CROSS_PROMO_CAMPAIGN_WATERFALL.Value.Length; ++index)
		{
			string current_campaign_name = ABVariables.CROSS_PROMO_CAMPAIGN_WATERFALL.Value[index];
			if (true == string.IsNullOrEmpty(current_campaign_name))
			{
				continue;
			}
			keys_to_remove.Remove(current_campaign_name);
		}

		// Only toss out the previously saved campaigns that aren't applicable at the moment
		if (0 == keys_to_remove.Count)
		{
			return;
		}

		for (int index = 0; index < keys_to_remove.Count; ++index)
		{
			s_campaigns_from_file.Remove(keys_to_remove[index]);
		}
	}

	private static bool	restore_saved_campaign(CampaignCriteria check_against_this_campaign, string campaign_name)
	{
		if (null == s_campaigns_from_file)
		{
			return false;
		}
		if (0 == s_campaigns_from_file.Count)
		{
			return false;
		}

		CampaignCriteria previous_campaign = new CampaignCriteria();
		if (true == s_campaigns_from_file.TryGetValue(campaign_name, out previous_campaign))
		{
			// A newer revision on the server side replaces what was saved
			if (check_against_this_campaign.campaign_revision > previous_campaign.campaign_revision)
			{
				return false;
			}

			// Campaign hasn't changed on the server side, so we need to recover the correct current values
			overwrite_campaign(s_current_campaign, previous_campaign);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Copies every field. A field added to CampaignCriteria must also go here, in
	/// serialize_output_file and in parse_specific_criteria, or it is lost on save and restore.
	/// </summary>
	private static void	overwrite_campaign(CampaignCriteria overwrite_this, CampaignCriteria with_this_one)
	{
		overwrite_this.user_facing_name						= with_this_one.user_facing_name;
		overwrite_this.campaign_revision					= with_this_one.campaign_revision;
		overwrite_this.minimum_level						= with_this_one.minimum_level;
		overwrite_this.daily_impression_limit				= with_this_one.daily_impression_limit;
		overwrite_this.recently_shown_cooldown_seconds		= with_this_one.recently_shown_cooldown_seconds;
		overwrite_this.waterfall_advance_criteria			= with_this_one.waterfall_advance_criteria;
		overwrite_this.criteria_value						= with_this_one.criteria_value;
		overwrite_this.has_been_shown_this_cycle			= with_this_one.has_been_shown_this_cycle;
		overwrite_this.sessions_this_cycle					= with_this_one.sessions_this_cycle;
		overwrite_this.daily_impression_count				= with_this_one.daily_impression_count;
		overwrite_this.total_impressions_ever				= with_this_one.total_impressions_ever;
		overwrite_this.impressions_this_cycle				= with_this_one.impressions_this_cycle;
		overwrite_this.last_display_time					= with_this_one.last_display_time;
		overwrite_this.on_cooldown_until_time				= with_this_one.on_cooldown_until_time;
	}

	private static void	add_campaign_to_output_file(CampaignCriteria add_this_campaign, string campaign_name)
	{
		if (null == s_campaigns_from_file)
		{
			return;
		}

		if (true == string.IsNullOrEmpty(campaign_name))
		{
			return;
		}

		// Set the values that only matter when making changes
		if (true == s_current_campaign.has_been_shown_this_cycle)
		{
			// Stamped only when the campaign is marked shown. Example: a 3600 second cooldown
			// marked at 10:00 blocks the campaign until 11:00.
			s_current_campaign.on_cooldown_until_time = NetworkTime.ProjectedDate.AddSeconds(s_current_campaign.recently_shown_cooldown_seconds);
		}

		if (true == s_campaigns_from_file.ContainsKey(campaign_name))
		{
			// So that the actual object in the dictionary gets modified
			overwrite_campaign(s_campaigns_from_file[campaign_name], add_this_campaign);
		}
		else
		{
			// New entries get their own copy, so replacing s_current_campaign later does not alter
			// the saved one.
			CampaignCriteria new_campaign = new CampaignCriteria();
			overwrite_campaign(new_campaign, add_this_campaign);
			s_campaigns_from_file.Add(campaign_name, new_campaign);
		}

		serialize_output_file();
	}

	/// <summary>
	/// Writes the whole dictionary every time. Callers check s_campaigns_from_file for null first.
	/// </summary>
	private static void	serialize_output_file()
	{
		Dictionary<string, object> campaign_node = new Dictionary<string, object>();
		foreach (var saved_campaign in s_campaigns_from_file)
		{
			Dictionary<string, object> individual_campaign_node = new Dictionary<string, object>();
			individual_campaign_node[JSON_FACING_NAME]						= saved_campaign.Value.user_facing_name;
			individual_campaign_node[JSON_CAMPAIGN_REVISION]				= saved_campaign.Value.campaign_revision;
			individual_campaign_node[JSON_MIN_LEVEL]						= saved_campaign.Value.minimum_level;
			individual_campaign_node[JSON_DAILY_LIMIT]						= saved_campaign.Value.daily_impression_limit;
			individual_campaign_node[JSON_SHOWN_COOLDOWN]					= saved_campaign.Value.recently_shown_cooldown_seconds;
			individual_campaign_node[JSON_ADVANCE_CRITERIA]					= saved_campaign.Value.waterfall_advance_criteria;
			individual_campaign_node[JSON_CRITERIA_VALUE]					= saved_campaign.Value.criteria_value;
			individual_campaign_node[JSON_HAS_BEEN_SHOWN]					= saved_campaign.Value.has_been_shown_this_cycle;
			individual_campaign_node[JSON_CYCLE_SESSIONS]					= saved_campaign.Value.sessions_this_cycle;
			individual_campaign_node[JSON_DAILY_IMPRESSIONS]				= saved_campaign.Value.daily_impression_count;
			individual_campaign_node[JSON_TOTAL_IMPRESSIONS]				= saved_campaign.Value.total_impressions_ever;
			individual_campaign_node[JSON_CYCLE_IMPRESSIONS]				= saved_campaign.Value.impressions_this_cycle;
			// DateTime is really hard to work with (who decided it was best not to support subclassing for such a basic entry?)
			individual_campaign_node[JSON_LAST_DISPLAY]						= saved_campaign.Value.last_display_time.ToString();
			individual_campaign_node[JSON_COOLDOWN_UNTIL]					= saved_campaign.Value.on_cooldown_until_time.ToString();

			campaign_node[saved_campaign.Key]								= individual_campaign_node;
		}

		Dictionary<string, object> final_json = new Dictionary<string, object>();
		final_json[TOP_LEVEL_JSON_NODE_NAME]		= campaign_node;

		string final_json_string				= final_json.to_json();
		try
		{
			if (false == Directory.Exists(CrossPromoSaveDirectory))
			{
				Directory.CreateDirectory(CrossPromoSaveDirectory);
			}

			File.WriteAllText(CrossPromoJsonSaveFile, final_json_string);
		}
		catch (Exception)
		{}
	}

	/// <summary>
	/// Calls to this method are compiled out unless UNITY_EDITOR or DEBUG is defined.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR"), System.Diagnostics.Conditional("DEBUG")]
	public static void	delete_all_cross_promo_files(bool delete_base_directory = false)
	{
		recursive_file_delete(CrossPromoSaveDirectory, delete_base_directory);
	}

	private static void	recursive_file_delete(string file_path, bool delete_base_directory = false)
	{
		try
		{
			DirectoryInfo parent_directory = new DirectoryInfo(file_path);
			if (true == delete_base_directory)
			{
				// True removes the folder itself; false empties it and keeps it.
				parent_directory.Delete(true);
				return;
			}

			FileInfo[] child_files = parent_directory.GetFiles();
			foreach (var child_file in child_files)
			{
				child_file.Delete();
			}

			DirectoryInfo[] child_directories = parent_directory.GetDirectories();
			foreach (var child_directory in child_directories)
			{
				child_directory.Delete(true);
			}
		}
		catch (Exception e)
		{}
	}
	#endregion
	#endregion
	#endregion
}
