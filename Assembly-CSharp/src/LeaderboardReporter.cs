/*
 * Gathers six score results for one leaderboard and scope, where failures add a null entry so they
 * still count. When the sixth arrives, it either updates the player's score from the list or
 * carries the error, then raises an update event through the GooglePlayManager singleton.
 */
using System.Collections.Generic;

public class LeaderboardReporter
{
    private int _scope;
    private string _leaderboardId;
    /// <summary>
    /// Stays null until a failure is reported; the latest failure's message wins.
    /// </summary>
    private string _errorMessage;
    private List<GPScore> _scores = new List<GPScore>();

    public LeaderboardReporter(int scope, string leaderboardId)
    {
        _scope = scope;
        _leaderboardId = leaderboardId;
    }

    public void ReportScoreUpdateFail(string errorMessage)
    {
        _errorMessage = errorMessage;
        // The null entry keeps the count moving, so the dispatch still fires after a failure.
        _scores.Add((GPScore)null);
        DispatchUpdate();
    }

    public int Scope
    {
        get
        {
            return _scope;
        }
    }

    public void ReportScoreUpdate(GPScore score)
    {
        _scores.Add(score);
        DispatchUpdate();
    }

    private void DispatchUpdate()
    {
        // Fires only when the count reaches exactly six; for example, five successes and one
        // failure dispatch the error without updating scores.
        if (_scores.Count == 6)
        {
            GPLeaderBoard leaderBoard = MonoSingleton<GooglePlayManager>.Instance.GetLeaderBoard(_leaderboardId);
            LeaderBoardEntry eventArgs;
            if (_errorMessage != null)
            {
                eventArgs = new LeaderBoardEntry(leaderBoard, _errorMessage);
            }
            else
            {
                leaderBoard.UpdateCurrentPlayerScore(_scores);
                eventArgs = new LeaderBoardEntry(leaderBoard, _errorMessage);
            }
            MonoSingleton<GooglePlayManager>.Instance.DispatchLeaderboardUpdateEvent(eventArgs);
        }
    }
}
