// Stand-ins for the Google Play result types (Android Native plugin): GooglePlayConnectionResult,
// GooglePlayResult, GP_LeaderboardResult and GP_AchievementResult, the arguments of the service events.
using SA.Common.Models;

public class GooglePlayConnectionResult : Result
{
    public GooglePlayConnectionResult(bool isSuccess) : base(isSuccess)
    {
    }
}

public class GooglePlayResult : Result
{
    public GooglePlayResult(bool isSuccess) : base(isSuccess)
    {
    }
}

public class GP_LeaderboardResult : GooglePlayResult
{
    public GP_LeaderboardResult(bool isSuccess) : base(isSuccess)
    {
    }
}

public class GP_AchievementResult : GooglePlayResult
{
    public GP_AchievementResult(bool isSuccess) : base(isSuccess)
    {
    }
}
