/*
 * One stored leaderboard entry per submission: level, player name and raw score.
 */
using Unisave.Entities;

public class LeaderboardRecordEntity : Entity
{
    public string level;
    public string name;
    public float score;
}
