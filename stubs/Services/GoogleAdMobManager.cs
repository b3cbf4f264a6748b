// Stand-in for the ads service (GoogleAdMobManager): keeps whether the banner is shown and records
// each request.
using System.Collections.Generic;
using Services;
using UnityEngine;

public class GoogleAdMobManager : MonoBehaviour
{
    /// <summary>Every call asked of the service: "BannerShow()" or "BannerHide()".</summary>
    public static readonly List<string> Calls = new List<string>();

    private static GoogleAdMobManager _instance;

    /// <summary>True between BannerShow and BannerHide.</summary>
    public bool IsBannerShown { get; private set; }

    /// <summary>The shared instance, created on first use on its own GameObject that survives scene loads.</summary>
    public static GoogleAdMobManager GetInstance()
    {
        if (_instance == null)
        {
            GameObject go = new GameObject("GoogleAdMobManager");
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<GoogleAdMobManager>();
        }
        return _instance;
    }

    public void BannerShow()
    {
        ServiceLog.Record(Calls, "GoogleAdMobManager", "BannerShow()");
        IsBannerShown = true;
    }

    public void BannerHide()
    {
        ServiceLog.Record(Calls, "GoogleAdMobManager", "BannerHide()");
        IsBannerShown = false;
    }
}
