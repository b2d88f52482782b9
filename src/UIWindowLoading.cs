using UnityEngine;
using DoozyUI;
using TMPro;

/// <summary>
/// The loading and message window: a spinner while loading, else a button that closes it.
/// </summary>
public class UIWindowLoading : MonoBehaviour {

	public TextMeshProUGUI message;
	public GameObject spinner;
	public GameObject closeButton;

	static UIWindowLoading instance;

	void Awake () {
		instance = this;
	}

	public static void Show (string text, bool loading) {
		instance.message.text = text;
		instance.spinner.SetActive (loading);
		instance.closeButton.SetActive (!loading);
		instance.GetComponent<UIElement> ().Show ();
	}

	public static void Hide () {
		instance.GetComponent<UIElement> ().Hide ();
	}
}
