// Stand-in for the Google Play Games plug-in and Unity's Social API: a local player whose
// Authenticate signs in and answers true; scores and achievement progress are kept in
// Social.ReportedScores / Social.ReportedAchievements (nothing is sent). Each call prints one
// "[play-games]" line.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(System.Action<bool> callback);
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    // Only here because the scripts name this namespace in a using line; Game Center is iOS-only.
    public static class GameCenterPlatform
    {
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private class LocalPlayer : ILocalUser
        {
            public bool authenticated { get; set; }

            public void Authenticate(System.Action<bool> callback)
            {
                authenticated = true;
                System.Console.WriteLine("[play-games] Authenticate -> signed in");
                if (callback != null)
                {
                    callback(true);
                }
            }
        }

        private static readonly LocalPlayer _localPlayer = new LocalPlayer();

        // What was reported while signed in, in order; kept for the tests to read.
        public static readonly List<(string leaderboardId, long score)> ReportedScores = new List<(string, long)>();
        public static readonly List<(string achievementId, double progress)> ReportedAchievements = new List<(string, double)>();

        public static ILocalUser localUser
        {
            get { return _localPlayer; }
        }

        public static void ReportScore(long score, string board, System.Action<bool> callback)
        {
            bool success = _localPlayer.authenticated;
            if (success)
            {
                ReportedScores.Add((board, score));
            }
            System.Console.WriteLine("[play-games] ReportScore " + score + " to " + board + " -> " + (success ? "kept" : "failed (not signed in)"));
            if (callback != null)
            {
                callback(success);
            }
        }

        public static void ReportProgress(string achievementId, double progress, System.Action<bool> callback)
        {
            bool success = _localPlayer.authenticated;
            if (success)
            {
                ReportedAchievements.Add((achievementId, progress));
            }
            System.Console.WriteLine("[play-games] ReportProgress " + achievementId + " " + progress.ToString(System.Globalization.CultureInfo.InvariantCulture) + " -> " + (success ? "kept" : "failed (not signed in)"));
            if (callback != null)
            {
                callback(success);
            }
        }

        internal static void SignOut()
        {
            _localPlayer.authenticated = false;
        }

        // A new start of the program: signed out, nothing reported yet.
        internal static void Reset()
        {
            SignOut();
            ReportedScores.Clear();
            ReportedAchievements.Clear();
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;
    using UnityEngine;

    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform _instance;

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PlayGamesPlatform();
                }
                return _instance;
            }
        }

        /// <summary>
        /// The configuration is not used here; the plug-in sets up its client from it.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            _instance = new PlayGamesPlatform();
            System.Console.WriteLine("[play-games] InitializeInstance");
        }

        /// <summary>
        /// Only returns the instance; the plug-in's Activate also makes Play Games the platform
        /// behind Social.
        /// </summary>
        public static PlayGamesPlatform Activate()
        {
            System.Console.WriteLine("[play-games] Activate");
            return Instance;
        }

        /// <summary>
        /// Opens no leaderboard screen, unlike the plug-in: it prints the scores kept for that
        /// board, highest first, whether or not the player is signed in.
        /// </summary>
        public void ShowLeaderboardUI(string leaderboardId)
        {
            IEnumerable<long> scores = Social.ReportedScores
                .Where(s => s.leaderboardId == leaderboardId)
                .Select(s => s.score)
                .OrderByDescending(s => s);
            string list = string.Join(", ", scores);
            System.Console.WriteLine("[play-games] leaderboard " + leaderboardId + ": " + (list.Length > 0 ? list : "(no scores)"));
        }

        public void SignOut()
        {
            Social.SignOut();
            System.Console.WriteLine("[play-games] SignOut");
        }
    }
}
