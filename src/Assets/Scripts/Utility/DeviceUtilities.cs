using System;
using System.IO;
using UnityEngine;

/// <summary>
/// What the game asks of the device it runs on.
/// </summary>
public static class DeviceUtilities
{
	/// <summary>
	/// How the device reaches the internet: NonMobile is Wi-Fi or cable.
	/// </summary>
	public enum NetworkType {
		NotConnected,
		Mobile,
		NonMobile
	}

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
	/// The id the device gives this app's vendor.
	/// </summary>
	public static string get_vendor_id()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}

	/// <summary>
	/// Stops the game on a failed assertion: logs the message and throws.
	/// </summary>
	public static void fatal_assert(string message)
	{
		Debug.LogError("Fatal assertion: " + message);
		throw new InvalidOperationException(message);
	}

	public static NetworkType get_current_network_type()
	{
		switch (Application.internetReachability) {
			case NetworkReachability.ReachableViaLocalAreaNetwork:
				return NetworkType.NonMobile;
			case NetworkReachability.ReachableViaCarrierDataNetwork:
				return NetworkType.Mobile;
			default:
				return NetworkType.NotConnected;
		}
	}

	/// <summary>
	/// Whether the drive that holds the path has room for the given number of bytes.
	/// </summary>
	public static bool is_enough_space_available(string path, long size_in_bytes)
	{
		return new DriveInfo(Path.GetFullPath(path)).AvailableFreeSpace >= size_in_bytes;
	}
}
