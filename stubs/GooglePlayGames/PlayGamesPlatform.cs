// Stand-in for GooglePlayGames.PlayGamesPlatform: leaderboards over UnityEngine.Social's stand-in; sign-in succeeds, reported scores are kept and LoadScores returns them with the player's rank.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform _instance;
        private static bool _activated;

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

        private PlayGamesPlatform()
        {
        }

        /// <summary>Starts a fresh client; no setting of the configuration matters here.</summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            _instance = new PlayGamesPlatform();
        }

        /// <summary>Makes this platform the one behind Social.</summary>
        public static PlayGamesPlatform Activate()
        {
            _activated = true;
            Log("activated");
            return Instance;
        }

        /// <summary>Signed in through Social while this platform is the active one.</summary>
        public bool IsAuthenticated()
        {
            return _activated && Social.localUser.authenticated;
        }

        /// <summary>
        /// Answers at once. Not signed in: NotAuthorized. Unknown board id: InternalError.
        /// Otherwise Success, with the player's kept score and rank (null if none was reported).
        /// </summary>
        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection,
            LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            LeaderboardScoreData data;
            if (!IsAuthenticated())
            {
                data = new LeaderboardScoreData(ResponseStatus.NotAuthorized, null);
            }
            else if (string.IsNullOrEmpty(leaderboardId))
            {
                data = new LeaderboardScoreData(ResponseStatus.InternalError, null);
            }
            else
            {
                IScore playerScore = Social.LoadBoard(leaderboardId).Find(s => s.userID == Social.localUser.id);
                data = new LeaderboardScoreData(ResponseStatus.Success, playerScore);
            }

            Log("LoadScores '" + leaderboardId + "': " + data.Status);
            callback(data);
        }

        /// <summary>Prints every board that holds scores.</summary>
        public void ShowLeaderboardUI()
        {
            List<string> boards = new List<string>(Social.boardIds);
            Debug.Log("Leaderboards: " + boards.Count + " boards");
            foreach (string board in boards)
            {
                ShowLeaderboardUI(board);
            }
        }

        /// <summary>Prints the board's scores, best first.</summary>
        public void ShowLeaderboardUI(string leaderboardId)
        {
            List<IScore> scores = Social.LoadBoard(leaderboardId);
            Debug.Log("Leaderboard '" + leaderboardId + "': " + scores.Count + " scores");
            foreach (IScore score in scores)
            {
                Debug.Log("  #" + score.rank + " " + score.userID + " " + score.value);
            }
        }

        private static void Log(string message)
        {
            if (DebugLogEnabled)
            {
                Debug.Log("PlayGames: " + message);
            }
        }
    }
}
