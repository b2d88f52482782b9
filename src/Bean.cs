using System.Collections.Generic;
using UnityEngine;
using Anima2D;

/// <summary>
/// The character that the shop's items dress.
/// </summary>
public class Bean : MonoBehaviour {

	public Animator animator;

	// Gives a worn item the character's bones, so that it moves with the body
	public void AssignBones (SpriteMeshInstance item) {
		item.bones = new List<Bone2D> (GetComponent<SpriteMeshInstance> ().bones);
	}

	public void ResetAnimation () {
		animator.Rebind ();
	}

	public void PlayWinAnim (string animName, bool loop) {
		animator.Play (animName);
	}
}
