// Stand-in for UnityEngine.SocialPlatforms.IScore: one player's kept leaderboard score and its rank among the board's scores.
namespace UnityEngine.SocialPlatforms
{
    public interface IScore
    {
        string userID { get; }
        long value { get; }
        int rank { get; }
    }

    internal class Score : IScore
    {
        public string userID { get; private set; }
        public long value { get; private set; }
        public int rank { get; private set; }

        internal Score(string userID, long value, int rank)
        {
            this.userID = userID;
            this.value = value;
            this.rank = rank;
        }
    }
}
