// Stand-in for UnityEngine.Social: the platform's local user and leaderboards; scores reported are kept for the run (best per player and board) and loadable with their rank.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private static readonly LocalUser _localUser = new LocalUser();

        // Board id -> user id -> best score.
        private static readonly Dictionary<string, Dictionary<string, long>> _boards = new Dictionary<string, Dictionary<string, long>>();

        public static ILocalUser localUser
        {
            get { return _localUser; }
        }

        /// <summary>
        /// Fails when not signed in or without a board id. A board keeps each player's best score,
        /// so a lower report succeeds but changes nothing.
        /// </summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            bool success = _localUser.authenticated && !string.IsNullOrEmpty(board);
            if (success)
            {
                Dictionary<string, long> scores;
                if (!_boards.TryGetValue(board, out scores))
                {
                    scores = new Dictionary<string, long>();
                    _boards[board] = scores;
                }

                long best;
                if (!scores.TryGetValue(_localUser.id, out best) || score > best)
                {
                    scores[_localUser.id] = score;
                }
            }

            Debug.Log("Social: score " + score + " to '" + board + "' " + (success ? "reported" : "refused"));
            if (callback != null)
            {
                callback(success);
            }
        }

        internal static IEnumerable<string> boardIds
        {
            get { return _boards.Keys; }
        }

        /// <summary>The board's scores, best first; rank 1 is the best, equal scores share a rank.</summary>
        internal static List<IScore> LoadBoard(string board)
        {
            List<IScore> result = new List<IScore>();
            Dictionary<string, long> scores;
            if (board == null || !_boards.TryGetValue(board, out scores))
            {
                return result;
            }

            foreach (KeyValuePair<string, long> entry in scores.OrderByDescending(e => e.Value))
            {
                int rank = 1 + scores.Values.Count(v => v > entry.Value);
                result.Add(new Score(entry.Key, entry.Value, rank));
            }
            return result;
        }
    }
}
