// Stand-in for the Unity engine's data services (PlayerPrefs, JsonUtility, Resources, TextAsset), written from this project's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> s_dict = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue = 0) => s_dict.TryGetValue(key, out object v) && v is int n ? n : defaultValue;
		public static string GetString(string key, string defaultValue = "") => s_dict.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) { s_dict[key] = value; }
		public static void SetString(string key, string value) { s_dict[key] = value; }
		public static bool HasKey(string key) => s_dict.ContainsKey(key);
		public static void DeleteAll() { s_dict.Clear(); }
	}

	// Like Unity: public fields only (no properties, no [NonSerialized]), enums as numbers, missing fields keep their defaults.
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions
		{
			IncludeFields = true,
			TypeInfoResolver = new DefaultJsonTypeInfoResolver
			{
				Modifiers =
				{
					ti =>
					{
						if (ti.Kind != JsonTypeInfoKind.Object) return;
						for (int i = ti.Properties.Count - 1; i >= 0; i--)
							if (!(ti.Properties[i].AttributeProvider is FieldInfo f) || f.IsDefined(typeof(NonSerializedAttribute), false)) ti.Properties.RemoveAt(i);
					},
				},
			},
		};

		public static string ToJson(object obj) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), s_Options);
		public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, s_Options);
	}

	public class TextAsset : Object
	{
		public string text { get; }
		public TextAsset(string text) { this.text = text; }
	}

	// Text files come from <directory of this assembly>/Resources/<path>.<any extension>; as in Unity, the path leaves the extension out.
	// Art is not shipped: prefabs, sprites and clips are blank placeholders named after the last path segment.
	public static class Resources
	{
		static readonly Dictionary<(string, Type), Object> s_dictCache = new Dictionary<(string, Type), Object>();

		static readonly string s_szRoot = Path.Combine(Path.GetDirectoryName(typeof(Resources).Assembly.Location) ?? "", "Resources");

		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path, Type type)
		{
			if (type == typeof(TextAsset))
			{
				string dir = Path.GetDirectoryName(Path.Combine(s_szRoot, path));
				string file = Directory.Exists(dir) ? Directory.EnumerateFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)) : null;
				return file != null ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
			}
			if (s_dictCache.TryGetValue((path, type), out Object cached) && cached) return cached;

			string name = path.Substring(path.LastIndexOf('/') + 1);
			Object obj;
			if (type == typeof(GameObject))
			{
				GameObject go = GameObject.MakeAsset(name);
				go.AddComponent<Animator>();
				obj = go;
			}
			else
			{
				obj = (Object)Activator.CreateInstance(type, true);
				obj.name = name;
			}
			return s_dictCache[(path, type)] = obj;
		}

		public static void UnloadAsset(Object assetToUnload) { }
	}
}
