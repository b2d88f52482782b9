/*
 * Checks a nickname typed on a creation screen, sends it uppercased to PlayFab as the title
 * display name, and loads the main scene when that succeeds; Back returns to the login scene.
 * OnNameTextChanged normalizes the field as the player types, so Submit sees text that is already
 * uppercased. Both scene changes go through LoadAsync, and the "Beans" loading element is shown
 * before either one starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;
using TMPro;
using Crosstales.BWF;
using Crosstales.BWF.Data;
using Crosstales.BWF.Manager;
using DoozyUI;
using PlayFab;
using UnityEngine.SceneManagement;

public class UICreation : MonoBehaviour {

    public TMP_InputField nameText;
    public TextMeshProUGUI errorText;
    public UIElement errorWindow;
	
    public void Start()
    {
        UIManager.HideUiElement("Loading", "Beans");
    }

    public void Submit()
    {
        // Only one trailing space is removed, which is enough because OnNameTextChanged keeps at
        // most one trailing space.
        if (nameText.text.EndsWith(" "))
        {
            nameText.text = nameText.text.Remove(nameText.text.Length - 1);
        }

        if (string.IsNullOrEmpty(nameText.text))
        {
            errorText.text = "Please enter a nickname.";
            errorWindow.Show();
            return;
        }

        // The exact "DEVELOPER" match also catches lowercase input, because typed text has already
        // been uppercased.
        if (BadWordManager.Contains(nameText.text) || nameText.text == "DEVELOPER" || nameText.text.StartsWith("[BOT]"))
        {
            errorText.text = "Please choose a different name.";
            errorWindow.Show();
            return;
        }

        UIManager.ShowUiElement("Loading", "Beans");

        var request = new UpdateUserTitleDisplayNameRequest()
        {
            DisplayName = nameText.text.ToUpper()
        };

        PlayFabClientAPI.UpdateUserTitleDisplayName(request,
            result =>
            {
                // When login returned no profile, a local one is made so the profile is non-null
                // afterwards. An existing profile's DisplayName is left unchanged.
                if (Data.loginResult.PlayerProfile == null)
                    Data.loginResult.PlayerProfile = new PlayerProfileModel() {DisplayName = nameText.text};

                StartCoroutine(LoadAsync(Data.sceneMain));
            },
            error =>
            {
                // Hiding the loading element lets the player edit the name and try again.
                UIManager.HideUiElement("Loading", "Beans");
                errorText.text = "Sorry, " + error.Error + ".\nChoose a different name.";
                errorWindow.Show();
            }
        );
    }

    public void OnNameTextChanged(string txt)
    {
        // A lone leading space is cleared, so the field cannot begin with a space.
        if (txt.Length == 1 && txt == " ")
        {
            txt = string.Empty;
        }

        // Two trailing spaces collapse to one; for example, "AB  " becomes "AB ".
        if (txt.EndsWith("  "))
        {
            txt = txt.Remove(txt.Length - 1);
        }

        nameText.text = txt.ToUpper();
    }

    public void Back()
    {
        UIManager.ShowUiElement("Loading", "Beans");
        StartCoroutine(LoadAsync(Data.sceneLogin));
    }

    private IEnumerator LoadAsync(string sceneName)
    {
        // The one-second wait comes before the load begins.
        yield return new WaitForSeconds(1);
        var asyncLoad = SceneManager.LoadSceneAsync(sceneName);
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }
}
