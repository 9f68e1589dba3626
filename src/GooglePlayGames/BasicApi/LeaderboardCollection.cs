namespace GooglePlayGames.BasicApi
{
    /// <summary>Indicates which leaderboard collection is being shown, be it the public,
    /// global collection or the leaderboard collection for your friends.</summary>
    public enum LeaderboardCollection
    {
        /// <summary>Indicates the public, global leaderboard collection.</summary>
        Public = 1,

        /// <summary>Indicates the social (friends) leaderboard collection.</summary>
        Social = 2
    }
}
