namespace GooglePlayGames.BasicApi
{
    /// <summary>Indicates the time span of a leaderboard listing.</summary>
    public enum LeaderboardTimeSpan
    {
        /// <summary>Scores of the current day.</summary>
        Daily = 1,

        /// <summary>Scores of the current week.</summary>
        Weekly = 2,

        /// <summary>Scores of all time.</summary>
        AllTime = 3
    }
}
