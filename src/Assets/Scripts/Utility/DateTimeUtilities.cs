using System;

public class DateTimeUtilities
{
	/// <summary>
	/// Kind is Utc, so subtracting it from UtcNow gives true elapsed time.
	/// </summary>
	public static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static TimeSpan get_timespan_since_epoch()
	{
		var utc_now = DateTime.UtcNow;
		return utc_now - UNIX_EPOCH;
	}
	
	public static long get_milliseconds_since_epoch()
	{
		var time_since_epoch = get_timespan_since_epoch();
		// The cast drops the fractional millisecond rather than rounding.
		return (long)time_since_epoch.TotalMilliseconds;
	}
	
	public static string get_epoch_utc_timestamp()
	{
		// The cast truncates, e.g. 1700000000.9 seconds becomes "1700000000".
		var total_utc_seconds = (long)get_epoch_utc_timestamp_double();
		return Convert.ToString(total_utc_seconds);
	}
	
	public static double get_epoch_utc_timestamp_double()
	{
		var time_since_epoch = get_timespan_since_epoch();
		return time_since_epoch.TotalSeconds;
	}

	/// <summary>
	/// Gets a UNIX timestamp, from the number of seconds the event happened in UTC since 1/1/1970
	/// (taking into account leap years), for the given DateTime object.
	/// NOTE This method disregards SpecifyKind, which means we always assume the time you give
	/// us is UTC+0. https://msdn.microsoft.com/en-us/library/h4tf8ab5(v=vs.110).aspx
	///
	/// Method was inspired by: http://stackoverflow.com/a/25307005
	/// </summary>
	/// <returns>Timestamp, <see cref="double"/>, as seconds.
	/// Why not seconds double? Because DateTime always has loss of precision somewhere in the expansion of it, so you will need to epsilon mr :-D
	/// https://msdn.microsoft.com/en-us/library/8eyb2ct1(v=vs.110).aspx
	/// </returns>
	public static double get_timestamp_from_epoch_double( DateTime date )
	{
		// ToUniversalTime converts Local and Unspecified values as local time; only Utc values
		// pass through unchanged. Dates before 1970 give negative seconds.
		return ( date.ToUniversalTime() - UNIX_EPOCH ).TotalSeconds;
	}
}
