// Stand-in for GooglePlusAPI (Android Native plugin): clearing the default sign-in account is recorded.
using System.Collections.Generic;
using SA.Common.Pattern;
using Services;

public class GooglePlusAPI : Singleton<GooglePlusAPI>
{
    /// <summary>Every call asked of the service, e.g. "ClearDefaultAccount()".</summary>
    public static readonly List<string> Calls = new List<string>();

    public void ClearDefaultAccount()
    {
        ServiceLog.Record(Calls, "GooglePlusAPI", "ClearDefaultAccount()");
    }
}
