// Stand-in for the share and more-games service (Core): keeps the ads counter and records share and
// more-games requests.
using System.Collections.Generic;
using Services;
using UnityEngine;

public class Core : MonoBehaviour
{
    /// <summary>Every request asked of the service: "SocialShare_btn()" or "MoreGame_btn()".</summary>
    public static readonly List<string> Calls = new List<string>();

    private static Core _instance;

    /// <summary>Returns to the menu left before the next interstitial; the game counts it down and wraps it to 3.</summary>
    public int ads_counter = 3;

    /// <summary>The shared instance, created on first use on its own GameObject that survives scene loads.</summary>
    public static Core GetInstance()
    {
        if (_instance == null)
        {
            GameObject go = new GameObject("Core");
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<Core>();
        }
        return _instance;
    }

    public void SocialShare_btn()
    {
        ServiceLog.Record(Calls, "Core", "SocialShare_btn()");
    }

    public void MoreGame_btn()
    {
        ServiceLog.Record(Calls, "Core", "MoreGame_btn()");
    }
}
