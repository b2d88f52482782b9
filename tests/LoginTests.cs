/*
 * Tests of the login path. A device with a new identifier starts on the login scene, lands on the
 * creation scene, and types a nickname that is capitalised and checked before it is sent. A player
 * that already has a display name goes straight to the main scene. Other tests cover server
 * refusals shown in the error window, going back to login, and the loading screen fading between
 * scenes while tracking landscape orientation.
 */
using System;
using DoozyUI;
using PlayFab;
using PlayFab.ClientModels;
using SIS;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LoginTests : Fresh {

	/// <summary>
	/// The tests assert the chosen scene right after these two frames, so login and the following
	/// scene switch must finish within them.
	/// </summary>
	static void StartGame () {
		SceneManager.LoadSceneAsync (Data.sceneLogin);
		Frames (2);
	}

	/// <summary>
	/// A new device identifier logs in a new player with no name, which leads to the creation
	/// scene. One extra frame lets that scene build its Creation object.
	/// </summary>
	static UICreation CreationScreen () {
		SystemInfo.deviceUniqueIdentifier = Guid.NewGuid ().ToString ();
		StartGame ();
		Frames (1);
		return GameObject.Find ("Creation").GetComponent<UICreation> ();
	}

	static bool LoadingShown => GameObject.Find ("Loading").GetComponent<UIElement> ().visible;

	[Fact]
	public void NewPlayerChoosesANameAndAPlayerWithANameGoesToMain () {
		SystemInfo.deviceUniqueIdentifier = Guid.NewGuid ().ToString ();
		StartGame ();
		Assert.Equal (Data.sceneCreation, ActiveScene);
		Assert.Equal (PlayFabClientAPI.current.id, PlayfabManager.userId);
		Assert.NotNull (Data.loginResult.UserReadOnlyData);
		Assert.InRange ((DateTime.UtcNow - PlayfabManager.lastServerTime).TotalMinutes, 0, 1);

		// Once the fake server holds a display name for the current player, the next start skips
		// creation and goes to main.
		PlayFabClientAPI.UpdateUserTitleDisplayName (new UpdateUserTitleDisplayNameRequest { DisplayName = "ACE" }, r => { }, e => { });
		StartGame ();
		Assert.Equal (Data.sceneMain, ActiveScene);
		Assert.Equal ("ACE", Data.loginResult.PlayerProfile.DisplayName);
	}

	[Fact]
	public void NicknameIsTypedInCapitalsCheckedAndSaved () {
		UICreation creation = CreationScreen ();
		Assert.False (LoadingShown);

		// Input is upper-cased, leading spaces are dropped and runs of spaces are collapsed: " "
		// gives "" and "be  " gives "BE " with one trailing space.
		creation.OnNameTextChanged (" ");
		Assert.Equal ("", creation.nameText.text);
		creation.OnNameTextChanged ("be  ");
		Assert.Equal ("BE ", creation.nameText.text);

		creation.nameText.text = " ";
		creation.Submit ();
		Assert.Equal ("Please enter a nickname.", creation.errorText.text);
		Assert.True (creation.errorWindow.visible);
		// Reserved or blocked words are refused on the client. The error text is cleared before
		// each pass so every name checks its own message.
		foreach (string bad in new[] { "DEVELOPER", "[BOT]BEAN", "BIG IDIOT" }) {
			creation.errorText.text = "";
			creation.nameText.text = bad;
			creation.Submit ();
			Assert.Equal ("Please choose a different name.", creation.errorText.text);
		}

		// The text becomes "BEAN " while typing, and the trailing space is trimmed on submit, so
		// BEAN is saved.
		creation.OnNameTextChanged ("bean ");
		creation.Submit ();
		Assert.True (LoadingShown);
		Assert.Equal ("BEAN", PlayFabClientAPI.current.displayName);
		// After 40 frames the fade is still on the creation scene; after 60 frames the main scene
		// is active.
		Frames (40);
		Assert.Equal (Data.sceneCreation, ActiveScene);
		Frames (20);
		Assert.Equal (Data.sceneMain, ActiveScene);
	}

	[Fact]
	public void RefusedNameIsShownAndBackGoesToLogin () {
		UICreation creation = CreationScreen ();
		// The first player takes the name TAKEN, then a second new device reaches creation and
		// asks for the same name.
		PlayFabClientAPI.UpdateUserTitleDisplayName (new UpdateUserTitleDisplayNameRequest { DisplayName = "TAKEN" }, r => { }, e => { });
		creation = CreationScreen ();

		creation.nameText.text = "TAKEN";
		creation.Submit ();
		Assert.False (LoadingShown);
		// Server error codes are shown in the error window. The loading screen stays hidden, and
		// no name is stored for the player.
		Assert.Equal ("Sorry, NameNotAvailable.\nChoose a different name.", creation.errorText.text);
		creation.nameText.text = "AB";
		creation.Submit ();
		Assert.Equal ("Sorry, InvalidParams.\nChoose a different name.", creation.errorText.text);
		Assert.Null (PlayFabClientAPI.current.displayName);

		creation.Back ();
		Assert.True (LoadingShown);
		// Back shows the loading screen, and 52 frames later the login scene is loaded again.
		Frames (52);
		Assert.True (SceneManager.GetSceneByName (Data.sceneLogin).isLoaded);
	}

	[Fact]
	public void LoadingScreenFadesBetweenScenes () {
		SceneManager.LoadSceneAsync (Data.sceneMain);
		Frames (1);
		Loading.PrepareLoadingScreen ();
		// Loading a scene by this landscape name sets Loading.landscape. After 10 frames the
		// canvas is part-way through fading in and blocks input.
		Loading.LoadAsyncScene ("04.Game_landscape");
		Frames (10);
		CanvasGroup canvas = GameObject.Find ("Loading").GetComponent<CanvasGroup> ();
		Assert.InRange (canvas.alpha, 0.2f, 0.8f);
		Assert.True (canvas.blocksRaycasts);

		// By 100 frames the game scene is active and both the main and loading scenes are
		// unloaded. The canvas is transparent again and lets input through.
		Frames (100);
		Assert.Equal (Data.sceneGame, ActiveScene);
		Assert.True (Loading.landscape);
		Assert.False (SceneManager.GetSceneByName (Data.sceneMain).isLoaded);
		Assert.False (SceneManager.GetSceneByName ("loading").isLoaded);
		Assert.Equal (0, canvas.alpha);
		Assert.False (canvas.blocksRaycasts);

		// Loading the game scene by its own name clears landscape again.
		Loading.PrepareLoadingScreen ();
		Loading.LoadAsyncScene (Data.sceneGame);
		Assert.False (Loading.landscape);
	}
}
