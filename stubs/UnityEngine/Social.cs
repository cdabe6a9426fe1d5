// Stand-in for Unity's Social API on Game Center (a sign-in service): authentication succeeds unless the setting
// UNITY_GAME_CENTER_AUTH is 0; reported progress and scores are kept in GameCenterStandIn so they can be read back.
// Answers come on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// ReportProgress and ReportScore record only while the local user is authenticated and pass
    /// that state to their callback on the next frame. The Show methods only log, unlike Unity,
    /// which shows the platform's UI. The user and achievement interfaces carry fewer members than
    /// Unity's.
    /// </summary>
    public enum TimeScope { Today, Week, AllTime }

    public interface IUserProfile
    {
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; }
        double percentCompleted { get; }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public static class GameCenterPlatform
    {
        public static void ShowDefaultAchievementCompletionBanner(bool value) { GameCenterStandIn.log("completion banner " + (value ? "on" : "off")); }

        public static void ResetAllAchievements(Action<bool> callback)
        {
            GameCenterStandIn.Progress.Clear();
            GameCenterStandIn.log("achievements reset");
            EngineHost.later(() => callback(true));
        }

        public static void ShowLeaderboardUI(string leaderboardID, TimeScope timeScope) { GameCenterStandIn.log("leaderboard UI " + leaderboardID + " " + timeScope); }
    }
}

namespace UnityEngine
{
    /// <summary>The Game Center stand-in's state: what was reported, by Game Center id.</summary>
    public static class GameCenterStandIn
    {
        public static readonly Dictionary<string, double> Progress = new Dictionary<string, double>();
        public static readonly Dictionary<string, long> Scores = new Dictionary<string, long>();

        internal static void log(string message) { Debug.Log("Game Center: " + message); }

        internal static void reset()
        {
            Progress.Clear();
            Scores.Clear();
            Social.s_local_user = new LocalUser();
        }

        internal sealed class LocalUser : ILocalUser
        {
            public string id { get; private set; }
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                bool accepted = Environment.GetEnvironmentVariable("UNITY_GAME_CENTER_AUTH") != "0";
                log(accepted ? "player signed in" : "sign-in refused");
                EngineHost.later(() =>
                {
                    authenticated = accepted;
                    id = accepted ? "G:" + SystemInfo.device_guid("gamecenter").Substring(0, 8) : null;
                    callback(accepted);
                });
            }
        }

        internal sealed class Achievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
        }
    }

    public static class Social
    {
        internal static ILocalUser s_local_user = new GameCenterStandIn.LocalUser();

        public static ILocalUser localUser { get { return s_local_user; } }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            var achievements = new List<IAchievement>();
            foreach (var progress in GameCenterStandIn.Progress) achievements.Add(new GameCenterStandIn.Achievement { id = progress.Key, percentCompleted = progress.Value });
            EngineHost.later(() => callback(achievements.ToArray()));
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool signed_in = s_local_user.authenticated;
            if (signed_in) GameCenterStandIn.Progress[achievementID] = progress;
            GameCenterStandIn.log("progress " + achievementID + " " + progress + "%");
            EngineHost.later(() => callback(signed_in));
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            bool signed_in = s_local_user.authenticated;
            if (signed_in) GameCenterStandIn.Scores[board] = score;
            GameCenterStandIn.log("score " + score + " on " + board);
            EngineHost.later(() => callback(signed_in));
        }

        public static void ShowAchievementsUI() { GameCenterStandIn.log("achievements UI"); }

        public static void ShowLeaderboardUI() { GameCenterStandIn.log("leaderboard UI"); }
    }
}
