// Stand-in for the Unity engine's frame loop (EngineLoop, Time, coroutines and yield instructions), written from this project's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Time
	{
		internal static double s_dTime;
		internal const double EPSILON = 1e-6;

		public static float time => (float)s_dTime;
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public class WaitForSeconds
	{
		internal readonly float fSeconds;
		public WaitForSeconds(float seconds) { fSeconds = seconds; }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal int nFrame;
		internal bool bDone;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		double dWaitUntil;

		// Runs until the next yield; marks itself done when the routine ends.
		internal void Step()
		{
			if (bDone || Time.s_dTime < dWaitUntil - Time.EPSILON) return;
			while (stack.Count > 0)
			{
				IEnumerator e = stack.Peek();
				if (!e.MoveNext()) { stack.Pop(); continue; }
				switch (e.Current)
				{
					case IEnumerator nested: stack.Push(nested); continue;
					case WaitForSeconds w: dWaitUntil = Time.s_dTime + w.fSeconds; return;
					// Any other yielded value, including a Coroutine returned by StartCoroutine,
					// resumes on the next Tick in this stub, whereas Unity waits for a yielded
					// Coroutine to finish.
					default: return;
				}
			}
			bDone = true;
		}
	}

	public static class EngineLoop
	{
		internal sealed class Messages { public MethodInfo Awake, Start, Update, OnDestroy, OnApplicationPause; }

		static readonly Dictionary<Type, Messages> s_dictMsgs = new Dictionary<Type, Messages>();
		internal static readonly List<MonoBehaviour> s_listBehaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_listCoroutines = new List<Coroutine>();
		internal static readonly List<Func<bool>> s_listTickers = new List<Func<bool>>();
		internal static readonly List<Object> s_listPending = new List<Object>();
		internal static readonly List<(Object obj, double due)> s_listDelayed = new List<(Object, double)>();

		public static void Tick(float dt)
		{
			SceneManager.ApplyPending();
			Time.s_dTime += dt;
			// Time here only follows the dt passed to Tick and has no time scale, whereas Unity
			// measures real frame time and scales deltaTime and WaitForSeconds by Time.timeScale.
			Time.deltaTime = dt;
			Time.frameCount++;

			MonoBehaviour[] arr = s_listBehaviours.ToArray();
			foreach (MonoBehaviour mb in arr)
				if (!mb.bStarted && IsRunning(mb)) { mb.bStarted = true; Call(mb, Msgs(mb).Start); }
			foreach (MonoBehaviour mb in arr)
				if (mb.bStarted && IsRunning(mb)) Call(mb, Msgs(mb).Update);
			foreach (Func<bool> ticker in s_listTickers.ToArray())
				if (!ticker()) s_listTickers.Remove(ticker);

			foreach (Coroutine co in s_listCoroutines.ToArray())
			{
				if (!co.bDone && !(co.owner && co.owner.gameObject.activeInHierarchy)) co.bDone = true;
				if (!co.bDone && co.nFrame != Time.frameCount) co.Step();
			}
			s_listCoroutines.RemoveAll(co => co.bDone);

			foreach (var d in s_listDelayed.Where(d => d.due <= Time.s_dTime + Time.EPSILON).ToArray())
			{
				s_listDelayed.Remove(d);
				Object.Destroy(d.obj);
			}
			ApplyDestroys();
			Input.Latch();
		}

		public static void Pause(bool pause)
		{
			foreach (MonoBehaviour mb in s_listBehaviours.ToArray())
				if (mb) Call(mb, Msgs(mb).OnApplicationPause, pause);
		}

		// A scene change: every in-scene object but the DontDestroyOnLoad ones goes at once.
		public static void Clear() => DestroyRoots(g => !g.bKeep);

		// For tests: everything goes, DontDestroyOnLoad too; time, input, scene and event records restart.
		public static void Reset()
		{
			DestroyRoots(g => true);
			s_listPending.Clear();
			s_listDelayed.Clear();
			s_listCoroutines.Clear();
			s_listTickers.Clear();
			Time.s_dTime = 0;
			Time.deltaTime = 0f;
			Time.frameCount = 0;
			Input.Reset();
			Screen.SetResolution(720, 1280, true, 60);
			EventSystems.EventSystem.current.pointerOverGameObject = false;
			SceneManager.Reset();
			Analytics.Analytics.Events.Clear();
			Firebase.Analytics.FirebaseAnalytics.Events.Clear();
			AudioSource.Events.Clear();
		}

		static void DestroyRoots(Func<GameObject, bool> which)
		{
			foreach (GameObject go in GameObject.s_listLive.Where(g => g.transform.parent is null && which(g)).ToArray())
				Kill(go);
			ApplyDestroys();
		}

		static void ApplyDestroys()
		{
			while (s_listPending.Count > 0)
			{
				Object obj = s_listPending[0];
				s_listPending.RemoveAt(0);
				Kill(obj);
			}
		}

		static void Kill(Object obj)
		{
			if (obj.bDestroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform ch in go.transform.listChildren.ToArray()) Kill(ch.gameObject);
				foreach (Component c in go.listComps.ToArray()) Kill(c);
				go.bDestroyed = true;
				GameObject.s_listLive.Remove(go);
				go.transform.m_Parent?.listChildren.Remove(go.transform);
			}
			else if (obj is Component comp)
			{
				if (comp is MonoBehaviour mb)
				{
					Call(mb, Msgs(mb).OnDestroy);
					s_listBehaviours.Remove(mb);
				}
				comp.bDestroyed = true;
				if (!(comp is Transform)) comp.gameObject.listComps.Remove(comp);
			}
			else obj.bDestroyed = true;
		}

		static bool IsRunning(MonoBehaviour mb) => !mb.bDestroyed && mb.enabled && mb.gameObject.activeInHierarchy;

		internal static Messages Msgs(MonoBehaviour mb)
		{
			Type t = mb.GetType();
			if (!s_dictMsgs.TryGetValue(t, out Messages m))
				s_dictMsgs[t] = m = new Messages
				{
					Awake = FindMethod(t, "Awake", 0), Start = FindMethod(t, "Start", 0), Update = FindMethod(t, "Update", 0),
					OnDestroy = FindMethod(t, "OnDestroy", 0), OnApplicationPause = FindMethod(t, "OnApplicationPause", 1),
				};
			return m;
		}

		internal static MethodInfo FindMethod(Type t, string name, int nParams)
		{
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == nParams) return m;
			return null;
		}

		internal static void Call(MonoBehaviour mb, MethodInfo m, params object[] args)
		{
			m?.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}
}
