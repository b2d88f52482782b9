// Stand-in for the IronSource ad SDK. Ads are not rebuilt: a rewarded video is available once the SDK
// is initialized; showing it fires the rewarded and closed events (closed alone when the player skips
// it) and uses it up, and a new one loads a little later.
using System;
using System.Collections;
using UnityEngine;

public class IronSource {
	public static readonly IronSource Agent = new IronSource ();
	internal bool available, paused, playerSkips;
	IronSourceEvents events;

	public void init (string appKey) {
		Debug.Log ("IronSource: init");
		events = new GameObject ("IronSourceEvents", typeof (IronSourceEvents)).GetComponent<IronSourceEvents> ();
		UnityEngine.Object.DontDestroyOnLoad (events);
		SetAvailable (true);
	}

	public bool isRewardedVideoAvailable () => available;

	public void showRewardedVideo () {
		Debug.Log ("IronSource: showRewardedVideo");
		if (!available) {
			IronSourceEvents.ShowFailed (new IronSourceError (509, "No ads to show"));
			return;
		}
		SetAvailable (false);
		if (!playerSkips)
			IronSourceEvents.Rewarded (new IronSourcePlacement ());
		IronSourceEvents.Closed ();
		events.StartCoroutine (LoadNext ());
	}

	public void onApplicationPause (bool isPaused) {
		Debug.Log ("IronSource: onApplicationPause " + isPaused);
		paused = isPaused;
	}

	IEnumerator LoadNext () {
		yield return new WaitForSeconds (5);
		SetAvailable (true);
	}

	void SetAvailable (bool value) {
		available = value;
		IronSourceEvents.AvailabilityChanged (value);
	}
}

public class IronSourceEvents : MonoBehaviour {
	public static event Action onRewardedVideoAdClosedEvent;
	public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
	public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
	public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

	internal static void Closed () => onRewardedVideoAdClosedEvent?.Invoke ();
	internal static void AvailabilityChanged (bool available) => onRewardedVideoAvailabilityChangedEvent?.Invoke (available);
	internal static void Rewarded (IronSourcePlacement placement) => onRewardedVideoAdRewardedEvent?.Invoke (placement);
	internal static void ShowFailed (IronSourceError error) => onRewardedVideoAdShowFailedEvent?.Invoke (error);
}

public class IronSourcePlacement { }

public class IronSourceError {
	readonly int code;
	readonly string description;
	public IronSourceError (int code, string description) { this.code = code; this.description = description; }
	public int getErrorCode () => code;
	public string getDescription () => description;
}
