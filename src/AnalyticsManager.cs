/*
 * Sends analytics as custom events. Fight creation and fight start are sent at once, while screen
 * visits are only flagged in a static dictionary and sent together as one event when the app
 * pauses. One instance persists across scene loads, and later copies destroy themselves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticsManager : MonoBehaviour {
	private static Dictionary<string, object> eventData = new Dictionary<string, object>();
	private static Dictionary<string, object> screenVisit = new Dictionary<string, object>();

	static AnalyticsManager instance;

	private void Awake() {
		if (instance) {
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(this);
		instance = this;

		// The flags are reset when the first instance wakes, so a session reports only screens
		// visited since start.
		screenVisit = new Dictionary<string, object>() {
			{ "Fights", false },
			{ "Players", false },
			{ "Profile", false },
			{ "Shop", false },
			{ "Settings", false },
			{ "MusicOn", true },
		};
	}

	public static void FightNew(string viewType) {
		if (string.IsNullOrEmpty(viewType))
			return;
		eventData.Clear();
		eventData.Add("View", viewType);
		AnalyticsEvent.Custom("FightNew", eventData);
	}

	public static void FightStart() {
		Dictionary<string, List<string>> items = SIS.DBManager.GetAllSelected();

		eventData.Clear();
		// Each selected category is reported with only the first item in its list.
		foreach (string catKey in items.Keys)
			eventData.Add(catKey, items[catKey][0]);
		AnalyticsEvent.Custom("FightStart", eventData);
	}

	public static void ScreenVisit(string screenName) {
		if (string.IsNullOrEmpty(screenName)) {
			screenVisit["MusicOn"] = bool.Parse(PlayerPrefs.GetString(Data.musicPref, "true"));
			AnalyticsEvent.Custom("ScreenVisit", screenVisit);
		}
		else {
			// remove scene prefix like 04.Game
			string key = screenName.Substring(screenName.LastIndexOf(' ') + 1);
			// A name with no space, such as "04.Game", gives index -1 + 1 = 0, so the whole name
			// is the key; names outside the six keys are ignored.
			if (screenVisit.ContainsKey(key))
				screenVisit[key] = true;
		}
	}

	private void OnApplicationPause(bool onPause) {
		if (onPause)
			ScreenVisit(string.Empty);
	}
}
