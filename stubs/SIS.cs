// Stand-in for the SIS in-app purchase asset. Billing is not rebuilt: the store answers unpaid and
// nothing is bought. The catalogue is the game's own, read from Resources/IAPCatalogue.json (group to
// products); the selection is kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;

namespace SIS {

	public class IAPObject {
		public string id;
		public string title;
		public string description;
	}

	public class IAPManager {
		public static bool isDebug;
		static IAPManager instance;
		public Dictionary<string, IAPObject> IAPObjects = new Dictionary<string, IAPObject> ();
		readonly Dictionary<string, string> groups = new Dictionary<string, string> ();
		internal static List<string> purchaseRequests = new List<string> ();

		public static IAPManager GetInstance () {
			if (instance == null) {
				instance = new IAPManager ();
				var catalogue = JsonSerializer.Deserialize<Dictionary<string, IAPObject[]>> (Resources.Load<TextAsset> ("IAPCatalogue").text, new JsonSerializerOptions { IncludeFields = true });
				foreach (var group in catalogue)
					foreach (IAPObject obj in group.Value) {
						instance.IAPObjects[obj.id] = obj;
						instance.groups[obj.id] = group.Key;
					}
			}
			return instance;
		}

		public static IAPObject GetIAPObject (string id) => GetInstance ().IAPObjects.TryGetValue (id, out IAPObject obj) ? obj : null;

		public static string GetIAPObjectGroupName (string id) => GetInstance ().groups.TryGetValue (id, out string group) ? group : null;

		// The store answers unpaid.
		public static void PurchaseProduct (string productId) {
			purchaseRequests.Add (productId);
			Debug.Log ("SIS: purchase of " + productId + " not paid, nothing bought");
		}
	}

	public class DBManager {
		internal static Dictionary<string, List<string>> selected = new Dictionary<string, List<string>> ();

		public static Dictionary<string, List<string>> GetAllSelected () => new Dictionary<string, List<string>> (selected);
	}

	public class ShopManager : MonoBehaviour {
		public Text message;
		static ShopManager instance;

		void Awake () {
			instance = this;
		}

		public static ShopManager GetInstance () => instance;

		// One selected item a group.
		public static void SetToSelected (IAPItem item) {
			DBManager.selected[IAPManager.GetIAPObjectGroupName (item.productId)] = new List<string> { item.productId };
		}

		// The shop's own item of that product; preview items aside.
		public static IAPItem GetIAPItem (string id) =>
			GameObject.AllComponents<IAPItem> ().FirstOrDefault (i => !i.isPreview && i.productId == id);

		// Sets the item's toggle from the selection.
		public void Refresh (string id) {
			IAPItem item = GetIAPItem (id);
			if (item)
				item.GetComponent<Toggle> ().isOn = DBManager.selected.Values.Any (ids => ids.Contains (id));
		}
	}

	public class IAPItem : MonoBehaviour {
		public string productId;
		public bool isPreview;

		public void Init (IAPObject obj) {
			productId = obj.id;
		}
	}

	public class IAPContainer : MonoBehaviour {
		public enum ItemType { Sprite, Animation }
		public ItemType itemType;
		public Bean target;
	}

	public class PlayfabManager {
		public static string userId;
		public static DateTime lastServerTime;
	}
}
