using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The app's ids, read from the settings resource AppIDs (Name=Value lines).
/// </summary>
public static class AppIDs
{
	private const string SETTINGS_RESOURCE_NAME = "AppIDs";
	private static Dictionary<string, string> s_ids = null;

	private static Dictionary<string, string> Ids {
		get {
			if (s_ids == null) {
				s_ids = new Dictionary<string, string>();
				TextAsset settings = Resources.Load(SETTINGS_RESOURCE_NAME) as TextAsset;
				if (settings != null) {
					foreach (string line in settings.text.Split('\n')) {
						string trimmed = line.Trim();
						int separator = trimmed.IndexOf('=');
						if (trimmed.StartsWith("#") || separator <= 0) {
							continue;
						}
						s_ids[trimmed.Substring(0, separator).Trim()] = trimmed.Substring(separator + 1).Trim();
					}
				}
			}
			return s_ids;
		}
	}

	public static string InternalGameID { get { return get_string_id("InternalGameID"); } }

	public static string CrossPromoAttributionToken { get { return get_string_id("CrossPromoAttributionToken"); } }

	public static string FacebookID { get { return get_string_id("FacebookID"); } }

	public static string ChartboostID { get { return get_string_id("ChartboostID"); } }

	public static string ChartboostSignature { get { return get_string_id("ChartboostSignature"); } }

	public static string InMobiAccountID { get { return get_string_id("InMobiAccountID"); } }

	public static string InMobiBannerID { get { return get_string_id("InMobiBannerID"); } }

	public static string InMobiInterstitialID { get { return get_string_id("InMobiInterstitialID"); } }

	public static string InMobiIncentivizedID { get { return get_string_id("InMobiIncentivizedID"); } }

	/// <summary>
	/// The game's achievement keys with their Game Center ids, as key:gamecenter_id pairs.
	/// </summary>
	public static string[] GameCenterAchievements { get { return get_string_list("GameCenterAchievements"); } }

	/// <summary>
	/// The game's level keys with their Game Center leaderboard ids, as key:gamecenter_id pairs.
	/// </summary>
	public static string[] GameCenterLeaderboards { get { return get_string_list("GameCenterLeaderboards"); } }

	private static string[] get_string_list(string id_name)
	{
		return get_string_id(id_name).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
	}

	/// <summary>
	/// The settings' name of the id; a placement's own id is named "&lt;name&gt;_&lt;placement&gt;".
	/// </summary>
	public static string get_app_id_name_by_enum(ValidAppIDs id)
	{
		return id.ToString();
	}

	public static bool has_string_id(ValidAppIDs id)
	{
		return has_string_id(get_app_id_name_by_enum(id));
	}

	/// <summary>
	/// Whether the settings hold a value for the id.
	/// </summary>
	public static bool has_string_id(string id_name)
	{
		return !string.IsNullOrEmpty(get_string_id(id_name));
	}

	/// <summary>
	/// The id's value from the settings; an empty string when it has none.
	/// </summary>
	public static string get_string_id(string id_name)
	{
		string value;
		return id_name != null && Ids.TryGetValue(id_name, out value) ? value : string.Empty;
	}
}
