// Stand-in for the Anima2D asset: bones and the skinned sprite that keeps its bones and colour.
using System.Collections.Generic;
using UnityEngine;

namespace Anima2D {

	public class Bone2D : MonoBehaviour { }

	public class SpriteMeshInstance : MonoBehaviour {
		public List<Bone2D> bones = new List<Bone2D> ();
		public Color color = Color.white;
	}
}
