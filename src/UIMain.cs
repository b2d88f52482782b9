using System;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;

/// <summary>
/// The main scene. Each fight call runs the game's server function of the same name; its answer goes
/// through Data.GetError, and an error is shown in the loading window.
/// </summary>
public class UIMain : MonoBehaviour {

	public AudioSource audioSource;

	static UIMain instance;

	void Awake () {
		instance = this;
	}

	void Start () {
		// Ads are shown for finished fights only once the ad service is initialized
		if (AdManager.GetInstance () != null)
			AdManager.GetInstance ().Initialize ();
	}

	public static UIMain GetInstance () {
		return instance;
	}

	public static void SendFight (string userId) {
		CallFight ("SendFight", userId, true, result => Data.fightList[userId] = string.Empty);
	}

	public static void AcceptFight (string userId) {
		Loading.PrepareLoadingScreen ();
		CallFight ("AcceptFight", userId, true, StartFight);
	}

	/// <summary>
	/// The tutorial's fight against the fake row: no server, the moves go straight to the game.
	/// </summary>
	public static void AcceptFakeFight () {
		Loading.PrepareLoadingScreen ();
		StartFight (new JsonObject () { { "Moves", Game.beanSettings.order } });
	}

	public static void WatchFight (string userId) {
		Loading.PrepareLoadingScreen ();
		CallFight ("WatchFight", userId, false, StartFight);
	}

	public static void DeclineFight (string userId) {
		CallFight ("DeclineFight", userId, false, result => Data.fightList.Remove (userId));
	}

	public static void RemoveFight (string userId) {
		CallFight ("RemoveFight", userId, false, result => Data.fightList.Remove (userId));
	}

	/// <summary>
	/// Saves the character, and keeps the "Char" record that DesignerUI.Init reads in step.
	/// </summary>
	public static void SetChar (JsonObject character) {
		Execute ("SetChar", character, result =>
			Data.loginResult.UserReadOnlyData["Char"] = new UserDataRecord () { Value = JsonWrapper.SerializeObject (character) });
	}

	static void StartFight (object result) {
		Data.battleData = (JsonObject)result;
		Loading.LoadAsyncScene (Data.sceneGame);
	}

	static void CallFight (string functionName, string userId, bool withMoves, Action<object> onSuccess) {
		JsonObject parameter = new JsonObject () { { "Opponent", userId } };
		if (withMoves)
			parameter.Add ("Moves", Game.beanSettings.order);

		UIWindowLoading.Show (string.Empty, true);
		Execute (functionName, parameter, result => {
			UIWindowLoading.Hide ();
			onSuccess (result);
		});
	}

	static void Execute (string functionName, object parameter, Action<object> onSuccess) {
		var request = new ExecuteCloudScriptRequest () { FunctionName = functionName, FunctionParameter = parameter };
		PlayFabClientAPI.ExecuteCloudScript (request,
			result => {
				string error = Data.GetError (result.FunctionResult);
				if (string.IsNullOrEmpty (error))
					onSuccess (result.FunctionResult);
				else
					UIWindowLoading.Show (error, false);
			},
			// A failed call is the unexpected server error
			error => UIWindowLoading.Show (Data.GetError (null), false));
	}
}
