using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loading scene: fades in, swaps the scene, fades out, then unloads itself.
/// </summary>
public class Loading : MonoBehaviour {

	public CanvasGroup canvas;
	/// <summary>
	/// Holds the running fade; it is set back to null when the fade ends, and waitForLoad polls for
	/// that.
	/// </summary>
	IEnumerator fade;

	public static AsyncOperation loadingOperation;
	public static string currentScene;
	public static string nextScene;
	public static bool landscape;

	// Use this for initialization
	void Start () {
		fade = Fade (0f, 1f);
		StartCoroutine (fade);
		StartCoroutine (waitForLoad (nextScene));
	}	
	
	IEnumerator Fade(float from, float to) {

		// Block raycasts so that clicking won't do anything while fading
		if (to > 0f)
			canvas.blocksRaycasts = true;
		
		float t = 0f;
		float duration = .5f;

		while(t < duration) {
			t += Time.deltaTime;
			canvas.alpha = Mathf.Lerp (from, to, t / duration);

			yield return null;
		}

		fade = null;

		// Set raycasts so that menu will be clickable
		if (to == 0f)
			canvas.blocksRaycasts = false;
	}

	public IEnumerator waitForLoad(string name) {
		
		while (fade != null) {
			yield return null;
		}

		// Unload the previous scene
		SceneManager.UnloadSceneAsync(currentScene);

		// Unity holds progress at 0.9 while allowSceneActivation is false, so the loop below waits
		// for that value.
		AsyncOperation asyncLoad = SceneManager.LoadSceneAsync (name, LoadSceneMode.Additive);
		asyncLoad.allowSceneActivation = false;

		// Wait until the SceneManager finished loading the scene
		while (asyncLoad.progress < 0.9f) {			
			yield return null;
		}

		// Let the scene activate
		asyncLoad.allowSceneActivation = true;
		yield return asyncLoad;

		// Setup the new scene
		SceneManager.SetActiveScene (SceneManager.GetSceneByName (name));
		// Made active first so GetActiveScene reports it next time PrepareLoadingScreen runs.
		fade = Fade (1f, 0f);
		StartCoroutine (fade);

		while (fade != null) {
			yield return null;
		}

		// Unload loading screen
		SceneManager.UnloadSceneAsync("loading");
	}

	/// <summary>
	/// Must run before LoadAsyncScene, which releases the held loadingOperation. If the loading
	/// scene is active, nextScene is the one to unload.
	/// </summary>
	public static void PrepareLoadingScreen() {

		// Determine current _scene_ (not loading screen)
		currentScene = SceneManager.GetActiveScene().name;

		// Set default value to avoid unloading issues
		if (currentScene == "loading")
			currentScene = nextScene;

		// Load loading screen
		loadingOperation = SceneManager.LoadSceneAsync("loading", LoadSceneMode.Additive);
		loadingOperation.allowSceneActivation = false;
	}

	public static void LoadAsyncScene(string name) {
		// "Arena_landscape" gives nextScene "Arena" and landscape true; "Arena" gives landscape
		// false.
		nextScene = name.Split ('_') [0];

		if (name.Split ('_').Length > 1 && name.Split ('_') [1] == "landscape")
			landscape = true;
		else
			landscape = false;
		
		loadingOperation.allowSceneActivation = true;
	}
}
