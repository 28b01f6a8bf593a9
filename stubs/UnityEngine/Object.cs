// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform, RectTransform), written from this project's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool bDestroyed;
		string m_Name = "";

		public virtual string name { get => m_Name; set => m_Name = value; }

		static bool IsNull(Object o) => o is null || o.bDestroyed;
		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => (o is null || o is Object) && this == (Object)o;
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

		public static void Destroy(Object obj) { if (obj) EngineLoop.s_listPending.Add(obj); }
		public static void Destroy(Object obj, float t)
		{
			if (t <= 0f) Destroy(obj);
			else if (obj) EngineLoop.s_listDelayed.Add((obj, Time.s_dTime + t));
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			Transform t = obj is Component c ? c.transform : ((GameObject)obj).transform;
			while (t.parent != null) t = t.parent;
			t.gameObject.bKeep = true;
		}

		public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);
		/// <summary>
		/// Only a GameObject can be cloned here. A Component original fails the cast and throws,
		/// unlike Unity, which clones the component's object and returns the matching component.
		/// </summary>
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			var go = (GameObject)(Object)original;
			return (T)(Object)Clone(go, parent, go.name + "(Clone)");
		}

		static GameObject Clone(GameObject src, Transform parent, string name)
		{
			var listNew = new List<MonoBehaviour>();
			GameObject go = CloneTree(src, parent, name, listNew);
			if (parent is null) go.transform.position = src.transform.position;
			// Awake runs for every cloned behaviour, even one under an inactive object. Unity
			// waits until the object becomes active.
			foreach (MonoBehaviour mb in listNew) EngineLoop.Call(mb, EngineLoop.Msgs(mb).Awake);
			return go;
		}

		static GameObject CloneTree(GameObject src, Transform parent, string name, List<MonoBehaviour> listNew)
		{
			var go = new GameObject(name) { tag = src.tag };
			foreach (Component c in src.listComps)
			{
				// Each component is created anew, so no field values reach the clone. Unity copies
				// serialized fields into the clone.
				Component n = go.AddComp(c.GetType());
				if (n is MonoBehaviour mb) listNew.Add(mb);
			}
			if (src.transform is RectTransform rs) ((RectTransform)go.transform).sizeDelta = rs.sizeDelta;
			go.transform.localScale = src.transform.localScale;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.SetParent(parent, false);
			foreach (Transform child in src.transform.listChildren.ToArray())
				CloneTree(child.gameObject, go.transform, child.gameObject.name, listNew);
			go.SetActive(src.activeSelf);
			return go;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
			=> GameObject.s_listLive.Where(g => g.activeInHierarchy).SelectMany(g => g.listComps.OfType<T>()).ToArray();
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> s_listLive = new List<GameObject>();
		internal readonly List<Component> listComps = new List<Component>();
		internal bool bInScene, bKeep;

		public string tag { get; set; } = "Untagged";
		public Transform transform { get; private set; }
		public GameObject gameObject => this;
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name) : this(name, true) { }
		GameObject(string name, bool inScene)
		{
			this.name = name;
			bInScene = inScene;
			transform = new Transform { m_GameObject = this };
			listComps.Add(transform);
			if (inScene) s_listLive.Add(this);
		}
		internal static GameObject MakeAsset(string name) => new GameObject(name, false);

		public void SetActive(bool value) { activeSelf = value; }

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			Component c = AddComp(type);
			// Awake runs here even when the object is inactive. Unity calls it only once the
			// object is active.
			if (c is MonoBehaviour mb && bInScene) EngineLoop.Call(mb, EngineLoop.Msgs(mb).Awake);
			return c;
		}

		internal Component AddComp(Type type)
		{
			if (type == typeof(Transform) || (type == typeof(RectTransform) && transform is RectTransform)) return transform;
			if (type == typeof(RectTransform))
			{
				Transform old = transform;
				var rt = new RectTransform { m_GameObject = this, localPosition = old.localPosition, localScale = old.localScale, m_Parent = old.m_Parent };
				rt.listChildren.AddRange(old.listChildren);
				foreach (Transform ch in rt.listChildren) ch.m_Parent = rt;
				if (old.m_Parent is not null) old.m_Parent.listChildren[old.m_Parent.listChildren.IndexOf(old)] = rt;
				listComps[0] = transform = rt;
				return rt;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			listComps.Add(c);
			if (bInScene && c is MonoBehaviour mb) EngineLoop.s_listBehaviours.Add(mb);
			return c;
		}

		public T GetComponent<T>() => listComps.OfType<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Collect(this, list, includeInactive);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			list.AddRange(go.listComps.OfType<T>());
			foreach (Transform ch in go.transform.listChildren) Collect(ch.gameObject, list, includeInactive);
		}

		/// <summary>
		/// A name holding '/' is matched whole, not walked as a path as in Unity.
		/// </summary>
		public static GameObject Find(string name) => s_listLive.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		public static GameObject[] FindGameObjectsWithTag(string tag) => s_listLive.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject.transform;
		public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
		public override string name { get => m_GameObject is null ? base.name : m_GameObject.name; set { if (m_GameObject is null) base.name = value; else m_GameObject.name = value; } }

		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
	}

	public class Transform : Component
	{
		internal Transform m_Parent;
		internal readonly List<Transform> listChildren = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 position
		{
			// World position is only the parent's position plus the local one. Parent scale and
			// rotation are ignored, unlike Unity.
			get => m_Parent is null ? localPosition : m_Parent.position + localPosition;
			set => localPosition = m_Parent is null ? value : value - m_Parent.position;
		}
		public Transform parent => m_Parent;
		public int childCount => listChildren.Count;

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 world = position;
			m_Parent?.listChildren.Remove(this);
			m_Parent = p;
			p?.listChildren.Add(this);
			if (worldPositionStays) position = world;
		}

		public Transform GetChild(int index) => listChildren[index];
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
				if ((t = t.listChildren.FirstOrDefault(c => c.gameObject.name == part)) is null) return null;
			return t;
		}

		public IEnumerator GetEnumerator() => listChildren.ToArray().GetEnumerator();
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; }
		public Rect rect => new Rect { width = sizeDelta.x, height = sizeDelta.y };
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool bStarted;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine { owner = this, nFrame = Time.frameCount };
			co.stack.Push(routine);
			EngineLoop.s_listCoroutines.Add(co);
			co.Step();
			return co;
		}
	}
}
