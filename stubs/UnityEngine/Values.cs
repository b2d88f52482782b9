// Stand-in for the Unity engine (UnityEngine): the value types and plain services that the scripts use.
// Nothing is drawn or heard: audio and the Animator keep what they were asked to play.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2 (0, 0);
		public static implicit operator Vector3 (Vector2 v) => new Vector3 (v.x, v.y, 0);
		public static implicit operator Vector2 (Vector3 v) => new Vector2 (v.x, v.y);
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3 (0, 0, 0);
		public static Vector3 one => new Vector3 (1, 1, 1);
		public static Vector3 up => new Vector3 (0, 1, 0);
		public static Vector3 down => new Vector3 (0, -1, 0);
		public static Vector3 right => new Vector3 (1, 0, 0);
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3 (a.x * d, a.y * d, a.z * d);
		public static Vector3 operator / (Vector3 a, float d) => new Vector3 (a.x / d, a.y / d, a.z / d);
	}

	public struct Quaternion {
		/// <summary>
		/// Keeps the Euler angles exactly as given. Unity's Quaternion stores x, y, z and w and
		/// works eulerAngles out from them.
		/// </summary>
		public Vector3 eulerAngles;
		public static Quaternion Euler (float x, float y, float z) => new Quaternion { eulerAngles = new Vector3 (x, y, z) };
	}

	public struct Color {
		public float r, g, b, a;
		public Color (float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color (1, 1, 1);
	}

	public static class ColorUtility {
		public static bool TryParseHtmlString (string htmlString, out Color color) {
			color = default;
			string hex = htmlString.TrimStart ('#');
			// Only 6 or 8 hex digits are taken here. Unity also takes the short RGB and RGBA forms
			// and color names such as red.
			if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse (hex, NumberStyles.HexNumber, null, out uint v))
				return false;
			if (hex.Length == 6)
				v = v << 8 | 0xFF;
			color = new Color ((v >> 24) / 255f, (v >> 16 & 0xFF) / 255f, (v >> 8 & 0xFF) / 255f, (v & 0xFF) / 255f);
			return true;
		}

		public static string ToHtmlStringRGB (Color color) => $"{Byte (color.r):X2}{Byte (color.g):X2}{Byte (color.b):X2}";

		static int Byte (float f) => (int)Math.Round (Math.Clamp (f, 0, 1) * 255);
	}

	public static class Mathf {
		public static float Lerp (float a, float b, float t) => a + (b - a) * Math.Clamp (t, 0, 1);
		public static int Clamp (int value, int min, int max) => Math.Clamp (value, min, max);
	}

	public static class Random {
		static System.Random random = new System.Random ();
		public static int Range (int min, int max) => random.Next (min, max);
	}

	public static class Debug {
		public static void Log (object message) => Console.WriteLine (message);
	}

	public static class Application {
		// Set by the host, as the build would.
		public static string identifier = "";
		public static void OpenURL (string url) => Debug.Log ("Application: open " + url);
	}

	public static class Screen {
		// Set by the host, as the device would.
		public static int width = 1080, height = 1920;
	}

	public static class SystemInfo {
		// The host may set it; else one id for this run.
		public static string deviceUniqueIdentifier = Guid.NewGuid ().ToString ("N");
	}

	public static class PlayerPrefs {
		/// <summary>
		/// Held only in memory for the run and cleared by PlayerPrefs.Reset, where Unity writes
		/// them to disk so they outlast the player.
		/// </summary>
		internal static Dictionary<string, string> prefs = new Dictionary<string, string> ();
		public static string GetString (string key, string defaultValue = "") => prefs.TryGetValue (key, out string v) ? v : defaultValue;
		public static void SetString (string key, string value) => prefs[key] = value;
	}

	public class HideInInspector : Attribute { }

	public class TextAsset : Object {
		public string text { get; internal set; }
	}

	/// <summary>
	/// Reads Resources/ in the output: an AudioClip per file, a TextAsset's text, or a blank prefab (an
	/// object named after the file, in no scene) for a Transform or GameObject.
	/// </summary>
	public static class Resources {
		static string Root => Path.Combine (AppContext.BaseDirectory, "Resources");

		public static T Load<T> (string path) where T : Object {
			string dir = Path.Combine (Root, Path.GetDirectoryName (path));
			string file = Directory.Exists (dir) ? Directory.GetFiles (dir, Path.GetFileName (path) + ".*").FirstOrDefault () : null;
			return file == null ? null : (T)Asset (typeof (T), file);
		}

		public static T[] LoadAll<T> (string path) where T : Object {
			string dir = Path.Combine (Root, path);
			return Directory.Exists (dir) ? Directory.GetFiles (dir).OrderBy (f => f).Select (f => (T)Asset (typeof (T), f)).ToArray () : new T[0];
		}

		static Object Asset (Type type, string file) {
			string name = Path.GetFileNameWithoutExtension (file);
			if (type == typeof (AudioClip))
				return new AudioClip { name = name };
			if (type == typeof (TextAsset))
				return new TextAsset { name = name, text = File.ReadAllText (file) };
			var prefab = new GameObject (name);
			GameObject.all.Remove (prefab);
			return type == typeof (GameObject) ? prefab : (Object)prefab.transform;
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public float volume = 1, pitch = 1;
		internal List<AudioClip> played = new List<AudioClip> ();

		public void Play () => Hear (clip);
		public void PlayOneShot (AudioClip audioClip) => Hear (audioClip);

		void Hear (AudioClip audioClip) {
			played.Add (audioClip);
			Debug.Log ("Audio: " + name + " plays " + audioClip?.name + (loop ? ", looped" : ""));
		}
	}

	public static class AudioListener {
		public static float volume = 1;
	}

	public class Animator : Behaviour {
		// The state that plays; null after Rebind.
		internal string state;
		public void Play (string stateName) => state = stateName;
		public void Rebind () => state = null;
	}

	public class Canvas : Behaviour { }

	public class CanvasGroup : Component {
		public float alpha = 1;
		public bool blocksRaycasts = true;
	}
}
