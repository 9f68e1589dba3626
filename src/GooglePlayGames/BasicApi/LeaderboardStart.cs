namespace GooglePlayGames.BasicApi
{
    /// <summary>Indicates where a leaderboard listing starts.</summary>
    public enum LeaderboardStart
    {
        /// <summary>Starts with the top scores.</summary>
        TopScores = 1,

        /// <summary>Starts around the current player's score.</summary>
        PlayerCentered = 2
    }
}
