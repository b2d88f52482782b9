using UnityEngine;
using System;
using System.Collections;
using SIS;

public class AdManager : MonoBehaviour
{
    private static AdManager instance = null;
    private static bool shouldReward = false;
    public static event Action<bool> adLoadedEvent;
    public static event Action<bool> adCompletedEvent;
    public static bool isInitialized = false;

    private string appKey = "YOUR_IRONSOURCE_APP_KEY";

    void Awake()
    {
        if (instance)  //checks if an instance already exists
        {
            Destroy(this.gameObject);  //distroys this
            // Return so the duplicate never subscribes the SDK handlers a second time.
            return;
        }

        DontDestroyOnLoad(this); //don't distroy on reload
        instance = this; //sets this as the instance

        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
    }

    public void Initialize()
    {
        // Static flag, so repeated calls, even after scene reloads, never init the SDK twice.
        if (isInitialized)
        {
            return;
        }

        IronSource.Agent.init(appKey);
        isInitialized = true;
    }

    public static AdManager GetInstance()
    {
        return instance;
    }

    public static void GoToApp()
    {
        string url = "http://play.google.com/store/apps/details?id=" + Application.identifier;

        Application.OpenURL(url);
    }

    //events

    //---------- Rewarded Events ---------
    void RewardedVideoAdClosedEvent()
    {
        AudioListener.volume = 1;
        StartCoroutine(WaitForRewardedVideoAdCallbacks());
    }

    IEnumerator WaitForRewardedVideoAdCallbacks()
    {
        // wait till end of frame to resolve everything
        yield return new WaitForEndOfFrame();

        // wait for a while in case there's there are other availability events lined up
        if (!shouldReward)
        {
            // If no reward has arrived yet, wait so a rewarded callback that comes after the close
            // can still set shouldReward before the result is sent.
            yield return new WaitForSeconds(2f);
        }

        if (IAPManager.isDebug)
        {
            Debug.Log("AdCompletedEvent fired with Result: " + shouldReward);
        }
        if (adCompletedEvent != null)
        {
            adCompletedEvent(shouldReward);
        }
    }

    void RewardedVideoAvailabilityChangedEvent(bool available)
    {
        if (adLoadedEvent != null)
        {
            adLoadedEvent(available);
        }
    }

    void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        shouldReward = true;
    }

    void RewardedVideoAdShowFailedEvent(IronSourceError error)
    {
        // No close event follows a failed show, so the sound muted in ShowVideo comes back here.
        AudioListener.volume = 1;

        if (error != null)
        {
            Debug.Log(error.getErrorCode() + ", " + error.getDescription());
        }
        if (adLoadedEvent != null)
        {
            // A failed show is reported to listeners as no ad available.
            adLoadedEvent(false);
        }
    }

    public static bool isVideoReady()
    {
        return IronSource.Agent.isRewardedVideoAvailable();
    }

    public static void ShowVideo()
    {
        // Sound stays muted until the ad closes or fails to show.
        AudioListener.volume = 0;
        // Cleared before every show so a reward from an earlier ad is not reported for this one.
        shouldReward = false;
        IronSource.Agent.showRewardedVideo();
    }

    void OnApplicationFocus(bool hasFocus)
    {
        // Losing focus pauses the SDK, and regaining it resumes.
        IronSource.Agent.onApplicationPause(!hasFocus);
    }
}
