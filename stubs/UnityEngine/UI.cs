// Stand-in for the Unity engine's UI components (UnityEngine.UI), events (UnityEngine.Events) and the
// Unity Analytics service (UnityEngine.Analytics), which prints and keeps each event it is sent.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI {

	public class Image : MonoBehaviour {
		public Color color = Color.white;
	}

	public class Text : MonoBehaviour {
		public string text = "";
	}

	public class InputField : MonoBehaviour {
		public string text = "";
	}

	public class Toggle : MonoBehaviour {
		bool value;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool> ();

		// Fires onValueChanged when the value changes.
		public bool isOn {
			get => value;
			set {
				if (this.value == value)
					return;
				this.value = value;
				onValueChanged.Invoke (value);
			}
		}
	}

	public class VerticalLayoutGroup : MonoBehaviour {
		public float spacing;
	}
}

namespace UnityEngine.Events {

	public delegate void UnityAction ();
	public delegate void UnityAction<T0> (T0 arg0);
	public delegate void UnityAction<T0, T1> (T0 arg0, T1 arg1);

	public abstract class UnityEventBase {
		internal List<Delegate> calls = new List<Delegate> ();

		// For Instantiate: a listener on a part of the original listens on the clone's part.
		internal UnityEventBase Clone (Dictionary<Object, Object> map) {
			var clone = (UnityEventBase)MemberwiseClone ();
			clone.calls = calls.Select (d => d.Target is Object o && map.TryGetValue (o, out Object n)
				? Delegate.CreateDelegate (d.GetType (), n, d.Method) : d).ToList ();
			return clone;
		}
	}

	public class UnityEvent : UnityEventBase {
		public void AddListener (UnityAction call) => calls.Add (call);
		public void Invoke () {
			foreach (UnityAction call in calls.ToArray ())
				call ();
		}
	}

	public class UnityEvent<T0> : UnityEventBase {
		public void AddListener (UnityAction<T0> call) => calls.Add (call);
		public void Invoke (T0 arg0) {
			foreach (UnityAction<T0> call in calls.ToArray ())
				call (arg0);
		}
	}
}

namespace UnityEngine.Analytics {

	public static class AnalyticsEvent {
		internal static List<(string name, Dictionary<string, object> data)> sent = new List<(string, Dictionary<string, object>)> ();

		/// <summary>
		/// Returns nothing in this stub and sends nothing anywhere, unlike Unity, whose
		/// AnalyticsEvent.Custom returns an AnalyticsResult.
		/// </summary>
		public static void Custom (string customEventName, IDictionary<string, object> eventData = null) {
			var data = new Dictionary<string, object> (eventData ?? new Dictionary<string, object> ());
			sent.Add ((customEventName, data));
			Debug.Log ("Analytics: " + customEventName + " " + string.Join (", ", data.Select (p => p.Key + "=" + p.Value)));
		}

		public static void LevelFail (int levelIndex) => Custom ("level_fail", new Dictionary<string, object> { { "level_index", levelIndex } });
	}
}
