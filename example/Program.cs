// The host's part, which Unity plays in the game: it builds each scene's objects when the scene loads
// (scenes are not written) with their Inspector fields set, runs frames, and types and clicks as a
// player would. It starts at the login scene, types a nickname, and reaches the main scene.
using System;
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program {

	public static int Main () {
		SceneManager.sceneLoaded += Scenes.Build;
		SceneManager.LoadSceneAsync (Data.sceneLogin);

		bool typed = false;
		for (int frame = 0; frame < 500 && SceneManager.GetActiveScene ().name != Data.sceneMain; frame++) {
			PlayerLoop.RunFrame ();
			if (!typed && SceneManager.GetActiveScene ().name == Data.sceneCreation) {
				UICreation creation = GameObject.Find ("Creation").GetComponent<UICreation> ();
				foreach (char key in "Bean Fighter")
					creation.OnNameTextChanged (creation.nameText.text + key);
				Console.WriteLine ("Host: typed the nickname " + creation.nameText.text);
				GameObject.Find ("Button - Play").GetComponent<UIButton> ().ExecuteClick ();
				typed = true;
			}
		}
		// The main scene's first frame
		PlayerLoop.RunFrame ();

		bool reached = SceneManager.GetActiveScene ().name == Data.sceneMain;
		Console.WriteLine (reached ? "Host: reached " + Data.sceneMain : "Host: did not reach " + Data.sceneMain);
		return reached ? 0 : 1;
	}
}

/// <summary>
/// The objects of 01.Login, 02.Creation and 03.Main that their scripts use.
/// </summary>
public static class Scenes {

	public static void Build (Scene scene, LoadSceneMode mode) {
		Console.WriteLine ("Host: scene " + scene.name + " loaded");
		switch (scene.name) {
			case Data.sceneLogin:
				Add<UILogin> ("Login");
				break;
			case Data.sceneCreation:
				Element ("Loading").Show ();
				UICreation creation = Add<UICreation> ("Creation");
				creation.nameText = Add<TMP_InputField> ("Name", creation.transform);
				creation.errorText = Add<TextMeshProUGUI> ("Error", creation.transform);
				creation.errorWindow = Element ("Error");
				Add<UIButton> ("Button - Play", creation.transform).OnClick.AddListener (creation.Submit);
				Add<UIButton> ("Button - Back", creation.transform).OnClick.AddListener (creation.Back);
				break;
			case Data.sceneMain:
				Add<AdManager> ("AdManager");
				UIMain main = Add<UIMain> ("Main");
				main.audioSource = main.gameObject.AddComponent<AudioSource> ();
				UIWindowLoading window = Element ("Window - Loading").gameObject.AddComponent<UIWindowLoading> ();
				window.message = Add<TextMeshProUGUI> ("Message", window.transform);
				window.spinner = Add<Transform> ("Spinner", window.transform).gameObject;
				UIButton close = Add<UIButton> ("Button - Close", window.transform);
				close.OnClick.AddListener (UIWindowLoading.Hide);
				window.closeButton = close.gameObject;
				break;
		}
	}

	public static T Add<T> (string name, Transform parent = null) where T : Component {
		var go = new GameObject (name);
		go.transform.SetParent (parent, false);
		return go.GetComponent<T> () ?? go.AddComponent<T> ();
	}

	static UIElement Element (string name) {
		UIElement element = Add<UIElement> (name);
		element.elementName = name;
		element.elementCategory = "Beans";
		return element;
	}
}
