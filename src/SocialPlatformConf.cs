/*
 * Per-platform social settings asset listing, for each of the game's leaderboard ids, the id used
 * by the platform. SocialController searches this list by appId.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "social_conf", menuName = "Kayak/Social/New SocialPlatformConf")]
public class SocialPlatformConf : ScriptableObject
{
    public List<LeaderboardConf> leaderboards;
}

[System.Serializable]
public class LeaderboardConf
{
    public LeaderboardAppId appId;
    public string plateformId;
}
