/// <summary>
/// The ids the player is known by.
/// </summary>
public static class UserIDs
{
	/// <summary>
	/// The id the player is known by on the game server: the device's vendor id.
	/// </summary>
	public static string get_user_id()
	{
		return DeviceUtilities.get_vendor_id();
	}
}
