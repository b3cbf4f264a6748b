// Stand-ins for the Google Play leaderboard types (Android Native plugin): GPLeaderBoard keeps the
// player's best submitted score, GPScore is that score; GPBoardTimeSpan and GPCollectionType name a view.
public class GPLeaderBoard
{
    private GPScore _playerScore;

    /// <summary>The player's best score on this board, or null when none was submitted.
    /// One score serves every time span and collection.</summary>
    public GPScore GetCurrentPlayerScore(GPBoardTimeSpan timeSpan, GPCollectionType collection)
    {
        return _playerScore;
    }

    internal void Submit(long score)
    {
        if (_playerScore == null || score > _playerScore.Score)
        {
            _playerScore = new GPScore(score);
        }
    }

    internal void Reset()
    {
        _playerScore = null;
    }
}

public class GPScore
{
    public GPScore(long score)
    {
        Score = score;
    }

    public long Score { get; private set; }
}

public enum GPBoardTimeSpan
{
    ALL_TIME
}

public enum GPCollectionType
{
    FRIENDS
}
