/*
 * Shared base for the tests: its static constructor hooks scene loading so every loaded scene is
 * built by Scenes.Build, and the scene named "loading" also gets a Loading component with a
 * CanvasGroup. The instance constructor then resets the static engine, server and manager state.
 * xUnit makes a new instance for each test, so this reset runs before every test. Helpers step the
 * player loop frame by frame, log in with a fresh random custom ID, open the main scene, and
 * assemble leaderboard rows from named child objects.
 */
using System;
using System.Linq;
using DoozyUI;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using SIS;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh player, with the example's scenes and the loading scene built as the
/// host builds them.
/// </summary>
public abstract class Fresh {

	/// <summary>
	/// A static constructor runs once, so each handler is added exactly once however many test
	/// instances are created. Adding them per instance would stack a duplicate handler for every
	/// test.
	/// </summary>
	static Fresh () {
		SceneManager.sceneLoaded += Scenes.Build;
		// Only the loading scene gets a Loading object. Its canvas field is filled by hand because
		// the fade test reads alpha and raycast blocking from that CanvasGroup.
		SceneManager.sceneLoaded += (scene, mode) => {
			if (scene.name != "loading")
				return;
			Loading loading = Add<Loading> ("Loading");
			loading.canvas = loading.gameObject.AddComponent<CanvasGroup> ();
		};
	}

	/// <summary>
	/// This clears every static store an earlier test could have filled: recorded server calls, the
	/// fight list, the login result, item selections, triggered tutorial events, sent analytics,
	/// menu and combat selection, and ad flags. The screen goes back to 1080 by 1920, which the
	/// layout tests use as the base size.
	/// </summary>
	protected Fresh () {
		PlayerLoop.Reset ();
		Data.fightList.Clear ();
		Data.loginResult = null;
		PlayFabClientAPI.current = null;
		PlayFabClientAPI.executed.Clear ();
		// By default any server request gets an empty JsonObject back. A test can replace this
		// delegate to script a reply.
		PlayFabClientAPI.server = request => new JsonObject ();
		DBManager.selected.Clear ();
		TutorialDesigner.EventManager.triggered.Clear ();
		UnityEngine.Analytics.AnalyticsEvent.sent.Clear ();
		CombatUI.selectedEntry = null;
		CombatUI.selectedUserId = null;
		MenuBar.currentItem = 0;
		Screen.width = 1080;
		Screen.height = 1920;
		AdManager.isInitialized = false;
		IronSource.Agent.available = IronSource.Agent.playerSkips = false;
	}

	protected static string ActiveScene => SceneManager.GetActiveScene ().name;

	/// <summary>
	/// Last throws on an empty sequence, so use this only after at least one cloud script call has
	/// been recorded.
	/// </summary>
	protected static ExecuteCloudScriptRequest LastCall => PlayFabClientAPI.executed.Last ();

	/// <summary>
	/// Each frame is one PlayerLoop.RunFrame call. Tests count frames to bring coroutines and fades
	/// to known points.
	/// </summary>
	protected static void Frames (int count) {
		for (int i = 0; i < count; i++)
			PlayerLoop.RunFrame ();
	}

	protected static T Add<T> (string name, Component parent = null) where T : Component => Scenes.Add<T> (name, parent?.transform);

	/// <summary>
	/// A new GUID gives a new player each time, so no account state carries over from an earlier
	/// login.
	/// </summary>
	protected static void LogIn () =>
		PlayFabClientAPI.LoginWithCustomID (new LoginWithCustomIDRequest { CustomId = Guid.NewGuid ().ToString () }, r => { }, e => { });

	// A logged-in player on the main scene, as the example builds it.
	protected static void MainScene () {
		// The load is only started here. One frame is run so it can complete before the caller
		// goes on.
		LogIn ();
		SceneManager.LoadSceneAsync (Data.sceneMain);
		Frames (1);
	}

	protected static UIElement Window => GameObject.Find ("Window - Loading").GetComponent<UIElement> ();
	protected static string WindowText => GameObject.Find ("Message").GetComponent<TMP_Text> ().text;

	/// <summary>
	/// Fills every field a row reads. It creates six status objects and six background colours
	/// whose red part rises by 0.1 per index (0, 0.1 … 0.5). A BoardEntry row also gets background,
	/// stats and online/offline images.
	/// </summary>
	protected static T Row<T> () where T : DataEntry {
		T row = Add<T> ("Row");
		row.gameObject.AddComponent<UIButton> ();
		row.playerName = Add<TextMeshProUGUI> ("Name", row);
		row.playerLevel = Add<TextMeshProUGUI> ("Level", row);
		row.rank = Add<TextMeshProUGUI> ("Rank", row);
		row.lastDate = Add<TextMeshProUGUI> ("Date", row);
		row.status = Enumerable.Range (0, 6).Select (i => Add<Transform> ("Status " + i, row).gameObject).ToArray ();
		row.statusBackgroundImage = Add<Image> ("Status", row);
		row.statusBackgroundColors = Enumerable.Range (0, 6).Select (i => new Color (i / 10f, 0, 0)).ToArray ();
		if (row is BoardEntry board) {
			board.backgroundImage = Add<Image> ("Background", row);
			board.stats = Add<TextMeshProUGUI> ("Stats", row);
			board.online = Add<Image> ("Online", row);
			board.offline = Add<Image> ("Offline", row);
		}
		return row;
	}
}
