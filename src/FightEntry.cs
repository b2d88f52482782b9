/*
 * Shows one fight from a stored JSON value and acts on it by type. Type 1 accepts the challenge,
 * type 3 shows a video ad and then calls WatchFight, and types 0 and 2 do nothing. The ad path
 * waits up to 15 seconds for a video to load. AdLoaded and AdCompleted subscribe and unsubscribe
 * themselves from AdManager events.
 */
using DoozyUI;
using PlayFab.Json;
using SIS;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FightEntry : DataEntry {
    [HideInInspector] public int type;
	public bool isFake;

	private Coroutine adTimeout;

    #region Functions
    public override void Init(string id, JsonObject data) {
		// The Value field holds a JSON array as a string; only its first object is read.
		JsonObject dataValueObject = (JsonObject)(JsonWrapper.DeserializeObject(data["Value"].ToString()) as JsonArray)[0];
		playerId = id;

		if (dataValueObject.ContainsKey("Type"))
			type = int.Parse(dataValueObject["Type"].ToString());

		if (dataValueObject.ContainsKey("Name")) {
			bool isBot = dataValueObject["Name"].ToString().StartsWith("[BOT]");
			playerName.text = isBot ? dataValueObject["Name"].ToString().Remove(0, 5) : dataValueObject["Name"].ToString();
		}

		// Types 0, 2 and 3 show Level_P2; every other type shows Level_P1.
		playerLevel.text = type == 0 || type == 2 || type == 3 ? dataValueObject["Level_P2"].ToString() : dataValueObject["Level_P1"].ToString();

		if (dataValueObject.ContainsKey("Rank")) {
			int rankNum = int.Parse(dataValueObject["Rank"].ToString());
			rank.text = (rankNum + 1).ToString();
		}

		if (data.ContainsKey("LastUpdated"))
			lastDate.text = DateTime.Parse(data["LastUpdated"].ToString()).ToShortDateString();
		else
			lastDate.text = DateTime.Now.ToShortDateString();

		for (int i = 0; i < status.Length; i++)
			status[i].SetActive(false);

		// The type indexes both the status objects and the colours, so it must be within both
		// arrays.
		status[type].SetActive(true);
		statusBackgroundImage.color = statusBackgroundColors[type];
	}

    public override void Submit() {
        switch (type) {
            case 0: break;
			case 1:  // submit regular fight
				if (isFake)
					UIMain.AcceptFakeFight();
				else
					UIMain.AcceptFight(playerId);
				break;
			case 2: break;
			case 3:
				if (AdManager.isInitialized) { // can happen on PC
					if (AdManager.isVideoReady())
						AdLoaded(true);
					else {
						AdManager.adLoadedEvent += AdLoaded;
						UIWindowLoading.Show(Data.GetError("1200"), true);
						adTimeout = StartCoroutine(AdTimeout());
					}
				} else {
					// Without an initialised ad system the ad is skipped and the fight opens at
					// once.
					AdCompleted(true);
					break;
				}
				break;
		}
    }
	#endregion

	#region Helpers
	private IEnumerator AdTimeout() {
		yield return new WaitForSeconds(15);
		AdLoaded(false);
	}

	private void AdLoaded(bool success) {
		// Stopping the timeout keeps it from later reporting a failure for an ad that already
		// loaded.
		if (adTimeout != null) {
			StopCoroutine(adTimeout);
			adTimeout = null;
		}
		// Unsubscribing on both outcomes keeps a later load event from reaching this row again.
		AdManager.adLoadedEvent -= AdLoaded;
		if (success) {
			AdManager.adCompletedEvent += AdCompleted;
			AdManager.ShowVideo();
		} else {
			UIWindowLoading.Show(Data.GetError("1202"), false);
		}
	}

	private void AdCompleted(bool success) {
		AdManager.adCompletedEvent -= AdCompleted;
		if (success) {
			UIMain.WatchFight(playerId);
		} else {
			UIWindowLoading.Show(Data.GetError("1201"), false);
		}
	}
	#endregion
}
