// Stand-in for UnityEngine.Resources (Unity 4.x engine): loads from the folder named by env GAME_RESOURCES (default: Resources/ beside
// the program). A text file is a TextAsset, a .prefab file a prefab in the plain format (one object a line, children indented by a
// tab, "name: ComponentType, ComponentType"), any other file a blank placeholder of the asked type; nothing there gives null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml" };

		static string Root()
		{
			string dir = Environment.GetEnvironmentVariable("GAME_RESOURCES");
			return string.IsNullOrEmpty(dir) ? Path.Combine(AppContext.BaseDirectory, "Resources") : dir;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = FindFile(path);
			if (file == null) return null;
			Object asset = Asset(file, systemTypeInstance);
			if (asset is GameObject prefab && typeof(Component).IsAssignableFrom(systemTypeInstance)) return prefab.GetComponent(systemTypeInstance);
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> found = new List<T>();
			foreach (Object o in LoadAll(path, typeof(T))) found.Add((T)o);
			return found.ToArray();
		}
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> found = new List<Object>();
			string dir = Path.Combine(Root(), path);
			if (!Directory.Exists(dir)) return found.ToArray();
			foreach (string file in Directory.GetFiles(dir))
			{
				Object o = Load(Path.Combine(path, Path.GetFileNameWithoutExtension(file)), systemTypeInstance);
				if (o != null) found.Add(o);
			}
			return found.ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
		public static void UnloadAsset(Object assetToUnload) { }

		internal static void ClearCache() { loaded.Clear(); }

		static string FindFile(string path)
		{
			string full = Path.Combine(Root(), path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			string[] files = Directory.GetFiles(dir, Path.GetFileName(full) + ".*");
			foreach (string f in files)
				if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full)) return f;
			return File.Exists(full) ? full : null;
		}

		static Object Asset(string file, Type asked)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			string key = ext == ".prefab" || Array.IndexOf(textExtensions, ext) >= 0 ? file : file + "|" + asked.FullName;
			if (loaded.TryGetValue(key, out Object cached) && cached) return cached;
			string name = Path.GetFileNameWithoutExtension(file);
			Object asset;
			if (Array.IndexOf(textExtensions, ext) >= 0) asset = new TextAsset(name, File.ReadAllBytes(file));
			else if (ext == ".prefab") asset = Prefab(name, File.ReadAllLines(file));
			else asset = Placeholder(ext, asked);
			if (asset != null) asset.name = name;
			loaded[key] = asset;
			return asset;
		}

		static Object Placeholder(string ext, Type asked)
		{
			Type type = asked;
			if (type == typeof(Object) || type.IsAbstract)
			{
				switch (ext)
				{
					case ".png": case ".jpg": case ".jpeg": case ".psd": case ".tga": type = typeof(Texture2D); break;
					case ".wav": case ".mp3": case ".ogg": case ".aif": type = typeof(AudioClip); break;
					case ".mat": type = typeof(Material); break;
					case ".controller": type = typeof(RuntimeAnimatorController); break;
					case ".fbx": case ".obj": type = typeof(Mesh); break;
					case ".shader": type = typeof(Shader); break;
					default: type = typeof(Object); break;
				}
			}
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) return Prefab("", new string[0]);
			return (Object)Activator.CreateInstance(type, true);
		}

		// Builds a prefab (not in the scene) from the plain format; a component's unset public GameObject or Component field is
		// bound to the object of the same name in the prefab.
		static GameObject Prefab(string name, string[] lines)
		{
			List<GameObject> made = new List<GameObject>();
			List<KeyValuePair<int, GameObject>> stack = new List<KeyValuePair<int, GameObject>>();
			Engine.buildingPrefab = true;
			try
			{
				foreach (string raw in lines)
				{
					if (raw.Trim().Length == 0 || raw.TrimStart().StartsWith("#")) continue;
					int depth = raw.Length - raw.TrimStart('\t').Length;
					string line = raw.Trim();
					int colon = line.EndsWith(":") ? line.Length - 1 : line.IndexOf(": ");
					string objectName = (colon < 0 ? line : line.Substring(0, colon)).Trim();
					GameObject go = new GameObject(objectName);
					while (stack.Count > 0 && stack[stack.Count - 1].Key >= depth) stack.RemoveAt(stack.Count - 1);
					if (stack.Count > 0)
					{
						go.transform.parentTransform = stack[stack.Count - 1].Value.transform;
						go.transform.parentTransform.children.Add(go.transform);
					}
					stack.Add(new KeyValuePair<int, GameObject>(depth, go));
					made.Add(go);
					if (colon < 0) continue;
					foreach (string typeName in line.Substring(colon + 1).Split(','))
					{
						string t = typeName.Trim();
						if (t.Length == 0) continue;
						Type type = Engine.FindType(t);
						if (type == null) Debug.LogError("Prefab " + name + ": no component type " + t);
						else go.AddComponent(type);
					}
				}
				if (made.Count == 0) made.Add(new GameObject(name));
			}
			finally
			{
				Engine.buildingPrefab = false;
			}
			foreach (GameObject go in made)
				foreach (Component c in go.components)
					if (!(c is Transform)) Bind(c, made);
			GameObject root = made[0];
			root.name = name;
			return root;
		}

		static void Bind(Component c, List<GameObject> made)
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				bool isObject = f.FieldType == typeof(GameObject), isComponent = typeof(Component).IsAssignableFrom(f.FieldType);
				if (!isObject && !isComponent || f.GetValue(c) as Object != null) continue;
				GameObject target = made.Find(go => go.name == f.Name) ?? made.Find(go => string.Equals(go.name, f.Name, StringComparison.OrdinalIgnoreCase));
				if (target == null) continue;
				f.SetValue(c, isObject ? target : (object)target.GetComponent(f.FieldType));
			}
		}
	}
}
