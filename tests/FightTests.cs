/*
 * Tests the fight screens: leaderboard rows, fight-list rows, the row menu, the move picker, and
 * the UIMain calls that send, accept, decline, remove and watch fights. The ad gate before
 * watching a finished fight is tested too. Rows are built from hand-made PlayFab leaderboard
 * entries and fight records, and serverTime fixes the clock that LastLogin is compared with.
 * Server answers are set through PlayFabClientAPI.server and checked through LastCall. Timed parts
 * are run with Frames, at the stub's fixed 0.02 seconds a frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DoozyUI;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using SIS;
using TMPro;
using TutorialDesigner;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FightTests : Fresh {

	static readonly DateTime serverTime = new DateTime (2026, 6, 10);

	/// <summary>
	/// LastLogin lies daysAway before serverTime. Win-Weekly is the figure the Top board shows,
	/// while Win, Draw and Lose are what the other boards show.
	/// </summary>
	static PlayerLeaderboardEntry Entry (string id, string name, double daysAway) => new PlayerLeaderboardEntry {
		PlayFabId = id, Position = 2, DisplayName = name,
		Profile = new PlayerProfileModel {
			LastLogin = serverTime.AddDays (-daysAway),
			Statistics = { new StatisticModel { Name = "XP", Value = 45 }, new StatisticModel { Name = "Win", Value = 3 },
				new StatisticModel { Name = "Draw", Value = 1 }, new StatisticModel { Name = "Lose", Value = 2 }, new StatisticModel { Name = "Win-Weekly", Value = 7 } }
		}
	};

	/// <summary>
	/// Value holds the fight as a JSON string of a one-element array. Type picks the kind: type 1
	/// is a received invitation, type 3 a finished fight, and type 0 offers nothing on Submit.
	/// </summary>
	static JsonObject Record (int type) => new JsonObject {
		{ "Value", JsonWrapper.SerializeObject (new[] { new JsonObject { { "Type", type }, { "Name", "[BOT]ZED" }, { "Level_P1", 4 }, { "Level_P2", 9 }, { "Rank", 2 } } }) },
		{ "LastUpdated", "2026-03-01T10:00:00" }
	};

	// A fight row on the main scene, as the fight list shows it.
	static FightEntry FightRow (int type) {
		MainScene ();
		FightEntry row = Row<FightEntry> ();
		row.Init ("P1", Record (type));
		return row;
	}

	static bool[] Shown (DataEntry row) => row.status.Select (s => s.activeSelf).ToArray ();

	[Fact]
	public void LeaderboardRowShowsThePlayerAndWhetherTheyCanBeChallenged () {
		PlayfabManager.lastServerTime = serverTime;
		PlayfabManager.userId = "ME";
		BoardEntry row = Row<BoardEntry> ();
		row.Init (Entry ("P1", "[BOT]ZED", 30), UIPageList.BoardType.Global);
		// Position 2 shows as rank 3, the [BOT] tag is dropped from the name, and 45 XP shows as
		// level 2. Wins are shown in green and losses in red, with draws plain between them.
		Assert.Equal ("3", row.rank.text);
		Assert.Equal ("ZED", row.playerName.text);
		Assert.Equal ("2", row.playerLevel.text);
		Assert.Equal ("<color=\"green\">3</color>/1/<color=\"red\">2</color>", row.stats.text);
		// A [BOT] player shows as online even though its last login was 30 days ago, beyond the
		// five-day rule of the next test.
		Assert.True (row.online.gameObject.activeSelf);
		Assert.Equal (new[] { false, false, false, false, true, false }, Shown (row));
		Assert.True (row.GetComponent<UIButton> ().enabled);

		// The player's own row gets its own background color and status 5, and its button is
		// turned off so they cannot challenge themself.
		row.Init (Entry ("ME", "ME", 30), UIPageList.BoardType.Top);
		Assert.Equal ("<color=\"green\">7</color>", row.stats.text);
		Assert.Equal (new Color (0, 0.59f, 1), row.backgroundImage.color);
		Assert.True (row.status[5].activeSelf);
		Assert.False (row.GetComponent<UIButton> ().enabled);
	}

	[Fact]
	public void PlayersAreOnlineWithinFiveDaysOfTheServerTime () {
		PlayfabManager.lastServerTime = serverTime;
		BoardEntry row = Row<BoardEntry> ();
		row.Init (Entry ("P1", "ZED", 5), UIPageList.BoardType.Friends);
		Assert.True (row.online.gameObject.activeSelf);
		// 5 days away is still online; 5.1 days is offline.
		row.Init (Entry ("P1", "ZED", 5.1), UIPageList.BoardType.Friends);
		Assert.True (row.offline.gameObject.activeSelf);
	}

	[Fact]
	public void TenOpenFightsStopANewChallenge () {
		MainScene ();
		ShopManager shop = Add<ShopManager> ("Shop");
		shop.message = Add<Text> ("Text", shop);
		UIElement message = Add<UIElement> ("Message");
		message.elementName = "Message";
		message.elementCategory = "Beans";
		BoardEntry row = Row<BoardEntry> ();
		row.Init (Entry ("P1", "ZED", 0), UIPageList.BoardType.Global);
		// Ten open fights fill the limit, so the first Submit stops before any server call.
		for (int i = 0; i < 10; i++)
			Data.fightList["F" + i] = "";

		row.Submit ();
		Assert.Equal ("You have reached the limit of 10 fights.", shop.message.text);
		Assert.True (message.visible);
		Assert.Empty (PlayFabClientAPI.executed);

		// With nine open fights, the challenge is sent and P1 is added to the fight list.
		Data.fightList.Remove ("F0");
		row.Submit ();
		Assert.Equal ("SendFight", LastCall.FunctionName);
		Assert.True (Data.fightList.ContainsKey ("P1"));
	}

	[Fact]
	public void FightRowShowsTheFightAndAReceivedOneIsAccepted () {
		FightEntry row = FightRow (0);
		Assert.Equal (new[] { true, false, false, false, false, false }, Shown (row));
		Assert.Equal (row.statusBackgroundColors[0], row.statusBackgroundImage.color);
		Assert.Equal ("ZED", row.playerName.text);
		Assert.Equal ("9", row.playerLevel.text);
		Assert.Equal ("3", row.rank.text);
		Assert.Equal (new DateTime (2026, 3, 1).ToShortDateString (), row.lastDate.text);
		row.Submit ();
		Assert.Empty (PlayFabClientAPI.executed);

		// A type 1 record shows Level_P1 (4) where type 0 showed Level_P2 (9), and its Submit
		// accepts the fight.
		row.Init ("P1", Record (1));
		Assert.Equal ("4", row.playerLevel.text);
		row.Submit ();
		Assert.Equal ("AcceptFight", LastCall.FunctionName);
	}

	[Fact]
	public void TheTutorialsFakeFightNeedsNoServer () {
		FightEntry row = FightRow (1);
		// A fake fight sets the moves as the battle data, using the same array instance, instead
		// of calling the server.
		row.isFake = true;
		row.Submit ();
		Assert.Empty (PlayFabClientAPI.executed);
		Assert.Same (Game.beanSettings.order, Data.battleData["Moves"]);
		// 100 frames are 2 seconds, enough for the queued game scene to load.
		Frames (100);
		Assert.Equal (Data.sceneGame, ActiveScene);
	}

	[Fact]
	public void AFinishedFightIsWatchedAfterARewardedAd () {
		FightEntry row = FightRow (3);
		row.Submit ();
		// After one frame the volume is back at 1, the ad has been used up, and the fight is
		// watched.
		Frames (1);
		Assert.Equal (1, AudioListener.volume);
		Assert.Equal ("WatchFight", LastCall.FunctionName);
		Assert.False (IronSource.Agent.isRewardedVideoAvailable ());

		// With the ad manager not initialized, Submit goes straight to WatchFight.
		AdManager.isInitialized = false;
		PlayFabClientAPI.executed.Clear ();
		row.Submit ();
		Assert.Equal ("WatchFight", LastCall.FunctionName);
	}

	[Fact]
	public void WithNoAdIn15SecondsTheMatchCannotBeLoaded () {
		FightEntry row = FightRow (3);
		IronSource.Agent.available = false;
		row.Submit ();
		Assert.Equal (Data.GetError ("1200"), WindowText);
		// At 0.02 seconds a frame, 745 frames are 14.9 seconds, so the waiting error 1200 still
		// shows. Ten more frames pass 15 seconds and turn it into error 1202, with no server call
		// made.
		Frames (745);
		Assert.Equal (Data.GetError ("1200"), WindowText);
		Frames (10);
		Assert.Equal (Data.GetError ("1202"), WindowText);
		Assert.Empty (PlayFabClientAPI.executed);
	}

	[Fact]
	public void AnAdNotWatchedToTheEndGivesNoFight () {
		FightEntry row = FightRow (3);
		IronSource.Agent.playerSkips = true;
		row.Submit ();
		// 90 frames are 1.8 seconds, and the window is still hidden. By 110 frames the skipped ad
		// has led to error 1201.
		Frames (90);
		Assert.False (Window.visible);
		Frames (20);
		Assert.Equal (Data.GetError ("1201"), WindowText);
		Assert.Empty (PlayFabClientAPI.executed);
	}

	[Fact]
	public void ASelectedRowOpensItsMenu () {
		FightEntry row = FightRow (1);
		row.Select ();
		Assert.Same (row, CombatUI.selectedEntry);
		Assert.Equal ("Select", EventManager.triggered.Last ());

		UIEntryMenu menu = Add<UIEntryMenu> ("Menu");
		menu.playerName = Add<TextMeshProUGUI> ("Name", menu);
		menu.statusText = Add<TextMeshProUGUI> ("Status", menu);
		menu.buttons = Enumerable.Range (0, 4).Select (i => Add<Transform> ("Button " + i, menu).gameObject).ToArray ();
		// OnHide is called first so that OnShow starts from an empty menu. A type 1 row shows its
		// invitation text and only the middle two buttons.
		menu.OnHide ();
		menu.OnShow ();
		Assert.Equal ("ZED", menu.playerName.text);
		Assert.Equal ("Invitation received.", menu.statusText.text);
		Assert.Equal (new[] { false, true, true, false }, menu.buttons.Select (b => b.activeSelf));

		// Declining removes the fight from the list, so P1 is put there first.
		Data.fightList["P1"] = "";
		menu.Decline ();
		Assert.Equal ("DeclineFight", LastCall.FunctionName);
		Assert.False (Data.fightList.ContainsKey ("P1"));
		menu.Remove ();
		Assert.Equal ("RemoveFight", LastCall.FunctionName);
		menu.Watch ();
		Assert.Equal ("AcceptFight", LastCall.FunctionName);

		// Hiding clears both texts and turns every button off.
		menu.OnHide ();
		Assert.Equal ("", menu.playerName.text + menu.statusText.text);
		Assert.DoesNotContain (menu.buttons, b => b.activeSelf);
	}

	[Fact]
	public void FightCallsReachTheServerWithTheMoves () {
		MainScene ();
		Game.beanSettings.order = new[] { 0, 1, 2, 2, 1, 0 };
		// Moves passes the same array instance as beanSettings.order, and the challenged player
		// joins the fight list.
		UIMain.SendFight ("P1");
		Assert.Equal ("P1", ((JsonObject)LastCall.FunctionParameter)["Opponent"]);
		Assert.Same (Game.beanSettings.order, ((JsonObject)LastCall.FunctionParameter)["Moves"]);
		Assert.True (Data.fightList.ContainsKey ("P1"));
		Assert.False (Window.visible);

		UIMain.RemoveFight ("P1");
		Assert.False (Data.fightList.ContainsKey ("P1"));

		// WatchFight sends no Moves; the server's answer becomes the battle data, and 100 frames
		// later the game scene is active.
		var answer = new JsonObject { { "Arena", 2L } };
		PlayFabClientAPI.server = request => answer;
		UIMain.WatchFight ("P2");
		Assert.False (((JsonObject)LastCall.FunctionParameter).ContainsKey ("Moves"));
		Assert.Same (answer, Data.battleData);
		Frames (100);
		Assert.Equal (Data.sceneGame, ActiveScene);
	}

	[Fact]
	public void ServerErrorsAreShownInTheWindow () {
		MainScene ();
		// An error code from the server is shown as its message together with a close button, and
		// the fight is not added to the list.
		PlayFabClientAPI.server = request => 1012L;
		UIMain.SendFight ("P1");
		Assert.Equal ("You already challenged this player.", WindowText);
		Assert.True (GameObject.Find ("Button - Close").activeSelf);
		Assert.False (Data.fightList.ContainsKey ("P1"));

		Data.fightList["P1"] = "";
		// With no current value, the decline fails as an unexpected error and P1 stays in the
		// list.
		PlayFabClientAPI.current = null;
		UIMain.DeclineFight ("P1");
		Assert.Equal ("Unexpected server error.", WindowText);
		Assert.True (Data.fightList.ContainsKey ("P1"));
		GameObject.Find ("Button - Close").GetComponent<UIButton> ().ExecuteClick ();
		Assert.False (Window.visible);
	}

	/// <summary>
	/// Buttons are added from Move 6 down to Move 1, each wrapper at x = 100 times its number
	/// (Attack 1 at 100, Defense 6 at 600). So the order seen after Appear, such as Move 4 first,
	/// is not the order of creation.
	/// </summary>
	static CombatUI Combat () {
		CombatUI combat = Add<CombatUI> ("Moves");
		combat.attackPanel = Add<UIElement> ("Attack Panel", combat);
		combat.fightButton = Add<UIElement> ("Fight", combat);
		combat.enemyName = Add<TextMeshProUGUI> ("Enemy", combat);
		combat.title = Add<TextMeshProUGUI> ("Title", combat);
		combat.moveButtons = new List<UIButton> ();
		for (int i = 6; i > 0; i--) {
			UIElement wrapper = Add<UIElement> ((i > 3 ? "Defense " : "Attack ") + i, combat);
			wrapper.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (i * 100, 0);
			UIButton button = Add<UIButton> ("Button", wrapper);
			button.buttonName = "Move " + i;
			foreach (string part in new[] { "empty", "shape", "full", "low", "middle", "high" })
				Add<Transform> (part, button);
			button.OnClick.AddListener (() => combat.PressMoveButton (button));
			combat.moveButtons.Add (button);
		}
		return combat;
	}

	/// <summary>
	/// Sixteen frames (0.32 seconds) pass after each press before the next one.
	/// </summary>
	static void ChooseMoves (CombatUI combat, params int[] moves) {
		foreach (int move in moves) {
			combat.PressAttackButton (move);
			Frames (16);
		}
	}

	[Fact]
	public void MovesAreChosenInTurnThenTheFightIsSent () {
		MainScene ();
		CombatUI combat = Combat ();
		CombatUI.selectedUserId = "P9";
		// Only P9 is selected and no row, so attacks come first, there is no enemy name, and only
		// the first button can be pressed.
		combat.Appear ();
		Assert.Equal ("ATTACK", combat.title.text);
		Assert.Equal ("", combat.enemyName.text);
		Assert.Equal ("MoveScreen", EventManager.triggered.Last ());
		Assert.Equal (new[] { true, false, false, false, false, false }, combat.moveButtons.Select (b => b.interactable));
		Assert.Equal (100, combat.attackPanel.customStartAnchoredPosition.x);

		ChooseMoves (combat, 0, 1, 2);
		Assert.Equal ("DEFENSE", combat.title.text);
		Transform third = combat.moveButtons[2].transform;
		// The third pick, 2, lights full and high on the third button.
		Assert.Equal (new[] { false, false, true, false, false, true }, new[] { "empty", "shape", "full", "low", "middle", "high" }.Select (p => third.Find (p).gameObject.activeSelf));
		Assert.False (combat.fightButton.visible);

		ChooseMoves (combat, 2, 1, 0);
		Assert.Equal ("CHANGE OR FIGHT!", combat.title.text);
		Assert.True (combat.fightButton.visible);
		Assert.All (combat.moveButtons, b => Assert.True (b.interactable));

		// The six picks are stored interleaved: the first three at even places and the last three
		// at odd ones. So attacks 0, 1, 2 with defenses 2, 1, 0 give 0, 2, 1, 1, 2, 0.
		combat.Confirm ();
		Assert.Equal (new[] { 0, 2, 1, 1, 2, 0 }, Game.beanSettings.order);
		Assert.Equal ("SendFight", LastCall.FunctionName);
		Assert.Equal ("P9", ((JsonObject)LastCall.FunctionParameter)["Opponent"]);
		Assert.Equal ("", CombatUI.selectedUserId);
	}

	[Fact]
	public void OnTheFirstTabASelectedRowPutsTheDefencesFirstAndIsSubmitted () {
		FightEntry row = FightRow (1);
		CombatUI combat = Combat ();
		// A selected invitation row makes defenses come first, with the row's player as the enemy.
		row.Select ();
		combat.Appear ();
		Assert.Equal ("DEFENSE", combat.title.text);
		Assert.Equal ("ZED", combat.enemyName.text);
		Assert.Equal ("Move 4", combat.moveButtons[0].buttonName);

		// Defenses 0, 0, 0 picked first and attacks 1, 1, 1 picked second interleave to 0, 1, 0,
		// 1, 0, 1, and Confirm accepts the fight instead of sending a new one.
		ChooseMoves (combat, 0, 0, 0, 1, 1, 1);
		combat.Confirm ();
		Assert.Equal (new[] { 0, 1, 0, 1, 0, 1 }, Game.beanSettings.order);
		Assert.Equal ("AcceptFight", LastCall.FunctionName);
		Assert.Equal ("ConfirmFight", EventManager.triggered.Last ());
	}
}
