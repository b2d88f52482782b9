using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DoozyUI;
using TMPro;

/// <summary>
/// Six move buttons fill moveList; slot values are -1 (empty) or 0, 1, 2, which match the "low",
/// "middle" and "high" sprites.
/// </summary>
public class CombatUI : MonoBehaviour {

	public static DataEntry selectedEntry;
	public static string selectedUserId;
	public UIElement attackPanel;
	public UIElement fightButton;
	public TMP_Text enemyName;
	public TextMeshProUGUI title;

	public List<UIButton> moveButtons;
	int[] moveList;
	int currentMoveButton = -1;

	public void Appear() {
		ResetAll ();

		// Click the first button, showing the attack caption
		moveButtons[0].ExecuteClick(false);
		SetCaption (0);

		if (selectedEntry != null)
			enemyName.text = selectedEntry.playerName.text;
		else
			enemyName.text = string.Empty;

		// Trigger tutorial event for thinking screen
		TutorialDesigner.EventManager.TriggerEvent ("MoveScreen");
	}

	public void Confirm() {
		// Arrange the moves in the right order, based on the screen's visual layout
		List<int> moves = new List<int> ();
		// Interleaves the two halves: moveList {a0,a1,a2,d0,d1,d2} becomes {a0,d0,a1,d1,a2,d2}.
		for (int i = 0; i < 3; i++) {
			// The attacks are always first, then the defenses
			moves.Add (moveList[i]);
			moves.Add (moveList[i + 3]);
		}

		// Always six entries, because the loop adds exactly two per pass over three passes.
		Game.beanSettings.order = new int[6];
		moves.CopyTo (Game.beanSettings.order);

		// Send the fight if no data entry exists and userId is provided (i.e. friend list)
		if (selectedEntry == null && !string.IsNullOrEmpty(selectedUserId)) {
			UIMain.SendFight (selectedUserId);
			// Cleared so a later Confirm doesn't send another fight to the same user.
			selectedUserId = string.Empty;
		} else if (selectedEntry != null) {
			selectedEntry.Submit ();

			// Trigger tutorial event for fighting
			TutorialDesigner.EventManager.TriggerEvent ("ConfirmFight");
		}
	}

	public void PressAttackButton(int value) {
		// -1 means no move button is chosen, so move presses are ignored until one is.
		if (currentMoveButton < 0)
			return;

		// Set the move icon of the currently selected UIButton
		SetMoveSprite(moveButtons[currentMoveButton].transform, currentMoveButton < 3 ^ MenuBar.currentItem == 0, value);
		moveList[currentMoveButton] = value;

		// Find out if all moves added
		bool finished = IsMoveListComplete ();

		// Move on to next button automatically unless all moves added
		if (currentMoveButton < 5 && !finished)
			StartCoroutine(ClickButton (currentMoveButton + 1));
		else {
			// Reached on the last slot (index 5) or once every slot is filled; all buttons become
			// clickable again so moves can be changed.
			foreach (UIButton b in moveButtons)
				b.EnableButton ();

			// Change caption
			title.SetText ("CHANGE OR FIGHT!");
		}

		// Until another button is pressed, further move presses do nothing.
		currentMoveButton = -1;

		// Show fight button if all moves added
		if (finished) {
			fightButton.Show(false);
		}

		// Trigger tutorial event for button pressed
		TutorialDesigner.EventManager.TriggerEvent ("MoveButton");
	}

	IEnumerator ClickButton(int index) {
		// Short pause before the next slot opens by itself.
		yield return new WaitForSeconds (0.3f);
		moveButtons [index].ExecuteClick (true);
		SetCaption (index);
	}

	void SetCaption(int buttonIndex) {
		// The caption comes from the wrapper's name, not the index, so it stays right after
		// ResetAll rotates the list.
		if (moveButtons[buttonIndex].transform.parent.name.Contains ("Attack"))
			title.SetText ("ATTACK");
		else
			title.SetText ("DEFENSE");
	}

	public void PressMoveButton(UIButton uib) {
		// A button missing from the list gives -1: every button is disabled and move presses are
		// ignored.
		int index = moveButtons.IndexOf (uib);
		currentMoveButton = index;

		// Set it so only the currently pressed button is clickable.
		for(int i = 0; i < moveButtons.Count; i++) {
			if (i == index) {
				moveButtons[i].EnableButton ();

				// Set the position of the attack panel based on the button wrapper
				attackPanel.customStartAnchoredPosition = moveButtons[i].transform.parent.GetComponent<RectTransform>().anchoredPosition;

			} else
				moveButtons[i].DisableButton ();
		}
	}

	void SetMoveSprite(Transform sprite, bool attack, int move) {
		// Hide the placeholder sprites
		sprite.Find ("empty").gameObject.SetActive (false);
		sprite.Find ("shape").gameObject.SetActive (false);

		// Show the full sprite
		sprite.Find ("full").gameObject.SetActive (true);

		// Activate one move sprite on top
		sprite.Find ("low").gameObject.SetActive (move == 0);
		sprite.Find ("middle").gameObject.SetActive (move == 1);
		sprite.Find ("high").gameObject.SetActive (move == 2);
	}

	bool IsMoveListComplete() {
		bool finished = true;
		foreach (int i in moveList) {
			if (i == -1) {
				finished = false;
				break;
			}
		}

		return finished;
	}

	/// <summary>
	/// Indices follow the sorted buttonName order, so renaming buttons changes which slot each one
	/// fills.
	/// </summary>
	public void ResetAll() {
		// Order UIs based on their button name
		moveButtons.Sort (delegate(UIButton x, UIButton y) {
			return x.buttonName.CompareTo(y.buttonName);
		});

		// Set up the proper move list order
		if (MenuBar.currentItem == 0 && selectedEntry != null) {
			// Moves the first three to the end, e.g. [A,B,C,D,E,F] becomes [D,E,F,A,B,C], only on
			// menu tab 0 with an entry selected.
			List<UIButton> temp = moveButtons.GetRange (0, 3);
			moveButtons.RemoveRange(0,3);
			moveButtons.AddRange (temp);
		}

		// Reset the list of attacks/defenses
		moveList = new int[]{ -1, -1, -1, -1, -1, -1 };
		currentMoveButton = -1;

		// Reset button icons
		foreach (UIButton b in moveButtons) {
			// Show the button wrapper
			UIElement el = b.transform.parent.GetComponent<UIElement>();
			el.Show (true);

			// Only the first slot starts clickable; later ones open as moves are filled.
			if (b == moveButtons [0])
				b.EnableButton ();
			else
				b.DisableButton ();

			// Reset image items
			b.transform.Find ("empty").gameObject.SetActive (true);
			b.transform.Find ("shape").gameObject.SetActive (true);
			b.transform.Find ("full").gameObject.SetActive (false);

			b.transform.Find ("low").gameObject.SetActive (false);
			b.transform.Find ("middle").gameObject.SetActive (false);
			b.transform.Find ("high").gameObject.SetActive (false);
		}
	}
}
