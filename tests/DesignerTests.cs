/*
 * Tests the character designer, the shop items that dress a character, the bundle preview screen
 * and the quote bubble, each built by hand with Fresh's helpers. Character builds a bean with an
 * Animator, a one-bone sprite mesh and Hat and Shirt holders. Shop adds one toggled item for each
 * product outside the Bundle group, aimed at that bean. Designer puts a saved character, or none,
 * into the login data, wires a DesignerUI to the bean and shop, then runs frames. The tests drive
 * toggles, activation and calls, and check what the bean wears, its animation state, the saved
 * JSON and the last server call.
 */
using System.Collections.Generic;
using System.Linq;
using Anima2D;
using DoozyUI;
using PlayFab.ClientModels;
using PlayFab.Json;
using SIS;
using TMPro;
using TutorialDesigner;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DesignerTests : Fresh {

	/// <summary>
	/// Each holder is named after its slot, which gives Worn its Hat/Item or Shirt/Item path. The
	/// sprite mesh is the body that Designer's color changer tints.
	/// </summary>
	static Bean Character (string name) {
		Bean bean = Add<Bean> (name);
		bean.animator = bean.gameObject.AddComponent<Animator> ();
		bean.gameObject.AddComponent<SpriteMeshInstance> ().bones.Add (Add<Bone2D> ("Bone", bean));
		foreach (string slot in new[] { "Hat", "Shirt" })
			Add<ItemHolder> (slot, bean).slotName = slot;
		return bean;
	}

	/// <summary>
	/// The toggle's listener is the picker's OnToggleChanged, so setting isOn runs it at once, but
	/// only when the value actually changes. The preview test passes a null container and uses the
	/// item as its prefab.
	/// </summary>
	static IAPItem Item (IAPContainer container) {
		IAPItem item = Add<IAPItem> ("Item", container);
		ItemPicker picker = item.gameObject.AddComponent<ItemPicker> ();
		picker.item = item;
		item.gameObject.AddComponent<Toggle> ().onValueChanged.AddListener (picker.OnToggleChanged);
		return item;
	}

	// The shop's items that dress the bean, as ShopManager lists them.
	static void Shop (Bean bean) {
		Add<ShopManager> ("Shop");
		IAPContainer container = Add<IAPContainer> ("Items");
		container.target = bean;
		// Bundle products get no item here; the preview test shows a bundle's items through
		// DesignerUIPreview instead.
		foreach (string id in IAPManager.GetInstance ().IAPObjects.Keys.Where (id => IAPManager.GetIAPObjectGroupName (id) != "Bundle"))
			Item (container).Init (IAPManager.GetIAPObject (id));
	}

	static Toggle Toggle (string id) => ShopManager.GetIAPItem (id).GetComponent<Toggle> ();

	/// <summary>
	/// Null when the slot holds nothing; a child named Item under the slot is what the tests count
	/// as worn.
	/// </summary>
	static Transform Worn (Bean bean, string slot) => bean.transform.Find (slot + "/Item");

	// A null saved character is a new player's: no "Char" record yet.
	static DesignerUI Designer (string saved, out Bean bean, int frames = 2) {
		MainScene ();
		// A new payload on every call, so a Char record from an earlier call in the same test does
		// not carry over.
		Data.loginResult = new GetPlayerCombinedInfoResultPayload { UserReadOnlyData = new Dictionary<string, UserDataRecord> () };
		if (saved != null)
			Data.loginResult.UserReadOnlyData["Char"] = new UserDataRecord { Value = saved };
		bean = Character ("Bean");
		Shop (bean);
		DesignerUI designer = Add<DesignerUI> ("Designer");
		designer.beanGO = bean.gameObject;
		designer.colorChanger = Add<ChangeColor> ("Color", designer);
		designer.colorChanger.body = bean.GetComponent<SpriteMeshInstance> ();
		designer.quoteField = Add<TMP_InputField> ("Quote", designer);
		Frames (frames);
		return designer;
	}

	[Fact]
	public void DesignerPutsTheSavedCharacterOnAndSavesItBack () {
		DesignerUI designer = Designer ("{\"Color\":\"FF0000\",\"Outfit\":[\"hat_cap\",\"winanim_dance\"],\"Quote\":\"HI\"}", out Bean bean);
		// FF0000 gives red. Six digits are read as 0xFF0000, widened to 0xFF0000FF with full
		// alpha, so r is 255/255 = 1, g and b are 0, and a is 1.
		Assert.Equal (new Color (1, 0, 0), designer.colorChanger.body.color);
		Assert.NotNull (Worn (bean, "Hat"));
		Assert.Equal ("winanim_dance", bean.animator.state);
		Assert.Equal ("HI", designer.quoteField.text);

		// The quote is filtered: Damn becomes four asterisks and the rest of the text is kept.
		designer.OnQuoteTextChanged ("Damn right");
		Assert.Equal ("**** right", designer.quoteField.text);

		// Deactivating the designer takes the outfit off the bean and saves the character through
		// the SetChar call into the login data.
		designer.gameObject.SetActive (false);
		Assert.Null (Worn (bean, "Hat"));
		var saved = (JsonObject)JsonWrapper.DeserializeObject (Data.loginResult.UserReadOnlyData["Char"].Value);
		Assert.Equal ("FF0000", saved["Color"]);
		Assert.Equal (new object[] { "hat_cap", "winanim_dance" }, (JsonArray)saved["Outfit"]);
		Assert.Equal ("**** right", saved["Quote"]);
		Assert.Equal ("SetChar", LastCall.FunctionName);

		designer.gameObject.SetActive (true);
		Assert.NotNull (Worn (bean, "Hat"));
	}

	[Fact]
	public void AMissingPartOfTheSavedCharacterKeepsItsDefault () {
		DesignerUI designer = Designer ("{\"Quote\":\"YO\"}", out Bean bean);
		// Color and Outfit are absent from the record, so the body stays white and the Hat slot
		// stays empty.
		Assert.Equal (Color.white, designer.colorChanger.body.color);
		Assert.Null (Worn (bean, "Hat"));
		Assert.Equal ("YO", designer.quoteField.text);

		// A choice made after loading is saved when the designer hides and is worn again when it
		// shows.
		ShopManager.SetToSelected (ShopManager.GetIAPItem ("hat_crown"));
		designer.gameObject.SetActive (false);
		designer.gameObject.SetActive (true);
		Assert.NotNull (Worn (bean, "Hat"));
	}

	[Fact]
	public void TheCharacterIsSavedOnlyOnceTheSavedOneIsPutOn () {
		// Hidden before its first frame: the saved character is not overwritten
		DesignerUI designer = Designer ("{\"Quote\":\"HI\"}", out Bean bean, 0);
		designer.gameObject.SetActive (false);
		Assert.Equal ("{\"Quote\":\"HI\"}", Data.loginResult.UserReadOnlyData["Char"].Value);
		// One frame after reactivation, the saved quote is put on.
		designer.gameObject.SetActive (true);
		Frames (1);
		Assert.Equal ("HI", designer.quoteField.text);

		// A new player has none to put on, and theirs is saved
		designer = Designer (null, out bean);
		ShopManager.SetToSelected (ShopManager.GetIAPItem ("hat_crown"));
		designer.gameObject.SetActive (false);
		Assert.Contains ("hat_crown", Data.loginResult.UserReadOnlyData["Char"].Value);
		designer.gameObject.SetActive (true);
		Assert.NotNull (Worn (bean, "Hat"));
	}

	[Fact]
	public void SwitchingAnItemOnPutsItOnTheCharacter () {
		MainScene ();
		Bean bean = Character ("Bean");
		Shop (bean);
		Toggle ("hat_cap").isOn = true;
		Transform cap = Worn (bean, "Hat");
		Assert.NotNull (cap);
		Toggle ("hat_crown").isOn = true;
		// Checked with == on the Object rather than with Assert.Null, because the cap's reference
		// stays set after the cap is taken off.
		Assert.True (cap == null);
		// The crown replaces the cap, so the slot holds one item, not two.
		Assert.Equal (1, bean.transform.Find ("Hat").childCount);
		Toggle ("hat_crown").isOn = false;
		Assert.NotNull (Worn (bean, "Hat"));

		Toggle ("winanim_dance").isOn = true;
		Assert.Equal ("winanim_dance", bean.animator.state);

		ShopManager.GetIAPItem ("hat_cap").GetComponent<ItemPicker> ().OnClick ();
		Assert.Single (UIMain.GetInstance ().audioSource.played);
		Assert.Equal ("IAPItem clicked", EventManager.triggered.Last ());
	}

	[Fact]
	public void ANoneItemLeavesTheSlotEmpty () {
		Bean bean = Character ("Bean");
		Shop (bean);
		Toggle ("hat_cap").isOn = true;
		Toggle ("hat_none").isOn = true;
		Assert.Null (Worn (bean, "Hat"));
		Toggle ("winanim_dance").isOn = true;
		// A none animation item leaves the animator on the last state it played.
		Toggle ("winanim_none").isOn = true;
		Assert.Equal ("winanim_dance", bean.animator.state);
	}

	[Fact]
	public void ProductPreviewListsTheBundlesItemsAndTheStoreAnswersUnpaid () {
		Bean preview = Character ("Preview");
		IAPContainer container = Add<IAPContainer> ("Preview Items");
		container.target = preview;
		DesignerUIPreview screen = Add<DesignerUIPreview> ("Screen");
		screen.container = container;
		screen.productText = Add<TextMeshProUGUI> ("Title", screen);
		screen.itemPrefab = Item (null).gameObject;
		UIElement element = Add<UIElement> ("IAP Preview");
		element.elementName = "IAP Preview";
		element.elementCategory = "Beans";
		element.Show ();

		DesignerUIPreview.productId = "bundle_sport";
		screen.OnShow ();
		Assert.Equal ("Sport Bundle", screen.productText.text);
		IAPItem[] items = container.GetComponentsInChildren<IAPItem> ();
		// Bundle items are named with a three-digit index. bundle_sport lists hat_cap and then
		// shirt_jersey, and both start switched off.
		Assert.Equal (new[] { "IAPItem 000", "IAPItem 001" }, items.Select (i => i.name));
		Assert.Equal (new[] { "hat_cap", "shirt_jersey" }, items.Select (i => i.productId));
		Assert.All (items, i => Assert.False (i.GetComponent<Toggle> ().isOn));

		// A hand-made hat item is gone once the shirt is switched on, so the preview wears only
		// the toggled item.
		Add<Transform> ("Item", preview.transform.Find ("Hat"));
		items[1].GetComponent<Toggle> ().isOn = true;
		Assert.Null (Worn (preview, "Hat"));
		Assert.NotNull (Worn (preview, "Shirt"));

		// The bundle is requested by its id, but nothing becomes selected because the store does
		// not report it as paid.
		screen.Purchase ();
		Assert.Equal ("bundle_sport", IAPManager.purchaseRequests.Last ());
		Assert.Empty (DBManager.GetAllSelected ());

		// Hiding clears the listed items, undresses the preview and hides its UIElement.
		screen.OnHide ();
		Assert.Equal (0, container.transform.childCount);
		Assert.Null (Worn (preview, "Shirt"));
		Assert.False (element.visible);
	}

	/// <summary>
	/// The frame lets QuoteInput start before PutIntoBubble reads the InputField on the same
	/// object.
	/// </summary>
	static string Bubble (string quote) {
		QuoteInput input = Add<QuoteInput> ("Quote");
		input.gameObject.AddComponent<InputField> ().text = quote;
		input.bubbleText = Add<Text> ("Bubble", input);
		Frames (1);
		input.PutIntoBubble ();
		return input.bubbleText.text;
	}

	[Fact]
	public void AQuoteIsBrokenOnceAtTheLastSpaceOfItsFirstLine () {
		// The 40-character quote is split once, after EVERY at 21 characters; the second line,
		// SINGLE TIME, BEAN!, is not split again.
		Assert.Equal ("I WILL BEAT YOU EVERY\nSINGLE TIME, BEAN!", Bubble ("I WILL BEAT YOU EVERY SINGLE TIME, BEAN!"));
	}

	[Fact]
	public void AQuoteWithNoSpaceIsClampedTo45Characters () {
		// Fifty A's with no space to break at are cut to the first 45.
		Assert.Equal (new string ('A', 45), Bubble (new string ('A', 50)));
	}
}
