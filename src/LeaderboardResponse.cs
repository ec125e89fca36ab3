/*
 * Holds the top name-score pairs and the player's estimated rank.
 */
using System.Collections.Generic;

public class LeaderboardResponse
{
    public List<(string name, int score)> topRecords;
    public int estimatedPosition;
}
