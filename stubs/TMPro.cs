// Stand-in for TextMesh Pro (TMPro): text components that keep their text and colour; nothing is drawn.
using UnityEngine;

namespace TMPro {

	public class TMP_Text : MonoBehaviour {
		public string text = "";
		public Color color = Color.white;
		public void SetText (string sourceText) => text = sourceText;
	}

	public class TextMeshProUGUI : TMP_Text { }

	public class TMP_InputField : MonoBehaviour {
		public string text = "";
	}
}
