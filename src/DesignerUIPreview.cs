/*
 * Shows a preview of every item belonging to the product in the static productId, which must be
 * set before OnShow runs. OnShow spawns one preview entry per IAP object linked to that id.
 * Purchase buys the product. OnHide destroys the spawned entries and any equipped items before
 * hiding the preview element.
 */
using System.Collections.Generic;
using UnityEngine;
using SIS;
using TMPro;
using DoozyUI;
using Anima2D;
using UnityEngine.UI;

public class DesignerUIPreview : MonoBehaviour {

	public static string productId;
	public GameObject itemPrefab;
	public IAPContainer container;
	public TextMeshProUGUI productText;

	public void OnShow() {

		productText.text = IAPManager.GetIAPObject (productId).title;
		List<string> items = new List<string> ();

		// Get all the item ids matching productId
		Dictionary<string, IAPObject> objects = IAPManager.GetInstance ().IAPObjects;
		foreach (string key in objects.Keys) {
			// Items are linked to their product through the description field, not the key. If
			// nothing matches, the container stays empty.
			if (objects [key].description == productId) {		
				items.Add (key);
			}
		}

		// Instantiate the item prefabs based on the total of items
		for (int i = 0; i < items.Count; i++) {
			GameObject itemGo = Instantiate (itemPrefab);
			itemGo.transform.SetParent (container.transform, false);
			itemGo.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
			// Indices are zero-padded to three digits, so index 7 gives "IAPItem 007".
			itemGo.name = "IAPItem " + string.Format ("{0:000}", i);
			IAPItem item = itemGo.GetComponent<IAPItem> ();
			item.isPreview = true;
			item.Init (IAPManager.GetIAPObject(items[i]));
		}

		// Switch off all toggles safely
		Toggle[] toggles = container.GetComponentsInChildren<Toggle> ();
		for (int i = 0; i < toggles.Length; i++) {
			toggles [i].isOn = false;
		}
	}

	public void Purchase() {
		IAPManager.PurchaseProduct (productId);
	}

	public void OnHide() {
		// Destroy all item prefabs
		int childCount = container.transform.childCount;
		for (int i = childCount-1; i >= 0; i--)
			Destroy(container.transform.GetChild(i).gameObject);

		// Destroy all items
		ItemHolder[] holders = container.target.GetComponentsInChildren<ItemHolder> ();
		for (int i = 0; i < holders.Length; i++) {
			// Only children named "Item" are removed, which is the name ItemPicker gives to the
			// items it equips.
			Transform oldItem = holders [i].transform.Find ("Item");
			if (oldItem != null)
				Destroy (oldItem.gameObject);
		}

		UIManager.HideUiElement ("IAP Preview", "Beans");

	}
}
