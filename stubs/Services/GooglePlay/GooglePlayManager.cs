// Stand-in for GooglePlayManager (Android Native plugin), the Google Play leaderboard service:
// keeps the submitted scores per leaderboard, records which boards were shown, raises the events.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;
using Services;

public class GooglePlayManager : Singleton<GooglePlayManager>
{
    /// <summary>Every call asked of the service, e.g. "SubmitScore(leaderboard_best_scores, 120, )"
    /// or "ShowLeaderBoard(leaderboard_best_scores)".</summary>
    public static readonly List<string> Calls = new List<string>();

    private readonly Dictionary<string, GPLeaderBoard> _boards = new Dictionary<string, GPLeaderBoard>();
    private readonly List<string> _accounts = new List<string>();

    public static event Action<GP_LeaderboardResult> ActionScoreSubmited;
    public static event Action<GooglePlayResult> ActionLeaderboardsLoaded;

    /// <summary>The device's accounts, filled by RetrieveDeviceGoogleAccounts.</summary>
    public List<string> deviceGoogleAccountList
    {
        get { return _accounts; }
    }

    /// <summary>The token from the last LoadToken; null before.</summary>
    public string loadedAuthToken { get; private set; }

    /// <summary>The board with this id (or name), created empty on first use.</summary>
    public GPLeaderBoard GetLeaderBoard(string leaderboardId)
    {
        ServiceLog.Record(Calls, "GooglePlayManager", "GetLeaderBoard(" + leaderboardId + ")");
        return Board(leaderboardId);
    }

    public void SubmitScore(string leaderboardName, long score, string tag)
    {
        ServiceLog.Record(Calls, "GooglePlayManager", "SubmitScore(" + leaderboardName + ", " + score + ", " + tag + ")");
        Board(leaderboardName).Submit(score);
        if (ActionScoreSubmited != null)
        {
            ActionScoreSubmited(new GP_LeaderboardResult(true));
        }
    }

    public void LoadLeaderBoards()
    {
        ServiceLog.Record(Calls, "GooglePlayManager", "LoadLeaderBoards()");
        if (ActionLeaderboardsLoaded != null)
        {
            ActionLeaderboardsLoaded(new GooglePlayResult(true));
        }
    }

    public void ResetLeaderBoard(string leaderboardId)
    {
        ServiceLog.Record(Calls, "GooglePlayManager", "ResetLeaderBoard(" + leaderboardId + ")");
        Board(leaderboardId).Reset();
    }

    public void ShowLeaderBoard(string leaderboardName)
    {
        ServiceLog.Record(Calls, "GooglePlayManager", "ShowLeaderBoard(" + leaderboardName + ")");
    }

    public void ShowLeaderBoardsUI()
    {
        ServiceLog.Record(Calls, "GooglePlayManager", "ShowLeaderBoardsUI()");
    }

    public void ShowRequestsAccepDialog()
    {
        ServiceLog.Record(Calls, "GooglePlayManager", "ShowRequestsAccepDialog()");
    }

    /// <summary>The device stand-in has one account: the current user's name.</summary>
    public void RetrieveDeviceGoogleAccounts()
    {
        ServiceLog.Record(Calls, "GooglePlayManager", "RetrieveDeviceGoogleAccounts()");
        _accounts.Clear();
        _accounts.Add(Environment.UserName);
    }

    public void LoadToken()
    {
        ServiceLog.Record(Calls, "GooglePlayManager", "LoadToken()");
        loadedAuthToken = Guid.NewGuid().ToString("N");
    }

    private GPLeaderBoard Board(string id)
    {
        GPLeaderBoard board;
        if (!_boards.TryGetValue(id, out board))
        {
            board = new GPLeaderBoard();
            _boards.Add(id, board);
        }
        return board;
    }
}
