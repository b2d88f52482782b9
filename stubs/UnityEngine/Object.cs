// Stand-in for the Unity engine (UnityEngine), which cannot be had here: objects, components and the
// transform tree, in process. Nothing is drawn; each call does what Unity's would, so that the scripts'
// results can be read back.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		internal bool destroyed;
		string objectName;
		public virtual string name { get => objectName; set => objectName = value; }

		// As in Unity, a destroyed object is false and equals null.
		public static implicit operator bool (Object o) => !ReferenceEquals (o, null) && !o.destroyed;
		public static bool operator == (Object a, Object b) => ReferenceEquals (a, b) || (!a && !b);
		public static bool operator != (Object a, Object b) => !(a == b);
		public override bool Equals (object o) => ReferenceEquals (this, o);
		public override int GetHashCode () => base.GetHashCode ();

		/// <summary>
		/// Destruction happens at once in this stub, whereas Unity delays it until after the
		/// current Update loop, so there the object stays usable for the rest of the frame.
		/// </summary>
		public static void Destroy (Object obj) {
			if (!obj)
				return;
			// A Transform here destroys its whole GameObject, whereas Unity refuses to destroy a
			// Transform and logs an error.
			if (obj is Component c && !(c is Transform)) {
				if (c is Behaviour b && b.enabled && c.awoken && c.gameObject.activeInHierarchy)
					PlayerLoop.Send (c, "OnDisable");
				c.gameObject.components.Remove (c);
				// No OnDestroy message is sent here, unlike Unity.
				c.destroyed = true;
				return;
			}
			GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
			if (go.activeInHierarchy)
				go.Propagate (false);
			go.rect.parentTransform?.children.Remove (go.rect);
			go.rect.parentTransform = null;
			foreach (GameObject g in go.Tree ().ToArray ())
				g.Kill ();
		}

		public static void DontDestroyOnLoad (Object target) {
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			// The child's root is marked here, whereas Unity applies DontDestroyOnLoad only to
			// root objects and warns for a child.
			go.transform.root.gameObject.scene = -1;
		}

		/// <summary>
		/// Clones the object with its children and components; fields that referred inside the original
		/// point at the matching parts of the clone.
		/// </summary>
		public static T Instantiate<T> (T original) where T : Object {
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<Object, Object> ();
			GameObject clone = Copy (source, map);
			clone.name = source.name + "(Clone)";
			foreach (Component c in map.Values.OfType<Component> ().ToArray ())
				for (Type t = c.GetType (); t != typeof (Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue (c, Remapped (f.GetValue (c), map));
			if (clone.activeSelf)
				clone.Propagate (true);
			return (T)map[original];
		}

		static GameObject Copy (GameObject source, Dictionary<Object, Object> map) {
			var go = new GameObject (source.name) { activeSelf = source.activeSelf };
			var rect = (RectTransform)source.rect.MemberwiseClone ();
			rect.gameObject = go;
			rect.children = new List<Transform> ();
			rect.parentTransform = null;
			go.rect = rect;
			map[source] = go;
			map[source.rect] = rect;
			foreach (Component c in source.components) {
				// Every field is copied here, private and unserialized ones too, whereas Unity's
				// Instantiate carries over serialized fields only.
				var k = (Component)c.MemberwiseClone ();
				k.gameObject = go;
				k.awoken = k.started = false;
				go.components.Add (k);
				map[c] = k;
			}
			foreach (Transform child in source.rect.children) {
				GameObject g = Copy (child.gameObject, map);
				g.rect.parentTransform = rect;
				rect.children.Add (g.rect);
			}
			return go;
		}

		static object Remapped (object value, Dictionary<Object, Object> map) {
			switch (value) {
				case Object o:
					return map.TryGetValue (o, out Object n) ? n : o;
				case Array a:
					Array array = (Array)a.Clone ();
					for (int i = 0; i < a.Length; i++)
						array.SetValue (Remapped (a.GetValue (i), map), i);
					return array;
				case IList l when value.GetType ().IsGenericType:
					var list = (IList)Activator.CreateInstance (value.GetType ());
					foreach (object e in l)
						list.Add (Remapped (e, map));
					return list;
				case Events.UnityEventBase e:
					return e.Clone (map);
				default:
					return value;
			}
		}
	}

	public sealed class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject> ();
		internal List<Component> components = new List<Component> ();
		internal RectTransform rect;
		// The handle of the scene that the object belongs to (for a root), -1 under DontDestroyOnLoad.
		internal int scene;

		public bool activeSelf { get; internal set; } = true;
		public bool activeInHierarchy => activeSelf && !destroyed && (rect.parent == null || rect.parent.gameObject.activeInHierarchy);
		public Transform transform => rect;

		public GameObject (string name = "New Game Object", params Type[] components) {
			this.name = name;
			rect = new RectTransform { gameObject = this };
			scene = SceneManagement.SceneManager.Current;
			all.Add (this);
			foreach (Type type in components)
				AddComponent (type);
		}

		// Every component of that type on a live object, active or not.
		internal static T[] AllComponents<T> () => all.ToArray ().SelectMany (g => g.components.OfType<T> ()).ToArray ();

		/// <summary>
		/// Only a whole name matches here, whereas Unity's Find also takes a path of names joined
		/// by '/'.
		/// </summary>
		public static GameObject Find (string name) => all.FirstOrDefault (g => g.name == name && g.activeInHierarchy);

		public T AddComponent<T> () where T : Component => (T)AddComponent (typeof (T));

		public Component AddComponent (Type type) {
			var c = (Component)Activator.CreateInstance (type, true);
			c.gameObject = this;
			components.Add (c);
			if (activeInHierarchy)
				PlayerLoop.Wake (c);
			return c;
		}

		public T GetComponent<T> () => All ().OfType<T> ().FirstOrDefault ();

		public T[] GetComponentsInChildren<T> (bool includeInactive = false) =>
			Tree ().Where (g => includeInactive || g.activeInHierarchy).SelectMany (g => g.All ().OfType<T> ()).ToArray ();

		public void SetActive (bool value) {
			if (value == activeSelf)
				return;
			bool was = activeInHierarchy;
			activeSelf = value;
			if (was != activeInHierarchy)
				Propagate (!was);
		}

		public void SendMessage (string methodName, object value) {
			foreach (Component c in components.ToArray ())
				PlayerLoop.Send (c, methodName, value);
		}

		IEnumerable<Component> All () => new Component[] { rect }.Concat (components);

		internal IEnumerable<GameObject> Tree () => new[] { this }.Concat (rect.children.SelectMany (t => t.gameObject.Tree ()));

		// Awake (the first time), OnEnable or OnDisable down the part of the tree whose activity changed.
		internal void Propagate (bool active) {
			foreach (Component c in components.ToArray ()) {
				if (!c)
					continue;
				if (active && !c.awoken)
					PlayerLoop.Wake (c);
				else if (c is Behaviour b && b.enabled && c.awoken)
					PlayerLoop.Send (c, active ? "OnEnable" : "OnDisable");
			}
			foreach (Transform t in rect.children.ToArray ())
				if (t.gameObject.activeSelf)
					t.gameObject.Propagate (active);
		}

		internal void Kill () {
			destroyed = rect.destroyed = true;
			components.ForEach (c => c.destroyed = true);
			all.Remove (this);
		}
	}

	public class Component : Object {
		internal bool awoken, started;
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T> () => gameObject.GetComponent<T> ();
		public T[] GetComponentsInChildren<T> (bool includeInactive = false) => gameObject.GetComponentsInChildren<T> (includeInactive);
	}

	public class Behaviour : Component {
		bool isEnabled = true;
		public bool enabled {
			get => isEnabled;
			set {
				if (isEnabled == value)
					return;
				isEnabled = value;
				if (awoken && gameObject.activeInHierarchy)
					PlayerLoop.Send (this, value ? "OnEnable" : "OnDisable");
			}
		}
		internal bool isActiveAndEnabled => this && isEnabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour {
		public Coroutine StartCoroutine (IEnumerator routine) => PlayerLoop.StartCoroutine (this, routine);
		public void StopCoroutine (Coroutine routine) {
			if (routine != null)
				routine.done = true;
		}
	}

	public class Transform : Component {
		internal List<Transform> children = new List<Transform> ();
		internal Transform parentTransform;
		public Vector3 position;
		public Vector3 localScale = Vector3.one;
		public Quaternion rotation;

		public Transform parent => parentTransform;
		public Transform root => parentTransform == null ? this : parentTransform.root;
		public int childCount => children.Count;
		public Transform GetChild (int index) => children[index];
		/// <summary>
		/// A root always gives 0 here, whereas Unity gives its index among the scene's root
		/// objects.
		/// </summary>
		public int GetSiblingIndex () => parentTransform == null ? 0 : parentTransform.children.IndexOf (this);

		/// <summary>
		/// worldPositionStays is ignored here, whereas Unity, when it is true, changes the local
		/// values so the world position is kept.
		/// </summary>
		public void SetParent (Transform newParent, bool worldPositionStays = true) {
			bool was = gameObject.activeInHierarchy;
			parentTransform?.children.Remove (this);
			parentTransform = newParent;
			newParent?.children.Add (this);
			if (was != gameObject.activeInHierarchy)
				gameObject.Propagate (!was);
		}

		/// <summary>
		/// A child by name, or a path of names ("a/b"); inactive children too.
		/// </summary>
		public Transform Find (string path) {
			Transform t = this;
			foreach (string part in path.Split ('/'))
				if ((t = t.children.FirstOrDefault (c => c.name == part)) == null)
					return null;
			return t;
		}
	}

	public sealed class RectTransform : Transform {
		public Vector2 sizeDelta, anchoredPosition;
		public Vector2 pivot = new Vector2 (0.5f, 0.5f);
	}
}
