using UnityEngine;
using Anima2D;

public class ChangeColor : MonoBehaviour {

	public SpriteMeshInstance body;
	public Color lastColor = Color.white;

	// Puts the last chosen colour back on the body
	public void GetLastColor () {
		body.color = lastColor;
	}
}
