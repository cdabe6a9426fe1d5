using UnityEngine;
using System;

/// <summary>
/// This class is a static utility for saving & loading DateTime objects from disk.
/// Right now, it only saves to PlayerPrefs, but future versions of this could store date time
/// objects elsewhere & the API would still function exactly the same.
/// 
/// To save a date: TimeSaver.save_date(key, date);
/// To get a date:  DateTime date = TimeSaver.load_date(key, date_fail);
/// </summary>
public static class TimeSaver {
	
	/// <summary>
	/// Load a date time from the disk.
	/// </summary>
	/// <param name="key">The unique save key for this DateTime.</param>
	/// <param name="default_date">The DateTime to be returned if no date was saved to disk.</param>
	public static DateTime load_date(string key, DateTime default_date) {
		// The default is encoded as a string, so a missing key parses back to default_date.
		// ToBinary keeps the DateTimeKind.
		long temp = default_date.ToBinary();
		string str = PlayerPrefs.GetString(key, temp.ToString());
		if (Int64.TryParse(str, out temp)) {
			try {
				// FromBinary throws on out-of-range values; those are treated like missing data.
				return DateTime.FromBinary(temp);
			} catch (Exception) {}
		}
		return default_date;
	}
	
	
	/// <summary>
	/// Saves a date time to disk, with the given unique save key. This save will overwrite
	/// any previous DateTime associated with that key.
	/// </summary>
	/// <param name="key">The unique save key for this DateTime.</param>
	/// <param name="date">The date to save to disk.</param>
	public static void save_date(string key, DateTime date) {
		PlayerPrefs.SetString(key, date.ToBinary().ToString());
	}
	
	
	/// <summary>
	/// Load a time span from disk.
	/// </summary>
	/// <param name="key">The unique save key for this TimeSpan.</param>
	/// <param name="default_time">The default_time to be returned if no TimeSpan was saved to disk.</param>
	public static TimeSpan load_time_span(string key, TimeSpan default_time){
		// TimeSpan.ToString output is accepted by TryParse, so saved spans round-trip. Unparsable
		// text returns default_time.
		string str = PlayerPrefs.GetString(key, default_time.ToString());
		TimeSpan temp;
		if (TimeSpan.TryParse(str, out temp)) {
			try {
				return temp;
			} catch (Exception) {}
		}
		return default_time;
	}
	
	
	/// <summary>
	/// Saves a time_span to disk, with the given unique save key. This save will overwrite
	/// any previous TimeSpan associated with that key.
	/// </summary>
	/// <param name="key">The unique save key for this TimeSpan.</param>
	/// <param name="time">The time_span to save to disk.</param>
	public static void save_time_span(string key, TimeSpan time){
		PlayerPrefs.SetString(key, time.ToString());
	}
	
	
	/// <summary>
	/// Use this method as a way to  determine whether the given key is already associated with
	/// a date time.
	/// </summary>
	/// <param name="key">The unique save key to examine.</param>
	public static bool has_data(string key) {
		// True for a value of any type stored under the key, not only dates.
		return PlayerPrefs.HasKey(key);
	}
	
	
	/// <summary>
	/// Delete the data associated with the given save key.
	/// </summary>
	/// <param name="key">The unique save key of the object to delete, if it exists.</param>
	public static void delete_data(string key) {
		PlayerPrefs.DeleteKey(key);
	}
}
