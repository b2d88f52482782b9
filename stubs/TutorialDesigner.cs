// Stand-in for the TutorialDesigner asset's event manager: it prints and keeps each event.
using System.Collections.Generic;
using UnityEngine;

namespace TutorialDesigner {

	public static class EventManager {
		internal static List<string> triggered = new List<string> ();

		public static void TriggerEvent (string eventName) {
			triggered.Add (eventName);
			Debug.Log ("Tutorial: " + eventName);
		}
	}
}
