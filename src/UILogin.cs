using PlayFab;
using PlayFab.ClientModels;
using SIS;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The first scene: logs in with the device's id, then goes on to the nickname screen, or to the main
/// scene when the player has a name.
/// </summary>
public class UILogin : MonoBehaviour {

	void Start () {
		var request = new LoginWithCustomIDRequest () {
			CustomId = SystemInfo.deviceUniqueIdentifier,
			CreateAccount = true,
			InfoRequestParameters = new GetPlayerCombinedInfoRequestParams () { GetPlayerProfile = true, GetUserReadOnlyData = true }
		};
		PlayFabClientAPI.LoginWithCustomID (request, OnLogin, OnError);
	}

	void OnLogin (LoginResult result) {
		Data.loginResult = result.InfoResultPayload;
		PlayfabManager.userId = result.PlayFabId;

		PlayFabClientAPI.GetTime (new GetTimeRequest (), time => {
			PlayfabManager.lastServerTime = time.Time;

			PlayerProfileModel profile = result.InfoResultPayload.PlayerProfile;
			bool hasName = profile != null && !string.IsNullOrEmpty (profile.DisplayName);
			SceneManager.LoadSceneAsync (hasName ? Data.sceneMain : Data.sceneCreation);
		}, OnError);
	}

	void OnError (PlayFabError error) {
		Debug.Log ("Login failed: " + error.GenerateErrorReport ());
	}
}
