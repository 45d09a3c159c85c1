// Stand-in for the sign-in and leaderboard service's platform (GooglePlayGames): a plain stand-in
// that logs that the board was asked for. No sign-in happens.
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public void ShowLeaderboardUI(string leaderboardId) => Engine.Write("[leaderboard] show " + leaderboardId);
    }
}
