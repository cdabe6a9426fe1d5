/// <summary>
/// One user's score on a level's leaderboard.
/// </summary>
public class LevelUserScorePair
{
    /// <summary>
    /// The pair cannot change after construction, so a new score is stored as a replacement pair.
    /// </summary>
    public string ID { get; private set; }
    public int Score { get; private set; }

    public LevelUserScorePair(string id, int score)
    {
        ID = id;
        Score = score;
    }
}
