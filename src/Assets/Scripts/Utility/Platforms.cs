using UnityEngine;

/// <summary>
/// Which platform and store the app runs on.
/// </summary>
public static class Platforms
{
	public static bool IsiOS {
		get { return Application.platform == RuntimePlatform.IPhonePlayer; }
	}

	/// <summary>
	/// An Android build for the Amazon store, as the settings' AppStore says.
	/// </summary>
	public static bool IsAmazon {
		get { return Application.platform == RuntimePlatform.Android && AppIDs.get_string_id("AppStore") == "Amazon"; }
	}
}
