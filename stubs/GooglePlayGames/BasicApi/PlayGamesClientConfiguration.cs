// Stand-in for GooglePlayGames.BasicApi.PlayGamesClientConfiguration and its Builder: the client settings handed to PlayGamesPlatform; none are needed here.
namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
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
