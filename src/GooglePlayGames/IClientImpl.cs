using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames
{
    /// <summary>
    /// IntPtr parameters carry native client handles.
    /// </summary>
    internal interface IClientImpl
    {
        // Create a TokenClient.
        TokenClient CreateTokenClient(bool reset);

        // Create a Platform configuration.
        PlatformConfiguration CreatePlatformConfiguration(PlayGamesClientConfiguration clientConfig);

        /// <summary>
        /// Stats come back through the callback with a status code.
        /// </summary>
        void GetPlayerStats(
            IntPtr apiClientPtr,
            Action<CommonStatusCodes, PlayerStats> callback);

        // Set the location for the gravity of popups.
        void SetGravityForPopups(IntPtr apiClient, Gravity gravity);
    }
}
