namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Video capture mode.
    /// </summary>
    public enum VideoCaptureMode
    {
        /// <summary>
        /// Unknown uses -1, outside the range of the real modes.
        /// </summary>
        Unknown = -1,
        File = 0,
        Stream = 1
    }
}
