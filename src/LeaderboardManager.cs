/*
 * Static holder of string constants, one leaderboard per game level. Each constant's name carries
 * a level number and a place label, and its value carries the same level number. Callers reference
 * these names instead of raw strings.
 */
using UnityEngine;

public static class LeaderboardManager
{
    public const string leaderboard_level_9_backstage = "LEADERBOARD_ID_LEVEL_9";
    public const string leaderboard_level_4_mine = "LEADERBOARD_ID_LEVEL_4";
    public const string leaderboard_level_6_karibik = "LEADERBOARD_ID_LEVEL_6";
    public const string leaderboard_level_10_feuershow = "LEADERBOARD_ID_LEVEL_10";
    public const string leaderboard_level_5_dixiland = "LEADERBOARD_ID_LEVEL_5";
    public const string leaderboard_level_8_wald = "LEADERBOARD_ID_LEVEL_8";
    public const string leaderboard_level_2_highlands = "LEADERBOARD_ID_LEVEL_2";
    public const string leaderboard_level_1_markt = "LEADERBOARD_ID_LEVEL_1";
}
