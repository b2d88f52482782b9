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

	void OnDisable () {
		// AudioManager's fall-short gate is reopened at the end of a coroutine that runs here and
		// stops with this object.
		AudioManager.fallShortSound = null;
	}
}

public class BeanSettings {
	// Six moves: attack, defence, attack, defence, attack, defence
	public int[] order = new int[6];
}
