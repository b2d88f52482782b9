using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using DoozyUI;
using SIS;
using Anima2D;

public class ItemPicker : MonoBehaviour {

	public IAPItem item;

	/// <summary>
	/// Only switching on acts; switching off leaves the worn item in place.
	/// </summary>
	public void OnToggleChanged(bool isOn) {

		if (isOn) {

			IAPContainer container = transform.parent.GetComponent<IAPContainer> ();

			// Set the content type based on the loaded settings
			string group = IAPManager.GetIAPObjectGroupName (item.productId);
			// Any group name containing "Anim" is treated as an animation, everything else as a
			// sprite.
			if (group.Contains ("Anim")) {
				container.itemType = IAPContainer.ItemType.Animation;
			} else {
				container.itemType = IAPContainer.ItemType.Sprite;
			}
			switch (container.itemType) {

				case IAPContainer.ItemType.Sprite:

					Bone2D[] bones = new Bone2D[3];
					container.target.GetComponent<SpriteMeshInstance>().bones.CopyTo (bones, 0); 

					// Find and show the asset for the relevant item holder
					// Includes inactive holders; exactly one holder must have a slotName equal to
					// the group.
					ItemHolder[] holders = container.target.GetComponentsInChildren<ItemHolder> (true);
					
					Transform currentHolder = null;
					Transform currentItem = null;

					// If supplied item parameter has no group, don't look for the holder
					if (!string.IsNullOrEmpty (group)) {

						// Find the relevant holder and his item
						currentHolder = holders.SingleOrDefault (x => x.slotName.ToString () == group).transform;
						currentItem = currentHolder.Find ("Item");

						// Destroy the current item values, otherwise they will be reused, thus will break bone start/end position connection
						if (currentItem != null)
							Destroy (currentItem.gameObject);
					}

					// Destroy the item for all holders in preview mode
					if (item.isPreview) {
						for (int i = 0; i < holders.Length; i++) {
							currentItem = holders [i].transform.Find ("Item");
							if (currentItem != null)
								Destroy (currentItem.gameObject);
						}
					}

					// Quit if none is selected
					if (item.productId.EndsWith ("none", System.StringComparison.InvariantCultureIgnoreCase))
						return;

					// Items ending in "none" returned above, leaving the slot empty after its old
					// item was destroyed. The path is "Prefabs/<group>/<productId>".
					currentItem = Instantiate (Resources.Load<Transform> ("Prefabs/"+group+"/" +item.productId));
					// Holders look up their worn child by the name "Item", so it has to match.
					currentItem.name = "Item";
					currentItem.SetParent (currentHolder, false);

					// Set the bones for the item
					SpriteMeshInstance itemInstance = currentItem.GetComponent<SpriteMeshInstance> ();
					if (itemInstance != null)
						container.target.AssignBones (itemInstance);

					break;

			case IAPContainer.ItemType.Animation:

				// Quit if none is selected
				if (item.productId.EndsWith ("none", StringComparison.InvariantCultureIgnoreCase))
					return;
					
				// Reset first so the new win animation starts from a clean state.
				container.target.ResetAnimation ();
				container.target.PlayWinAnim (item.productId, true);

				break;
			}
		}
	}

	public void OnClick() {
		if (UIMain.GetInstance () != null) {
			UIMain.GetInstance ().audioSource.Play ();

			// Trigger an event
			TutorialDesigner.EventManager.TriggerEvent ("IAPItem clicked");
		}
	}
}
