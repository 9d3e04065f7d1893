// Stand-in for the game engine's plain parts: textures, sprites, renderer, device camera, camera,
// particles, audio, animator and the immediate-mode GUI. Nothing is drawn or heard; each part
// keeps what it was given so the host can show it.
using System.Collections.Generic;

namespace UnityEngine {
	public class Texture : Object {
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture {
		readonly Color[] pixels;

		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color) {
			pixels[y * width + x] = color;
		}

		public Color GetPixel(int x, int y) {
			return pixels[y * width + x];
		}

		public void Apply() {
			// Nothing to upload: there is no graphics card; the pixels are already kept.
		}
	}

	// The device camera.
	public class WebCamTexture : Texture {
		public bool isPlaying { get; private set; }

		public void Play() {
			isPlaying = true;
		}

		public void Stop() {
			isPlaying = false;
		}
	}

	public class Sprite : Object {
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
			return new Sprite { texture = texture, rect = rect, name = "" };
		}
	}

	public class Material {
		public Texture mainTexture;
	}

	public class Renderer : Component {
		public Material material = new Material();
	}

	public class Camera : Behaviour {
		public Color backgroundColor;

		// The active camera tagged "MainCamera".
		public static Camera main {
			get {
				GameObject camera = GameObject.FindWithTag("MainCamera");
				return camera ? camera.GetComponent<Camera>() : null;
			}
		}

		// Screen pixels are world x and y; the ray starts at the camera's depth and looks along +z.
		public Ray ScreenPointToRay(Vector3 position) {
			return new Ray(new Vector3(position.x, position.y, transform.position.z), Vector3.forward);
		}
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }

		public void Play() {
			isPlaying = true;
		}
	}

	public class AudioSource : Behaviour {
		public float pitch = 1f;
		public bool isPlaying { get; private set; }

		public void Play() {
			isPlaying = true;
		}
	}

	public static class AudioListener {
		public static bool pause;
	}

	public class Animator : Behaviour {
		public readonly List<string> triggers = new List<string>();

		public void SetTrigger(string name) {
			triggers.Add(name);
		}
	}

	public class GUIStyleState {
		public Texture2D background;
	}

	public class GUIStyle {
		public GUIStyleState normal = new GUIStyleState();
	}

	// The renderer of the immediate-mode GUI: it remembers what it was given this frame.
	public static class GUI {
		public static int depth;
		public static readonly List<(Rect position, Texture image)> labels = new List<(Rect, Texture)>();

		public static void Label(Rect position, Texture image, GUIStyle style) {
			labels.Add((position, image));
		}
	}
}
