// Stand-in for GooglePlayGames.BasicApi enums (LeaderboardStart, LeaderboardCollection, LeaderboardTimeSpan, ResponseStatus): the leaderboard query options and answer statuses.
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart
    {
        TopScores,
        PlayerCentered
    }

    public enum LeaderboardCollection
    {
        Public,
        Social
    }

    public enum LeaderboardTimeSpan
    {
        Daily,
        Weekly,
        AllTime
    }

    public enum ResponseStatus
    {
        Success = 1,
        SuccessWithStale = 2,
        InternalError = -2,
        NotAuthorized = -3
    }
}
