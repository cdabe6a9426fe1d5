using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// How much a metric event matters.
/// </summary>
public enum MetricsLevel
{
	Debug,
	Low,
	Normal,
	High,
	Vital
}

/// <summary>
/// One analytics event: its name, two subtypes, additional data and a value.
/// </summary>
public class MetricEventData
{
	public string EventName { get; private set; }
	public string Subtype1 { get; private set; }
	public string Subtype2 { get; private set; }
	public Dictionary<string, string> AdditionalData { get; private set; }
	public int Value { get; private set; }

	public MetricEventData(string event_name, string subtype_1, string subtype_2, Dictionary<string, string> additional_data = null, int value = 0)
	{
		EventName = event_name;
		Subtype1 = subtype_1;
		Subtype2 = subtype_2;
		// A null dictionary becomes an empty one, so track_event can serialize AdditionalData
		// without a null check.
		AdditionalData = additional_data ?? new Dictionary<string, string>();
		Value = value;
	}
}

/// <summary>
/// Tracks analytics events. The analytics service is not part of the game: each event is written as one log line.
/// </summary>
public static class Metrics
{
	public static void track_event(MetricEventData data, MetricsLevel level = MetricsLevel.Normal)
	{
		// The level only appears in the text; every level is logged the same way, Debug included.
		Debug.Log(string.Format("Metric [{0}] {1}/{2}/{3} value={4} {5}", level, data.EventName, data.Subtype1, data.Subtype2, data.Value, data.AdditionalData.to_json()));
	}
}
