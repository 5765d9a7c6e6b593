// Stand-in for GooglePlayGames.BasicApi.LeaderboardScoreData: a leaderboard answer with its status and the signed-in player's score.
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class LeaderboardScoreData
    {
        public ResponseStatus Status { get; private set; }

        /// <summary>The player's score and rank; null when the player has none on the board.</summary>
        public IScore PlayerScore { get; private set; }

        public bool Valid
        {
            get { return Status == ResponseStatus.Success || Status == ResponseStatus.SuccessWithStale; }
        }

        internal LeaderboardScoreData(ResponseStatus status, IScore playerScore)
        {
            Status = status;
            PlayerScore = playerScore;
        }
    }
}
