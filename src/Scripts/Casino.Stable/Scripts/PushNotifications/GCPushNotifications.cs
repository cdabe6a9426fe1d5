/// <summary>
/// Passes reward-information reads and clears straight to the Android wrapper, adding no logic of
/// its own.
/// </summary>
public class GCPushNotifications {
	
	public static string get_push_notification_reward_information() {
		return GCPushNotificationsAndroid.get_push_notification_reward_information();
	}
	
	public static void clear_reward_information() {
		GCPushNotificationsAndroid.clear_reward_information();
	}
}
