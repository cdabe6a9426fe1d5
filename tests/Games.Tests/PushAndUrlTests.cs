/*
 * Checks that the push reward text comes from the GC_PUSH_REWARD_INFORMATION environment variable
 * and can be cleared, and that URLData answers for the default platform, an explicit one and
 * unknown inputs.
 */
using System;
using Xunit;

public class PushAndUrlTests : GameTest
{
    [Fact]
    public void push_reward_is_read_then_cleared()
    {
        Environment.SetEnvironmentVariable("GC_PUSH_REWARD_INFORMATION", "{\"coins\":50}");
        try
        {
            // The variable is set before the restart, so the game state built by the restart can
            // see it.
            restart();
            start_game();
            Assert.Equal("{\"coins\":50}", GCPushNotifications.get_push_notification_reward_information());
            GCPushNotifications.clear_reward_information();
            // After clearing, the reward reads back as an empty string, not null.
            Assert.Equal(string.Empty, GCPushNotifications.get_push_notification_reward_information());
        }
        finally
        {
            // Removed so that no later test starts with a reward.
            Environment.SetEnvironmentVariable("GC_PUSH_REWARD_INFORMATION", null);
        }
    }

    [Fact]
    public void url_data_answers_per_platform_and_app_type()
    {
        Assert.Equal("Android", URLData.Instance.PlatformName);
        Assert.Equal("https://play.google.com/store/apps/details?id=com.example.coindozer", URLData.CoinDozerMarketplaceURL);
        Assert.Equal("https://www.example.com/privacypolicy", URLData.PrivacyPolicyURL);
        Assert.Equal("com.example.prizeclaw", URLData.Instance.get_package_by_app_type(AppType.PrizeClaw));
        Assert.Equal("com.example.slotz", URLData.Instance.get_package_by_app_type(AppType.Slotz, "ios"));
        // An unknown platform name gives null, while an unknown app type on the default platform
        // gives an empty string.
        Assert.Null(URLData.Instance.get_package_by_app_type(AppType.Slotz, "Windows"));
        Assert.Equal(string.Empty, URLData.Instance.get_package_by_app_type((AppType)99));
    }
}
