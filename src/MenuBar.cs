using UnityEngine;
using DoozyUI;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Tab bar: a sliding mask marks the chosen tab, and the background pans with it.
/// </summary>
public class MenuBar : MonoBehaviour {

	Transform[] buttons;
	Vector3[] buttonPositions;

	/// <summary>
	/// Static so other screens can read the chosen tab; CombatUI uses it to order its buttons.
	/// </summary>
	public static int currentItem = 0;
	RectTransform mask;
	RectTransform maskBackground;

	/// <summary>
	/// Tab numbers come from sibling order. The 4:3 check uses long side / short side, e.g.
	/// 2048x1536 gives 1.333, under 1.34; 16:10 gives 1.6 and is left alone.
	/// </summary>
	void Start () {

		mask = transform.Find ("Menubar - Mask").GetComponent<RectTransform>();
		maskBackground = mask.GetChild (0).GetComponent<RectTransform> ();
		RectTransform backgroundImage = transform.root.Find ("Background").GetComponent<RectTransform> ();

		// Overflow is shared across the tabs: background 1734, canvas 1080, five buttons gives
		// (1734-1080)/4 = 163.5 per tab, so the last tab sits at -654. There must be at least two
		// buttons.
		float canvasWidth = transform.root.GetComponent<Canvas>().GetComponent<RectTransform>().sizeDelta.x;

		Transform buttonsHolder = transform.Find ("Menubar - Buttons");
		buttons = new Transform[buttonsHolder.childCount];

		// Add event listener, and prepare button scripts
		for (int i = 0; i < buttonsHolder.childCount; i++) {

			buttons [i] = buttonsHolder.GetChild (i);

			UIButton bt = buttons [i].GetComponent<UIButton> ();

			bt.OnClick.AddListener (delegate() {

				int order = bt.transform.GetSiblingIndex ();

				// Don't do anything if currently active item is pressed
				if (order == currentItem)
					return;

				// Mask width times tab index, e.g. 200 at tab 2 gives 400; its child moves the
				// opposite way so its content stays put.
				float maskWidth = mask.sizeDelta.x * order;

				// Move the mask and animate
				mask.DOAnchorPosX (maskWidth, 0.5f, false);
				maskBackground.DOAnchorPosX (-maskWidth, 0.5f, false);

				// Move the background image
				backgroundImage.DOAnchorPosX(order * -((backgroundImage.sizeDelta.x - canvasWidth ) / (buttons.Length - 1)), 0.5f, false);

				// Fade menu item colors
				bt.transform.Find ("inactive").GetChild (0).GetComponent<Image> ().DOFade (1f, 0.5f);
				// currentItem still holds the previous tab here and until the assignment below.
				buttons [currentItem].transform.Find ("inactive").GetChild (0).GetComponent<Image> ().DOFade (0f, 0.5f);

				Transform textIcon = bt.transform.Find ("TextMeshPro Text");
				textIcon.DOScale (new Vector3 (1.2f, 1.2f, 1.2f), 0.5f);
				textIcon.GetComponent<TextMeshProUGUI> ().DOColor (new Color (1f, 0.61f, 0.39f), 0.5f);

				Transform textIconPrev = buttons [currentItem].transform.Find ("TextMeshPro Text");
				textIconPrev.DOScale (new Vector3 (1f, 1f, 1f), 0.5f);
				textIconPrev.GetComponent<TextMeshProUGUI> ().DOColor (new Color (0.91f, 0.84f, 0.8f), 0.5f);

				currentItem = order;

				// Tutorial event
				TutorialDesigner.EventManager.TriggerEvent ("BarItem " + order.ToString());
			});
		}

		// Determine the aspect ratio of the current device
		float deviceRatio = Screen.height > Screen.width ? (float)Screen.height / Screen.width : (float)Screen.width / Screen.height;

		// Adjustments for 4:3 screens (1.33)
		if (deviceRatio < 1.34) {

			// Shift buttons closer together for some extra length
			foreach (Transform t in buttons) {
				// Negative value for the space means that the text is layered over the icon
				t.GetComponent<VerticalLayoutGroup> ().spacing = -10f;
				t.Find ("inactive").localScale = new Vector3 (0.72f, 0.72f, 0.72f);
			}

			// Custom start position, as the original one is too high
			backgroundImage.sizeDelta = new Vector2(1734f, -140f);
			backgroundImage.pivot = new Vector2(0f, 0.35f);

			// Resize the mask
			transform.Find ("Menubar - Background").GetComponent<RectTransform> ().sizeDelta = new Vector2 (0f, 166f);
			mask.sizeDelta = new Vector2 (0f, 166f);
			maskBackground.sizeDelta = new Vector2 (0f, 166f);

			// Scale the screen to fit
			GameObject moves = GameObject.Find ("Screen - Moves");
			moves.transform.Find ("Window").localScale = new Vector3(0.8f, 0.8f, 0.8f);
		}
	}

	/// <summary>
	/// The first call records the button positions; later calls and EnableAllButtons put them back.
	/// It must run before EnableAllButtons.
	/// </summary>
	public void EnableOnlyButton(int no) {

		bool firstTime = false;
		if (buttonPositions == null) {
			buttonPositions = new Vector3[buttons.Length];
			firstTime = true;
		}

		for (int i = 0; i < buttons.Length; i++) {

			// Only the UIButton component is switched off; the button stays visible.
			buttons [i].GetComponent<UIButton> ().enabled = (i == no);

			// Store the original positions the first time, restore them afterwards
			if (firstTime)
				buttonPositions [i] = buttons [i].transform.position;
			else
				buttons [i].transform.position = buttonPositions [i];
		}

	}

	public void EnableAllButtons() {
		for (int i = 0; i < buttons.Length; i++) {
			buttons [i].GetComponent<UIButton> ().enabled = true;
			buttons [i].transform.position = buttonPositions [i];
		}
	}
}
