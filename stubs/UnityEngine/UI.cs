// Stand-in for the game engine's UI widgets (UnityEngine.UI) and its text package (TMPro): each keeps
// what the scripts set on it; nothing is drawn.
namespace UnityEngine.UI {
	public class Image : MonoBehaviour {
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Slider : MonoBehaviour {
		public float value;
	}

	public class Text : MonoBehaviour {
		public string text = "";
	}
}

namespace TMPro {
	using UnityEngine;

	public class TextMeshProUGUI : MonoBehaviour {
		public string text = "";
		public Color color = new Color(1f, 1f, 1f, 1f);

		public void SetText(string text) {
			this.text = text;
		}
	}
}
