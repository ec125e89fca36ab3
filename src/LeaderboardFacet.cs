using LightJson;
using System.Collections.Generic;
using Unisave.Entities;
using Unisave.Facades;
using Unisave.Facets;

/// <summary>
/// Leaderboard server facet
/// </summary>
public class LeaderboardFacet : Facet
{
    /// <summary>
    /// Submits score for the player
    /// </summary>
    /// <param name="name">Player's name</param>
    public void SubmitScore(string level, string name, float score)
    {
        new LeaderboardRecordEntity()
        {
            level = level,
            name = name,
            score = score
        }.Save();
    }

    /// <summary>
    /// Downloads the leaderboard as a list of name-score pairs.
    /// </summary>
    /// <param name="scoreForPositionEstimate">Score of the player for which you will get estimated leaderboard position</param>
    public LeaderboardResponse DownloadLeaderboard(string level, float scoreForPositionEstimate)
    {
        var topRecords = GetTopRecords(level);

        // A score of zero or below skips the position query and reports position 0.
        int estimatedPosition = scoreForPositionEstimate > 0 ?
            EstimateScorePosition(level, scoreForPositionEstimate) : 0;

        return new LeaderboardResponse()
        {
            topRecords = topRecords,
            estimatedPosition = estimatedPosition
        };
    }

    /// <summary>
    /// Returns at most five records for the level, best first, with scores rounded to whole numbers
    /// to fit the int in the tuple.
    /// </summary>
    private List<(string name, int score)> GetTopRecords(string level)
    {
        return DB
            .Query(@"
            FOR r IN e_LeaderboardRecordEntity
                FILTER r.level == @level
                SORT r.score DESC
                LIMIT 5
                RETURN [r.name, ROUND(r.score)]
        ")
            .Bind("level", level)
            .GetAs<(string name, int score)>();
    }

    /// <summary>
    /// Position is one more than the count of strictly higher scores, so ties share a rank: with
    /// scores 90, 80, 80, a score of 80 gets position 2.
    /// </summary>
    private int EstimateScorePosition(string level, float score)
    {
        return DB
            .Query(@"
            FOR r IN e_LeaderboardRecordEntity
                FILTER r.level == @level
                FILTER r.score > @score
                COLLECT WITH COUNT INTO length
                RETURN length
        ")
            .Bind("level", level)
            .Bind("score", score)
            .FirstAs<int>() + 1;
    }
}
