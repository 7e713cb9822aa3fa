// Stand-in for the ConsoliAds ad service (class ConsoliAds, namespace ConsoliDLL). There is no ad
// network here: an interstitial is logged; a rewarded zone is ready once loaded while the device
// is online, and showing a ready zone counts as a video watched to its end, reported on the next
// frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ConsoliDLL { }

public class ConsoliAds
{
    static ConsoliAds instance;
    readonly HashSet<int> readyZones = new HashSet<int>();

    public static ConsoliAds Instance { get { return instance ?? (instance = new ConsoliAds()); } }

    public static event Action onRewardedVideoAdCompletedEvent;

    public void ShowInterstitial(int sceneIndex) { Debug.Log("Ad: interstitial " + sceneIndex); }

    public void LoadRewarded(int sceneIndex)
    {
        if (Application.internetReachability != NetworkReachability.NotReachable) readyZones.Add(sceneIndex);
    }

    public bool IsRewardedVideoAvailable(int sceneIndex) { return readyZones.Contains(sceneIndex); }

    public void ShowRewardedVideo(int sceneIndex)
    {
        if (!readyZones.Contains(sceneIndex)) return;
        Debug.Log("Ad: rewarded video " + sceneIndex + " watched");
        // The video plays over the game; its end is reported on the next frame.
        Engine.NextFrame(() => onRewardedVideoAdCompletedEvent?.Invoke());
    }

    internal static void Reset()
    {
        instance = null;
        onRewardedVideoAdCompletedEvent = null;
    }
}
