/*
 * Fills a detail panel for the fight entry selected in CombatUI, picking the status text and
 * visible buttons from the entry's type. The button handlers act on that same selected entry.
 * OnHide clears the text and deactivates every button, so OnShow only needs to activate buttons.
 */
using TMPro;
using UnityEngine;

public class UIEntryMenu : MonoBehaviour {

    public TextMeshProUGUI playerName;
	public TextMeshProUGUI statusText;
	public GameObject[] buttons;
	
	public void OnShow()
	{
		playerName.text = CombatUI.selectedEntry.playerName.text;
		FightEntry entry = CombatUI.selectedEntry as FightEntry;
		// A type outside 0 to 3 leaves the status text empty and all buttons hidden.
		switch (entry.type)
		{
			case 0: // sent
				statusText.text = "Invitation sent.";
				buttons[0].SetActive(true);
				break;
			case 1: // received
				statusText.text = "Invitation received.";
				buttons[1].SetActive(true);
				buttons[2].SetActive(true);
				break;
			case 2: // declined
				statusText.text = "Fight declined.";
				buttons[0].SetActive(true);
				break;
			case 3: // finished
				statusText.text = "Fight finished!";
				buttons[3].SetActive(true);
				break;
		}
	}

	public void Decline()
	{
		UIMain.DeclineFight(CombatUI.selectedEntry.playerId);
	}
	
	public void Remove()
	{
		UIMain.RemoveFight(CombatUI.selectedEntry.playerId);
	}
	
	public void Watch()
	{
		CombatUI.selectedEntry.Submit();
	}

	public void OnHide()
	{
		playerName.text = string.Empty;
		statusText.text = string.Empty;
		foreach (GameObject button in buttons)
		{
			button.SetActive(false);
		}
	}
}
