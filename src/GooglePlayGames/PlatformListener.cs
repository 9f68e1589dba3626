/*
 * Declares a callback type that takes an id, a double progress value and a callback receiving a
 * bool.
 */
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.OurUtils;
using C = GooglePlayGames.OurUtils.Logger;

namespace GooglePlayGames
{
    internal delegate void ReportProgress(string id, double progress,
        System.Action<bool> callback);
}
