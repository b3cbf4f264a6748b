// Stand-ins for the Android Native popup types: AN_PoupsProxy (native message box, recorded and
// printed), AndroidDialogResult and AndroidDialogTheme.
using System.Collections.Generic;
using Services;

public class AN_PoupsProxy
{
    /// <summary>Every message shown, as "title: message".</summary>
    public static readonly List<string> Calls = new List<string>();

    public static void showMessage(string title, string message, AndroidDialogTheme theme)
    {
        ServiceLog.Record(Calls, "AN_PoupsProxy", title + ": " + message);
    }
}

public enum AndroidDialogResult
{
    YES
}

public enum AndroidDialogTheme
{
    Default
}
