// Stand-in for the ConsoliAds ad plug-in: the scene's plug-in object, which keeps the store addresses
// and plays a loaded rewarded video at once, without showing an ad.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ConsoliDLL { }

public class ConsoliAds : MonoBehaviour
{
    public static ConsoliAds Instance;
    public static event Action onRewardedVideoAdCompletedEvent;
    public string rate_us_url;
    public string more_apps_url;
    readonly HashSet<int> loaded = new HashSet<int>();

    void Awake()
    {
        Instance = this;
    }

    public string RateUsURL()
    {
        return rate_us_url;
    }

    public string MoreFunURL()
    {
        return more_apps_url;
    }

    public void LoadRewarded(int placement)
    {
        loaded.Add(placement);
    }

    /// <summary>
    /// A loaded video plays to its end and is used up; with none loaded nothing is raised.
    /// </summary>
    public void ShowRewardedVideo(int placement)
    {
        if (!loaded.Remove(placement))
        {
            Debug.Log("ConsoliAds no rewarded video " + placement);
            return;
        }
        Debug.Log("ConsoliAds rewarded video " + placement + " completed");
        onRewardedVideoAdCompletedEvent?.Invoke();
    }
}
