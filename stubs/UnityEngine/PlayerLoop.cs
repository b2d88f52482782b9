// Stand-in for the Unity engine (UnityEngine): the player loop, coroutines, time and scenes. The host
// (Unity's part, played by the example and the tests) runs each frame with PlayerLoop.RunFrame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {

	public static class PlayerLoop {
		static List<Coroutine> coroutines = new List<Coroutine> ();
		static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo> ();

		/// <summary>
		/// One frame: due scene operations, due Starts, Updates, then the coroutines whose wait is over.
		/// </summary>
		public static void RunFrame () {
			Time.frameCount++;
			Time.time += Time.deltaTime;
			// A queued scene load or unload is done whole at the start of the next frame. Unity
			// loads a scene in the background over as many frames as it needs.
			SceneManager.Process ();
			MonoBehaviour[] behaviours = GameObject.AllComponents<MonoBehaviour> ();
			foreach (MonoBehaviour b in behaviours)
				if (!b.started && b.isActiveAndEnabled) {
					b.started = true;
					Send (b, "Start");
				}
			foreach (MonoBehaviour b in behaviours)
				if (b.started && b.isActiveAndEnabled)
					Send (b, "Update");
			Resume (false);
			Resume (true);
		}

		/// <summary>
		/// Drops every object, coroutine, scene and preference, as a fresh start of the player.
		/// </summary>
		public static void Reset () {
			foreach (GameObject g in GameObject.all.ToArray ())
				g.Kill ();
			coroutines.Clear ();
			Time.time = 0;
			Time.frameCount = 0;
			SceneManager.Reset ();
			PlayerPrefs.prefs.Clear ();
			AudioListener.volume = 1;
		}

		internal static void Wake (Component c) {
			c.awoken = true;
			Send (c, "Awake");
			if (c is Behaviour b && b.enabled && c && c.gameObject.activeInHierarchy)
				Send (c, "OnEnable");
		}

		// Calls a script's message method if it has one; an exception is logged and the frame goes on.
		internal static void Send (Component c, string method, params object[] args) {
			var key = (c.GetType (), method, args.Length);
			if (!methods.TryGetValue (key, out MethodInfo m)) {
				for (Type t = key.Item1; m == null && t != null; t = t.BaseType)
					m = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault (x => x.Name == method && x.GetParameters ().Length == args.Length);
				methods[key] = m;
			}
			if (m == null)
				return;
			try {
				m.Invoke (c, args);
			} catch (TargetInvocationException e) {
				Debug.Log (e.InnerException);
			}
		}

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine) {
			var c = new Coroutine { routine = routine, owner = owner };
			Step (c);
			if (!c.done)
				coroutines.Add (c);
			return c;
		}

		static void Step (Coroutine c) {
			try {
				if (!c.routine.MoveNext ()) {
					c.done = true;
					return;
				}
			} catch (Exception e) {
				Debug.Log (e);
				c.done = true;
				return;
			}
			c.wait = c.routine.Current;
			c.frame = Time.frameCount;
			if (c.wait is WaitForSeconds w)
				c.until = Time.time + w.seconds;
		}

		static void Resume (bool endOfFrame) {
			foreach (Coroutine c in coroutines.ToArray ()) {
				// A coroutine ends with its object.
				if (!c.owner || !c.owner.gameObject.activeInHierarchy)
					c.done = true;
				if (!c.done && Due (c, endOfFrame))
					Step (c);
			}
			coroutines.RemoveAll (c => c.done);
		}

		static bool Due (Coroutine c, bool endOfFrame) {
			switch (c.wait) {
				case WaitForEndOfFrame _: return endOfFrame;
				case WaitForSeconds _: return Time.time >= c.until;
				case AsyncOperation op: return op.isDone;
				default: return Time.frameCount > c.frame;
			}
		}
	}

	public sealed class Coroutine {
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal bool done;
		internal object wait;
		internal int frame;
		internal float until;
	}

	public sealed class WaitForEndOfFrame { }

	public sealed class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation {
		public bool allowSceneActivation = true;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
	}

	public static class Time {
		/// <summary>
		/// Every frame lasts a fixed 0.02 seconds here, so Time.time grows by 0.02 on each
		/// RunFrame. In Unity, deltaTime is the measured length of the last frame and varies.
		/// </summary>
		public static float deltaTime => 0.02f;
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}
}

namespace UnityEngine.SceneManagement {

	public enum LoadSceneMode { Single, Additive }

	public struct Scene {
		internal int handle;
		public string name { get; internal set; }
		public bool isLoaded {
			get {
				int h = handle;
				return SceneManager.loaded.Any (s => s.handle == h);
			}
		}
	}

	/// <summary>
	/// Scenes are not written: the host builds a scene's objects in sceneLoaded. An object made then
	/// belongs to the loading scene, else to the active one.
	/// </summary>
	public static class SceneManager {
		public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
		internal static List<Scene> loaded = new List<Scene> ();
		static List<(AsyncOperation op, string name, LoadSceneMode? mode)> operations = new List<(AsyncOperation, string, LoadSceneMode?)> ();
		static Scene active, loading;
		static int handles;

		static SceneManager () { Reset (); }

		internal static int Current => loading.handle != 0 ? loading.handle : active.handle;

		public static AsyncOperation LoadSceneAsync (string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Queue (sceneName, mode);

		public static AsyncOperation UnloadSceneAsync (string sceneName) => Queue (sceneName, null);

		public static Scene GetActiveScene () => active;

		public static Scene GetSceneByName (string name) => loaded.FirstOrDefault (s => s.name == name);

		public static bool SetActiveScene (Scene scene) {
			if (!scene.isLoaded)
				return false;
			active = scene;
			return true;
		}

		static AsyncOperation Queue (string name, LoadSceneMode? mode) {
			var op = new AsyncOperation ();
			operations.Add ((op, name, mode));
			return op;
		}

		// A load held by allowSceneActivation = false stays at 0.9 until it is allowed.
		internal static void Process () {
			foreach (var o in operations.ToArray ()) {
				if (o.mode == null)
					Unload (o.name);
				else if (!o.op.allowSceneActivation) {
					o.op.progress = 0.9f;
					continue;
				} else
					Load (o.name, o.mode.Value);
				o.op.progress = 1;
				o.op.isDone = true;
				operations.Remove (o);
			}
		}

		static void Load (string name, LoadSceneMode mode) {
			if (mode == LoadSceneMode.Single)
				foreach (Scene s in loaded.ToArray ())
					Unload (s.name);
			loading = new Scene { handle = ++handles, name = name };
			loaded.Add (loading);
			if (mode == LoadSceneMode.Single)
				active = loading;
			try {
				sceneLoaded?.Invoke (loading, mode);
			} finally {
				loading = default;
			}
		}

		static void Unload (string name) {
			Scene scene = GetSceneByName (name);
			if (!scene.isLoaded)
				return;
			loaded.Remove (scene);
			foreach (GameObject g in GameObject.all.ToArray ())
				if (g.transform.parent == null && g.scene == scene.handle)
					Object.Destroy (g);
			if (active.handle == scene.handle)
				active = loaded.FirstOrDefault ();
		}

		internal static void Reset () {
			loaded.Clear ();
			operations.Clear ();
			active = new Scene { handle = ++handles, name = "Untitled" };
			loaded.Add (active);
		}
	}
}
