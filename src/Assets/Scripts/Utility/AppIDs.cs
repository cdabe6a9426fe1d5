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
