// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms) and Google Play
// Games (GooglePlayGames). Not Google Play: a signed-out player until Authenticate; reports are kept
// and logged, and the two screens log that they open.
using System;
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        private static ISocialPlatform _active = new GooglePlayGames.PlayGamesPlatform();
        public static ISocialPlatform Active { get { return _active; } set { _active = value; } }
        public static ILocalUser localUser { get { return _active.localUser; } }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { _active.ReportProgress(achievementID, progress, callback); }
        public static void ReportScore(long score, string board, Action<bool> callback) { _active.ReportScore(score, board, callback); }
        public static void ShowAchievementsUI() { _active.ShowAchievementsUI(); }
        public static void ShowLeaderboardUI() { _active.ShowLeaderboardUI(); }
    }
}

namespace GooglePlayGames
{
    using UnityEngine;
    using UnityEngine.SocialPlatforms;

    public sealed class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        /// <summary>Whether a sign-in succeeds; a test may refuse it.</summary>
        public static bool SignInSucceeds = true;
        /// <summary>Every report the game made: an achievement id with its progress, or a board with its score.</summary>
        public static readonly List<string> Reports = new List<string>();
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        private bool _authenticated;

        static PlayGamesPlatform() { Engine.ResetHooks += () => { Instance._authenticated = false; Reports.Clear(); SignInSucceeds = true; }; }

        public static PlayGamesPlatform Activate() { Social.Active = Instance; return Instance; }
        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get { return _authenticated; } }
        public void Authenticate(Action<bool> callback)
        {
            bool ok = SignInSucceeds;
            Deferred.Call(() => { _authenticated = ok; Debug.Log("Play Games sign-in: " + (ok ? "signed in" : "failed")); callback?.Invoke(ok); });
        }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            // The report is kept even when signed out, and the callback runs at once with the
            // sign-in state rather than after a call to the service.
            Reports.Add(achievementID + " " + progress);
            Debug.Log("Play Games achievement " + achievementID + " " + progress);
            callback?.Invoke(_authenticated);
        }
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Reports.Add(board + " " + score);
            Debug.Log("Play Games score " + score + " to " + board);
            callback?.Invoke(_authenticated);
        }
        public void ShowAchievementsUI() { Reports.Add("achievements screen"); Debug.Log("Play Games achievements screen opens"); }
        public void ShowLeaderboardUI() { Reports.Add("leaderboard screen"); Debug.Log("Play Games leaderboard screen opens"); }
    }
}

// Social_CS names these namespaces in its usings and nothing from them.
namespace GooglePlayGames.BasicApi { internal class Namespace { } }
namespace GooglePlayGames.BasicApi.SavedGame { internal class Namespace { } }
