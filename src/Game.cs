using UnityEngine;

/// <summary>
/// The fight scene. The moves chosen on the moves screen wait in beanSettings.
/// </summary>
public class Game : MonoBehaviour {

	public static Game self;
	public static BeanSettings beanSettings = new BeanSettings ();

	void Awake () {
		self = this;
	}
}

public class BeanSettings {
	// Six moves: attack, defence, attack, defence, attack, defence
	public int[] order = new int[6];
}
