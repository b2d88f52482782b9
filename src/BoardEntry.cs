/*
 * Fills one leaderboard row from a PlayFab entry with rank, level from XP, an online marker and a
 * challenge status. Its stats show win/draw/lose totals or weekly wins, depending on the board.
 * Tapping the row sends a fight request unless the open-fight limit is reached. Refresh rebuilds
 * the row from the stored entry and board type.
 */
using DoozyUI;
using PlayFab.ClientModels;
using SIS;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BoardEntry : DataEntry {
	public Image backgroundImage;
	public TextMeshProUGUI stats;
	public Image online;
	public Image offline;

	private PlayerLeaderboardEntry dataEntry;
	private UIPageList.BoardType dataType;

	public override void Init(PlayerLeaderboardEntry entry, UIPageList.BoardType type) {
		dataEntry = entry;
		dataType = type;
		playerId = entry.PlayFabId;

		// Position is zero-based, so position 0 shows as rank 1.
		rank.text = (entry.Position + 1).ToString();

		// Stats the profile lacks stay at zero; names not listed here are skipped.
		Dictionary<string, int> stats = new Dictionary<string, int> { { "XP", 0 }, { "Win", 0 }, { "Win-Weekly", 0 }, { "Lose", 0 }, { "Draw", 0 }, };
		foreach (StatisticModel statistic in entry.Profile.Statistics)
			if (stats.ContainsKey(statistic.Name))
				stats[statistic.Name] = statistic.Value;

		switch (type) {
			case UIPageList.BoardType.Friends:
			case UIPageList.BoardType.Global:
				this.stats.text = "<color=\"green\">" + stats["Win"] + "</color>" + "/" + stats["Draw"] + "/" + "<color=\"red\">" + stats["Lose"] + "</color>";
				break;
			case UIPageList.BoardType.Top:
				this.stats.text = "<color=\"green\">" + stats["Win-Weekly"] + "</color>";
				break;
		}

		bool isBot = false;
		if (!string.IsNullOrEmpty(entry.DisplayName)) {
			isBot = entry.DisplayName.StartsWith("[BOT]");
			// Bot names lose their five-character "[BOT]" prefix for display.
			playerName.text = isBot ? entry.DisplayName.Remove(0, 5) : entry.DisplayName;
		}

		playerLevel.text = Data.GetLevel(stats["XP"]).ToString();

		DateTime lastLogin = DateTime.Now;
		if (entry.Profile.LastLogin != null)
			lastLogin = entry.Profile.LastLogin.Value;
		double timeDif = (SIS.PlayfabManager.lastServerTime - lastLogin).TotalDays;
		// A player counts as online if last seen within 5 days of server time, or is a bot; a
		// missing login time falls back to the local clock.
		bool isOnline = timeDif <= 5 || isBot;
		online.gameObject.SetActive(isOnline);
		offline.gameObject.SetActive(!isOnline);

		for (int i = 0; i < status.Length; i++)
			status[i].SetActive(false);

		bool myEntry = SIS.PlayfabManager.userId == playerId;
		Color myBackgroundColor = new Color(0, 0.59f, 1);
		backgroundImage.color = myEntry ? myBackgroundColor : Color.white;

		// Status 4 marks a player who can be challenged; status 5 covers the own row or a player
		// already in the fight list, and then the button is disabled.
		bool notInFight = !myEntry && !Data.fightList.ContainsKey(playerId);
		statusBackgroundImage.color = Color.white;
		if (notInFight) {
			statusBackgroundImage.color = statusBackgroundColors[4];
		}
		status[4].SetActive(notInFight);
		status[5].SetActive(!notInFight);
		GetComponent<UIButton>().enabled = notInFight;
	}

	public override void Refresh() {
		Init(dataEntry, dataType);
	}

	public override void Submit() {
		// At 10 or more open fights a message is shown instead of sending.
		if (Data.fightList.Count >= 10) {
			ShopManager.GetInstance().message.text = "You have reached the limit of 10 fights.";
			UIManager.ShowUiElement("Message", "Beans");
			return;
		}

		UIMain.SendFight(playerId);
	}
}
