using System;
using UnityEngine;

/// <summary>
/// What the game asks of the device it runs on.
/// </summary>
public static class DeviceUtilities
{
	private static string s_advertiser_id = null;

	/// <summary>
	/// The device's advertising identifier, as the platform reports it.
	/// </summary>
	public static string AdvertiserID {
		get {
			if (s_advertiser_id == null) {
				Application.RequestAdvertisingIdentifierAsync((advertising_id, tracking_enabled, error) => {
					s_advertiser_id = advertising_id;
				});
			}
			return s_advertiser_id ?? string.Empty;
		}
	}

	/// <summary>
	/// Stops the game on a failed assertion: logs the message and throws.
	/// </summary>
	public static void fatal_assert(string message)
	{
		Debug.LogError("Fatal assertion: " + message);
		throw new InvalidOperationException(message);
	}
}
