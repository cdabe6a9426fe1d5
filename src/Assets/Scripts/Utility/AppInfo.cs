using System.Globalization;

/// <summary>
/// Information about the running app.
/// </summary>
public class AppInfo
{
	private static AppInfo s_instance = null;

	public static AppInfo Instance {
		get {
			if (s_instance == null) {
				s_instance = new AppInfo();
			}
			return s_instance;
		}
	}

	/// <summary>
	/// The app's version, from the settings.
	/// </summary>
	public float Version { get; private set; }

	private AppInfo()
	{
		float version;
		Version = float.TryParse(AppIDs.get_string_id("AppVersion"), NumberStyles.Float, CultureInfo.InvariantCulture, out version) ? version : 0.0f;
	}
}
