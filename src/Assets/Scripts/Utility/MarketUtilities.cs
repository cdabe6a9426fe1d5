using UnityEngine;

/// <summary>
/// What the game asks of the device's app market.
/// </summary>
public static class MarketUtilities
{
	/// <summary>
	/// Whether an app with the package name is installed: the device's package manager can launch it.
	/// </summary>
	public static bool is_application_installed(string package_name)
	{
		// Each Java object is disposed by its using block, which releases its JNI reference. This
		// path needs the Android player.
		using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (var activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
		using (var package_manager = activity.Call<AndroidJavaObject>("getPackageManager"))
		using (var intent = package_manager.Call<AndroidJavaObject>("getLaunchIntentForPackage", package_name))
		{
			// getLaunchIntentForPackage returns null when the package has no launchable activity.
			// An app installed without a launcher entry therefore reports false.
			return intent != null;
		}
	}
}
