/*
 * Reaches a Java plugin through Unity's Android bridge; both public methods route static Java
 * calls through one cached plugin object.
 */
using UnityEngine;

public class GCPushNotificationsAndroid {

	private static AndroidJavaObject s_plugin_class = null;

	private static AndroidJavaObject plugin_instance() {
		// The lookup runs only on first use, and later calls reuse the cached object.
		if (s_plugin_class == null) {
			using(var plugin_class = new AndroidJavaClass("com.dalratec.GCPushNotifications")) {
				s_plugin_class = plugin_class.CallStatic<AndroidJavaObject>("instance");
			}
		}
		return s_plugin_class;
	}

	public static string get_push_notification_reward_information() {
		return plugin_instance().CallStatic<string>("get_push_notification_reward_information");
	}

	public static void clear_reward_information() {
		plugin_instance().CallStatic("clear_reward_information");
	}

}
