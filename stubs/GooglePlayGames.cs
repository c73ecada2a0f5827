// Stand-in for Google Play Games (a sign-in service, not rebuilt; not Google's code): nobody is signed in,
// so every callback gets false.
using System;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public static PlayGamesPlatform Activate() => Instance;

        public void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);
        public void ShowLeaderboardUI(string leaderboardId) => Debug.Log("[Play Games] leaderboard " + leaderboardId);
        public void UnlockAchievement(string achievementId, Action<bool> callback) => callback?.Invoke(false);
        public void RevealAchievement(string achievementId, Action<bool> callback) => callback?.Invoke(false);
    }
}
