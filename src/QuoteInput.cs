using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class QuoteInput : MonoBehaviour {

	public Text bubbleText;
	InputField inputField;

	// Use this for initialization
	void Start () {
		inputField = GetComponent<InputField> ();
	}
	
	// When the user stops typing, we do recalculations
	public void PutIntoBubble() {

		// determine the maximum character length of a line and the total length
		int maxLineLength = 22;
		// Limits for the bubble: 22 characters per line, 45 in total.
		int maxLength = 45;

		// Clamp the string first
		if (inputField.text.Length > maxLength) {
			inputField.text = inputField.text.Substring (0, maxLength);
		}
		string text = inputField.text;

		// Put a line break if string is too long
		if (text.Length > maxLineLength) {
			// Breaks at the last space in the first 22 characters, e.g. a space at index 18 gives
			// 18 characters, a newline, then the rest. With no space there is no break, and at
			// most one break is ever added.
			int lastSpace = inputField.text.Substring (0, maxLineLength).LastIndexOf (' ');

			if (lastSpace >= 0)
				text = inputField.text.Substring (0, lastSpace) + "\n" +
				inputField.text.Substring (lastSpace + 1, inputField.text.Length - lastSpace - 1);
		}
			
		bubbleText.text = text;
	}
}
