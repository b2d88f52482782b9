using UnityEngine;

/// <summary>
/// A slot on the character; slotName is the shop group whose item it holds, as a child named "Item".
/// </summary>
public class ItemHolder : MonoBehaviour {

	public string slotName;
}
