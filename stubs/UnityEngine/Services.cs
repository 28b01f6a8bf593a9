// Stand-in for the Unity engine's UI, scene, event-system and analytics modules, written from this project's calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
	public class Image : MonoBehaviour
	{
		public Sprite sprite { get; set; }
	}

	public class Text : MonoBehaviour
	{
		public string text { get; set; } = "";
	}
}

namespace UnityEngine.SceneManagement
{
	// A load happens at the start of the next EngineLoop.Tick: the scene is cleared, then the registered builder runs.
	public static class SceneManager
	{
		static readonly Dictionary<string, Action> s_dictBuilders = new Dictionary<string, Action>();
		static string s_sPending;

		public static readonly List<string> Loaded = new List<string>();

		public static void RegisterBuilder(string sceneName, Action build) { s_dictBuilders[sceneName] = build; }
		public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }
		public static void LoadSceneAsync(string sceneName) { s_sPending = sceneName; }

		internal static void ApplyPending()
		{
			if (s_sPending == null) return;
			string name = s_sPending;
			s_sPending = null;
			EngineLoop.Clear();
			Loaded.Add(name);
			if (s_dictBuilders.TryGetValue(name, out Action build)) build();
		}

		internal static void Reset() { s_sPending = null; Loaded.Clear(); }
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem
	{
		public static EventSystem current { get; } = new EventSystem();

		// Host side: whether the pointer is over a UI object (false by default).
		public bool pointerOverGameObject;

		public bool IsPointerOverGameObject() => pointerOverGameObject;
		public bool IsPointerOverGameObject(int pointerId) => pointerOverGameObject;
	}
}

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static readonly List<string> Events = new List<string>();

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Events.Add(customEventName + (eventData == null ? "" : " " + string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value))));
		}
	}
}
