// Stand-in for the DoozyUI asset: UI elements that are shown or hidden by name and category, and
// buttons whose clicks reach their listeners. Nothing is animated or drawn.
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace DoozyUI {

	public class UIElement : MonoBehaviour {
		public string elementName;
		public string elementCategory;
		public Vector3 customStartAnchoredPosition;
		public bool visible { get; private set; }

		public void Show (bool instantAction = false) => visible = true;
		public void Hide (bool instantAction = false) => visible = false;
	}

	public class UIButton : MonoBehaviour {
		public string buttonName;
		public UnityEvent OnClick = new UnityEvent ();
		public bool interactable = true;

		public void ExecuteClick (bool playSound = false) => OnClick.Invoke ();
		public void EnableButton () => interactable = true;
		public void DisableButton () => interactable = false;
	}

	public static class UIManager {
		public static void ShowUiElement (string elementName, string elementCategory) {
			foreach (UIElement e in Elements (elementName, elementCategory))
				e.Show ();
		}

		public static void HideUiElement (string elementName, string elementCategory) {
			foreach (UIElement e in Elements (elementName, elementCategory))
				e.Hide ();
		}

		// Every live element of that name and category, shown or not.
		static UIElement[] Elements (string elementName, string elementCategory) => GameObject.AllComponents<UIElement> ()
			.Where (e => e.elementName == elementName && e.elementCategory == elementCategory).ToArray ();
	}
}
