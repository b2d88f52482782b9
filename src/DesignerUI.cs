using PlayFab.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Anima2D;
using SIS;

public class DesignerUI : MonoBehaviour {

	public GameObject beanGO;
	public ChangeColor colorChanger;
	public TMP_InputField quoteField;
	bool isInitialized;

	void Start() {
		StartCoroutine (Init ());
	}

	/// <summary>
	/// Applies the saved character (colour, outfit, quote) from the read-only "Char" data.
	/// </summary>
	public IEnumerator Init() {
		// Without a login result isInitialized stays false, so OnEnable never reapplies the
		// selection and OnDisable saves nothing.
		if (Data.loginResult == null)
			yield break;

		// The data to be accessed
		// A new player has no "Char" record yet, and keeps the defaults.
		PlayFab.ClientModels.UserDataRecord saved;
		Data.loginResult.UserReadOnlyData.TryGetValue("Char", out saved);
		JsonObject data = saved == null ? null : (JsonObject)JsonWrapper.DeserializeObject(saved.Value);

		if (data == null)
			data = new JsonObject ();

		// Each part sits in its own try, so a missing key only skips that part and leaves its
		// default.
		try {
			Color newColor = Color.white; // Set default color for fallback
			ColorUtility.TryParseHtmlString("#"+data["Color"].ToString(), out newColor);
			colorChanger.lastColor = newColor;
			colorChanger.GetLastColor();
		} catch (Exception) {
		}

		// Necessary to prevent animation not being found due to lag
		if (!gameObject.activeInHierarchy)
			yield break;

		// Waits one frame only when there is an outfit to apply.
		if (data.ContainsKey ("Outfit"))
			yield return new WaitForEndOfFrame ();

		try {
			JsonArray outfit = (JsonArray)data ["Outfit"];
			for (int i = 0; i < outfit.Count; i++) {
				ShopManager.SetToSelected (ShopManager.GetIAPItem (outfit [i].ToString ()));
				ShopManager.GetInstance().Refresh(outfit [i].ToString ());
			}

		} catch (Exception) {
		}

		try {			
			quoteField.text = data ["Quote"].ToString();
		} catch (Exception) {
		}

		// Set only when Init runs to the end.
		isInitialized = true;
		yield return null;
	}

	void OnEnable() {
		if (!isInitialized)
			return;

		Dictionary<string, List<string>> select = DBManager.GetAllSelected ();
		IAPItem item = null;

		foreach (string group in select.Keys) {
			// No toggles are present for the sprite win animation so just skip
			if (group == "WinAnim")
				continue;

			for (int i = 0; i < select [group].Count; i++) {
				item = ShopManager.GetIAPItem (select [group] [i]);
				if (item != null)
					item.GetComponent<ItemPicker> ().OnToggleChanged (true);
			}
		}
	}

	public void OnQuoteTextChanged(string text) {
		quoteField.text = Crosstales.BWF.BWFManager.ReplaceAll(text, Crosstales.BWF.Model.ManagerMask.BadWord);
	}

	/// <summary>
	/// Also removes every item worn on beanGO; callers get the data and an emptied character.
	/// </summary>
	public JsonObject GetChar() {
		// Destroy all items in the holders
		ItemHolder[] holders = beanGO.GetComponentsInChildren<ItemHolder> ();
		for (int i = 0; i < holders.Length; i++) {
			Transform oldItem = holders [i].transform.Find ("Item");
			if (oldItem != null)
				Destroy (oldItem.gameObject);
		}

		// Get all outfits
		Dictionary<string, List<string>> select = DBManager.GetAllSelected ();
		JsonArray outfit = new JsonArray ();
		foreach (string group in select.Keys) {
			// Only the first selected item of each group is saved.
			outfit.Add (select [group][0]);
		}

		return new JsonObject () {
			{"Color", ColorUtility.ToHtmlStringRGB(colorChanger.body.color)},
			{"Outfit", outfit},
			{"Quote", quoteField.text}
		};
	}

	/// <summary>
	/// Saves on every disable once Init has put the saved character on, including when the object is
	/// torn down. Before that, saving would overwrite it.
	/// </summary>
	private void OnDisable() {
		if (!isInitialized)
			return;

		// Save character
		UIMain.SetChar(GetChar ());
	}
}
