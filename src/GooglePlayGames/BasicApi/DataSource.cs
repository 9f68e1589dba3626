namespace GooglePlayGames.BasicApi
{
    /// <summary> Defines where the Achievement data will be loaded from. </summary>
    public enum DataSource
    {
        /// <summary> Uses the cache, but go to network if can't find in cache. </summary>
        ReadCacheOrNetwork = 0,

        /// <summary> Ignore the cache, always fetch from network. </summary>
        ReadNetworkOnly = 1,
    }
}
