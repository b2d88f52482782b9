/*
 * Tests of components that need no login. They cover the menu bar's tab slide, background pan, tab
 * styling and 4:3 layout; the tutorial pointer placed beside a target; audio loading, clip choice
 * and the rate limit on the short fall sound; rewarded ads and app focus; analytics event
 * parameters; and level and error lookups in Data. Each test builds only the named objects the
 * component under test is checked against, then calls it directly or steps frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DoozyUI;
using SIS;
using TMPro;
using TutorialDesigner;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : Fresh {

	/// <summary>
	/// Builds the menu hierarchy: a 1080 by 1920 canvas, a 1734-wide background, a 200 by 100 mask
	/// with one inner child, and five buttons. Each button has a layout group, an inactive icon and
	/// a label. The hierarchy also includes the Moves window that short screens scale down. One
	/// frame lets the bar lay itself out.
	/// </summary>
	static MenuBar Menu () {
		RectTransform canvas = Add<Canvas> ("Canvas").GetComponent<RectTransform> ();
		canvas.sizeDelta = new Vector2 (1080, 1920);
		Add<RectTransform> ("Background", canvas).sizeDelta = new Vector2 (1734, 0);
		MenuBar bar = Add<MenuBar> ("Menubar", canvas);
		RectTransform mask = Add<RectTransform> ("Menubar - Mask", bar);
		mask.sizeDelta = new Vector2 (200, 100);
		Add<RectTransform> ("Inside", mask);
		Add<RectTransform> ("Menubar - Background", bar);
		Transform buttons = Add<Transform> ("Menubar - Buttons", bar);
		for (int i = 0; i < 5; i++) {
			UIButton button = Add<UIButton> ("Button " + i, buttons);
			button.gameObject.AddComponent<VerticalLayoutGroup> ();
			Add<Image> ("Icon", Add<Transform> ("inactive", button));
			Add<TextMeshProUGUI> ("TextMeshPro Text", button);
		}
		Add<Transform> ("Window", Add<Transform> ("Screen - Moves"));
		Frames (1);
		return bar;
	}

	static Transform Tab (MenuBar bar, int index) => bar.transform.Find ("Menubar - Buttons").GetChild (index);

	[Fact]
	public void PressingATabSlidesTheMaskAndPansTheBackground () {
		MenuBar bar = Menu ();
		// With a 200-wide mask, tab 2 moves the mask to 2 × 200 = 400 and its content to -400, so
		// the content stays still on screen. The background pans by (1734 − 1080) × 2/4 = 327, the
		// share of its spare width for tab 2 of tabs 0 to 4.
		Tab (bar, 2).GetComponent<UIButton> ().ExecuteClick ();
		RectTransform mask = (RectTransform)bar.transform.Find ("Menubar - Mask");
		Assert.Equal (400, mask.anchoredPosition.x);
		Assert.Equal (-400, ((RectTransform)mask.GetChild (0)).anchoredPosition.x);
		Assert.Equal (-327, ((RectTransform)bar.transform.root.Find ("Background")).anchoredPosition.x);
		// The selected icon is fully opaque and the others are transparent. The selected label is
		// scaled by 1.2 and tinted, and exactly one BarItem 2 tutorial event fires.
		Assert.Equal (1, Tab (bar, 2).Find ("inactive/Icon").GetComponent<Image> ().color.a);
		Assert.Equal (0, Tab (bar, 0).Find ("inactive/Icon").GetComponent<Image> ().color.a);
		Assert.Equal (new Vector3 (1.2f, 1.2f, 1.2f), Tab (bar, 2).Find ("TextMeshPro Text").localScale);
		Assert.Equal (new Color (1f, 0.61f, 0.39f), Tab (bar, 2).Find ("TextMeshPro Text").GetComponent<TMP_Text> ().color);
		Assert.Equal ("BarItem 2", EventManager.triggered.Single ());
		Assert.Equal (0, Tab (bar, 0).GetComponent<VerticalLayoutGroup> ().spacing);

		// Pressing the already selected tab fires no second event.
		Tab (bar, 2).GetComponent<UIButton> ().ExecuteClick ();
		Assert.Single (EventManager.triggered);

		bar.EnableOnlyButton (1);
		Assert.Equal (new[] { false, true, false, false, false }, Enumerable.Range (0, 5).Select (i => Tab (bar, i).GetComponent<UIButton> ().enabled));
		// Tab 0 is moved away first so the test can see EnableAllButtons put it back at zero.
		Tab (bar, 0).position = new Vector3 (5, 5, 0);
		bar.EnableAllButtons ();
		Assert.All (Enumerable.Range (0, 5), i => Assert.True (Tab (bar, i).GetComponent<UIButton> ().enabled));
		Assert.Equal (Vector3.zero, Tab (bar, 0).position);
	}

	[Fact]
	public void AFourThreeScreenFitsTheBar () {
		// At 1536 by 2048 the aspect ratio is 0.75, wider than 1080/1920 = 0.5625. For this shape
		// the bar tightens spacing to -10 and shrinks icons to 0.72. It also shortens and
		// re-pivots the background, sets the mask height to 166 and scales the Moves window to
		// 0.8.
		Screen.width = 1536;
		Screen.height = 2048;
		MenuBar bar = Menu ();
		Assert.Equal (-10, Tab (bar, 4).GetComponent<VerticalLayoutGroup> ().spacing);
		Assert.Equal (new Vector3 (0.72f, 0.72f, 0.72f), Tab (bar, 4).Find ("inactive").localScale);
		RectTransform background = (RectTransform)bar.transform.root.Find ("Background");
		Assert.Equal (new Vector2 (1734, -140), background.sizeDelta);
		Assert.Equal (new Vector2 (0, 0.35f), background.pivot);
		Assert.Equal (new Vector2 (0, 166), ((RectTransform)bar.transform.Find ("Menubar - Mask")).sizeDelta);
		Assert.Equal (new Vector3 (0.8f, 0.8f, 0.8f), GameObject.Find ("Screen - Moves").transform.Find ("Window").localScale);
	}

	[Fact]
	public void ThePointerPointsBesideItsTargetAndBobs () {
		// The pointer starts inactive to show that each Point call activates it. From the target
		// centre at (1, 2), it sits 1.5 above with rotation 90, 2.5 to the right with rotation 0,
		// and 1.8 below with rotation -90, in world units.
		Add<RectTransform> ("Canvas").localScale = new Vector3 (0.01f, 0.01f, 1);
		RectTransform target = Add<RectTransform> ("Target");
		target.sizeDelta = new Vector2 (200, 100);
		target.position = new Vector3 (1, 2, 0);
		Pointer pointer = Add<Pointer> ("Pointer");
		pointer.gameObject.SetActive (false);

		pointer.PointFromTop (target);
		Assert.True (pointer.gameObject.activeSelf);
		Assert.Equal (new Vector3 (1, 3.5f, 0), pointer.transform.position);
		Assert.Equal (90, pointer.transform.rotation.eulerAngles.z);
		pointer.PointFromRight (target);
		Assert.Equal (new Vector3 (3.5f, 2, 0), pointer.transform.position);
		Assert.Equal (0, pointer.transform.rotation.eulerAngles.z);
		pointer.PointFromBottom (target);
		Assert.Equal (0.2f, pointer.transform.position.y, 4);
		Assert.Equal (-90, pointer.transform.rotation.eulerAngles.z);
	}

	[Fact]
	public void SoundsAreLoadedAndPlayed () {
		AudioManager audio = Add<AudioManager> ("Audio");
		// With playRandom on, one start-up frame plays a looping music clip, here Fight, and fills
		// one clip list per SFX value.
		audio.playRandom = true;
		Frames (1);
		AudioSource music = audio.GetComponent<AudioSource> ();
		Assert.True (music.loop);
		Assert.Equal ("Fight", music.played.Single ().name);
		Assert.All (Enum.GetValues<SFX> (), sfx => Assert.Single (AudioManager.sounds[sfx]));

		AudioManager.Play (SFX.Fight_FallShort, 0);
		// Attack indices 0, 1 and 2 play Kick, Middle and Punch, recorded after FallShort in call
		// order.
		for (int attack = 0; attack < 3; attack++)
			AudioManager.PlayAttack (attack);
		Assert.Equal (new[] { "FallShort", "Kick", "Middle", "Punch" }, AudioManager.audioNormal.played.Select (c => c.name));
		var clip = new AudioClip { name = "Cheer" };
		// Asset clips play through their own source, and the same instance that was passed in is
		// played.
		AudioManager.PlayAsset (clip);
		Assert.Same (clip, AudioManager.audioAssets.played.Single ());
	}

	[Fact]
	public void TheFallShortSoundPlaysAtMostOnceIn02Seconds () {
		// The field is static, so it is reset here to stop an earlier test's value from carrying
		// over.
		AudioManager.fallShortSound = null;
		Add<AudioManager> ("Audio");
		Add<Game> ("Game");
		Frames (1);
		// Two calls in one frame and a third five frames later play the sound only once. After six
		// more frames it plays again.
		AudioManager.PlayFallShort ();
		AudioManager.PlayFallShort ();
		Frames (5);
		AudioManager.PlayFallShort ();
		Assert.Single (AudioManager.audioNormal.played);
		Frames (6);
		AudioManager.PlayFallShort ();
		Assert.Equal (2, AudioManager.audioNormal.played.Count);

		// The fight ends within 0.2 seconds: the next fight plays it again
		UnityEngine.Object.Destroy (GameObject.Find ("Game"));
		Add<Game> ("Game");
		AudioManager.PlayFallShort ();
		Assert.Equal (3, AudioManager.audioNormal.played.Count);
	}

	[Fact]
	public void RewardedAdsGoThroughTheAdService () {
		AdManager ads = Add<AdManager> ("Ads");
		// A second AdManager removes its own object, leaving a single instance.
		Add<AdManager> ("Ads 2");
		Assert.Null (GameObject.Find ("Ads 2"));
		bool? loaded = null, completed = null;
		AdManager.adLoadedEvent += value => loaded = value;
		AdManager.adCompletedEvent += value => completed = value;

		// Initialize reports a loaded video while the agent is available. With the agent
		// unavailable, no video is ready.
		ads.Initialize ();
		Assert.True (loaded);
		IronSource.Agent.available = false;
		ads.Initialize ();
		Assert.False (AdManager.isVideoReady ());
		IronSource.Agent.available = true;

		// A shown video reports completion one frame later and leaves the listener volume at 1. A
		// second show reports that no video is loaded.
		AdManager.ShowVideo ();
		Frames (1);
		Assert.True (completed);
		Assert.Equal (1, AudioListener.volume);
		AdManager.ShowVideo ();
		Assert.False (loaded);
		Assert.Equal (1, AudioListener.volume);

		// Focus changes are sent as messages. Losing focus pauses the ad agent, and regaining
		// focus resumes it.
		ads.gameObject.SendMessage ("OnApplicationFocus", false);
		Assert.True (IronSource.Agent.paused);
		ads.gameObject.SendMessage ("OnApplicationFocus", true);
		Assert.False (IronSource.Agent.paused);

		// GoToApp writes the store link to the console, so console output is captured and then
		// restored before the assertion.
		TextWriter console = Console.Out;
		var output = new StringWriter ();
		Console.SetOut (output);
		Application.identifier = "com.example.beans";
		AdManager.GoToApp ();
		Console.SetOut (console);
		Assert.Contains ("http://play.google.com/store/apps/details?id=com.example.beans", output.ToString ());
	}

	[Fact]
	public void AnalyticsEventsCarryTheirOwnParameters () {
		AnalyticsManager analytics = Add<AnalyticsManager> ("Analytics");
		Add<AnalyticsManager> ("Analytics 2");
		Assert.Null (GameObject.Find ("Analytics 2"));
		var sent = AnalyticsEvent.sent;

		// An empty view name sends no event.
		AnalyticsManager.FightNew ("");
		Assert.Empty (sent);
		AnalyticsManager.FightNew ("Leaderboard");
		Assert.Equal (new Dictionary<string, object> { { "View", "Leaderboard" } }, sent.Last ().data);
		// FightStart reports only the first selected item of each category.
		DBManager.selected["Hat"] = new List<string> { "hat_cap", "hat_crown" };
		DBManager.selected["Shirt"] = new List<string> { "shirt_cape" };
		AnalyticsManager.FightStart ();
		Assert.Equal (new Dictionary<string, object> { { "Hat", "hat_cap" }, { "Shirt", "shirt_cape" } }, sent.Last ().data);

		// On pause, the visited screens are reported as flags. Only Shop is true, the Arena visit
		// sets no reported key, and MusicOn follows the music preference set to false.
		AnalyticsManager.ScreenVisit ("03.Main Shop");
		AnalyticsManager.ScreenVisit ("03.Main Arena");
		PlayerPrefs.SetString (Data.musicPref, "false");
		analytics.gameObject.SendMessage ("OnApplicationPause", true);
		Assert.Equal ("ScreenVisit", sent.Last ().name);
		Assert.Equal (new Dictionary<string, object> { { "Fights", false }, { "Players", false }, { "Profile", false }, { "Shop", true }, { "Settings", false }, { "MusicOn", false } },
			sent.Last ().data);
	}

	[Fact]
	public void LevelsAndErrorMessages () {
		// 45 points is level 2, which starts at 30. The percentage array holds 15 points into the
		// level, 30 points needed and a ratio of 15/30 = 0.5.
		Assert.Equal (2, Data.GetLevel (45));
		Assert.Equal (new[] { 15f, 30f, 0.5f }, Data.GetLevelPercentage (45));
		// A known code also sends a level_fail event with the code as its level index. Across the
		// three lookups, exactly two events are sent.
		Assert.Equal ("You already challenged this player.", Data.GetError ("1012"));
		Assert.Equal (("level_fail", 1012), (AnalyticsEvent.sent.Last ().name, AnalyticsEvent.sent.Last ().data["level_index"]));
		Assert.Equal ("Unexpected server error.", Data.GetError (null));
		Assert.Equal ("", Data.GetError ("{}"));
		Assert.Equal (2, AnalyticsEvent.sent.Count);
	}

	[Fact]
	public void LevelThresholds () {
		// Scores below zero give level 0, 0 to 29 give level 1, 30 starts level 2, and 3510
		// reaches level 40, the maximum. At 3600 the bar reads 90 of 90, full.
		Assert.Equal (new[] { 0, 1, 1, 2, 39, 40 }, new[] { -1, 0, 29, 30, 3509, 3510 }.Select (Data.GetLevel));
		Assert.True (Data.isMaxLevel (40));
		Assert.Equal (new[] { 90f, 90f, 1f }, Data.GetLevelPercentage (3600));
		Assert.False (Data.isMaxLevel (39));
	}
}
