// Stand-in for the Android push notification plugin (Java class com.dalratec.GCPushNotifications): holds the
// reward information the app was opened with, given by the setting GC_PUSH_REWARD_INFORMATION, until cleared.
using System;

namespace com.dalratec
{
    public class GCPushNotifications
    {
        private static GCPushNotifications s_instance;
        private static string s_reward_information;

        public static GCPushNotifications instance()
        {
            if (s_instance == null)
            {
                s_instance = new GCPushNotifications();
                s_reward_information = Environment.GetEnvironmentVariable("GC_PUSH_REWARD_INFORMATION") ?? string.Empty;
            }
            return s_instance;
        }

        public static string get_push_notification_reward_information()
        {
            return s_reward_information;
        }

        public static void clear_reward_information()
        {
            s_reward_information = string.Empty;
        }
    }
}
