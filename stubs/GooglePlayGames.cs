// Stand-in for the Google Play Games plug-in (a sign-in and achievements service), not the
// plug-in: sign-in succeeds as a local player once activated; while signed in, what is reported is
// kept here (id, value) and answered true.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public bool requireGooglePlus;

        public class Builder
        {
            readonly PlayGamesClientConfiguration m_config = new PlayGamesClientConfiguration();

            public Builder RequireGooglePlus()
            {
                m_config.requireGooglePlus = true;
                return this;
            }

            public PlayGamesClientConfiguration Build() { return m_config; }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static bool DebugLogEnabled;
        public static PlayGamesPlatform Instance { get; private set; }

        public PlayGamesClientConfiguration configuration;
        public readonly List<KeyValuePair<string, double>> progress = new List<KeyValuePair<string, double>>();
        public readonly List<KeyValuePair<string, long>> scores = new List<KeyValuePair<string, long>>();
        public readonly List<KeyValuePair<string, int>> increments = new List<KeyValuePair<string, int>>();
        public readonly List<string> screensShown = new List<string>();

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Instance = new PlayGamesPlatform { configuration = configuration };
        }

        /// <summary>Makes Play Games the Social platform.</summary>
        public static PlayGamesPlatform Activate()
        {
            if (Instance == null) InitializeInstance(new PlayGamesClientConfiguration());
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            // Sign-in here succeeds at once and always reports true, with no account or network.
            // The real plug-in can fail or be cancelled.
            authenticated = true;
            callback(true);
        }

        bool Keep<T>(List<KeyValuePair<string, T>> list, string id, T value)
        {
            if (authenticated) list.Add(new KeyValuePair<string, T>(id, value));
            return authenticated;
        }

        /// <summary>
        /// Reports are only appended to these lists, and only while signed in, then answered with
        /// the sign-in state. Nothing reaches the Play Games service.
        /// </summary>
        public void ReportProgress(string achievementID, double value, Action<bool> callback) { callback(Keep(progress, achievementID, value)); }
        public void ReportScore(long score, string board, Action<bool> callback) { callback(Keep(scores, board, score)); }
        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback) { callback(Keep(increments, achievementID, steps)); }
        public void ShowAchievementsUI() { screensShown.Add("achievements"); }
        public void ShowLeaderboardUI() { screensShown.Add("leaderboard"); }
    }
}
