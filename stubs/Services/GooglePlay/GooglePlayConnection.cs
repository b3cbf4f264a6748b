// Stand-in for GooglePlayConnection (Android Native plugin), the Google Play sign-in service:
// Connect signs the player in at once and raises the connection events.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;
using Services;

public class GooglePlayConnection : Singleton<GooglePlayConnection>
{
    /// <summary>Every call asked of the service, e.g. "Connect()" or "Connect(account)".</summary>
    public static readonly List<string> Calls = new List<string>();

    private static GPConnectionState _state = GPConnectionState.STATE_DISCONNECTED;

    public static event Action ActionPlayerConnected;
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

    /// <summary>Disconnected until the first Connect, connected from then on.</summary>
    public static GPConnectionState State
    {
        get { return _state; }
    }

    public void Connect()
    {
        ServiceLog.Record(Calls, "GooglePlayConnection", "Connect()");
        SignIn();
    }

    public void Connect(string accountName)
    {
        ServiceLog.Record(Calls, "GooglePlayConnection", "Connect(" + accountName + ")");
        SignIn();
    }

    private void SignIn()
    {
        if (_state == GPConnectionState.STATE_CONNECTED)
        {
            return;
        }
        _state = GPConnectionState.STATE_CONNECTED;
        if (ActionConnectionResultReceived != null)
        {
            ActionConnectionResultReceived(new GooglePlayConnectionResult(true));
        }
        if (ActionPlayerConnected != null)
        {
            ActionPlayerConnected();
        }
    }
}

public enum GPConnectionState
{
    STATE_DISCONNECTED,
    STATE_CONNECTED
}
