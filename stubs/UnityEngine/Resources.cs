// Stand-in for UnityEngine.Resources (Unity 4.x engine): loads from the folder named by env GAME_RESOURCES (default: Resources/ beside
// the program). A text file is a TextAsset, a .prefab file a prefab in the plain format below, any other file a blank placeholder of
// the asked type; nothing there gives null.
//
// The plain prefab format (the stand-in's own; a scene's layout, Scenes/<name>.prefab, is one too):
//   name: ComponentType, ComponentType     an object with its components (the first line is the prefab's root; "name" alone: none);
//                                          children are indented by one tab more than their parent; "#" starts a comment line.
//   Type.member = value                    indented like a child of the object, sets a public field or property of its component
//   member = value                         of that type (Transform too), or of the object itself (tag, layer, active).
// A value is read by the member's type: text for a string ("" for an empty one), a number, true/false, an enum's name, numbers
// apart for a vector, rotation or color ("0 1.5 0"); for an object or a component, the object of this prefab of that name or
// path ("UI Root/title", the root's own name left out), or "@path" for the resource at that path ("@SimpleDialog/Inform");
// "[a, b, c]" for an array or a list of those. A component's public GameObject or Component field left unset is bound to the
// object of the same name in the prefab.
using System;
using System.Collections.Generic;
using System.Globalization;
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

		// The name of the scene layout (Scenes/<name>.prefab, its case aside) that LoadLevel(name) loads: the scene's own, or for
		// "Main_3" the one that the missions share ("Main"); null when there is none.
		internal static string SceneLayout(string name)
		{
			string dir = Path.Combine(Root(), "Scenes");
			if (!Directory.Exists(dir)) return null;
			string[] files = Directory.GetFiles(dir, "*.prefab");
			foreach (string asked in new[] { name, name.Contains("_") ? name.Substring(0, name.LastIndexOf('_')) : null })
				foreach (string f in files)
					if (string.Equals(Path.GetFileNameWithoutExtension(f), asked, StringComparison.OrdinalIgnoreCase)) return Path.GetFileNameWithoutExtension(f);
			return null;
		}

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
			List<KeyValuePair<GameObject, string>> values = new List<KeyValuePair<GameObject, string>>();
			List<KeyValuePair<int, GameObject>> stack = new List<KeyValuePair<int, GameObject>>();
			Engine.buildingPrefab = true;
			try
			{
				foreach (string raw in lines)
				{
					if (raw.Trim().Length == 0 || raw.TrimStart().StartsWith("#")) continue;
					int depth = raw.Length - raw.TrimStart('\t').Length;
					string line = raw.Trim();
					while (stack.Count > 0 && stack[stack.Count - 1].Key >= depth) stack.RemoveAt(stack.Count - 1);
					if (line.Contains(" = ") && stack.Count > 0)
					{
						values.Add(new KeyValuePair<GameObject, string>(stack[stack.Count - 1].Value, line));
						continue;
					}
					int colon = line.EndsWith(":") ? line.Length - 1 : line.IndexOf(": ");
					string objectName = (colon < 0 ? line : line.Substring(0, colon)).Trim();
					GameObject go = new GameObject(objectName);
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
			foreach (KeyValuePair<GameObject, string> v in values) Set(name, v.Key, v.Value, made);
			foreach (GameObject go in made)
				foreach (Component c in go.components)
					if (!(c is Transform)) Bind(c, made);
			GameObject root = made[0];
			root.name = name;
			return root;
		}

		// A "Type.member = value" or "member = value" line of the object go.
		static void Set(string prefab, GameObject go, string line, List<GameObject> made)
		{
			int eq = line.IndexOf(" = ");
			string member = line.Substring(0, eq).Trim(), text = line.Substring(eq + 3).Trim();
			int dot = member.LastIndexOf('.');
			object target = go;
			if (dot >= 0)
			{
				Type type = Engine.FindType(member.Substring(0, dot));
				target = type == null ? null : go.GetComponent(type);
				member = member.Substring(dot + 1);
			}
			Type of = target?.GetType();
			FieldInfo f = of?.GetField(member, BindingFlags.Instance | BindingFlags.Public);
			PropertyInfo p = f == null ? of?.GetProperty(member, BindingFlags.Instance | BindingFlags.Public) : null;
			try
			{
				if (f != null) f.SetValue(target, Value(f.FieldType, text, made));
				else if (p != null && p.CanWrite) p.SetValue(target, Value(p.PropertyType, text, made));
				else Debug.LogError("Prefab " + prefab + ": " + go.name + " has no " + line.Substring(0, eq).Trim());
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
			{
				Debug.LogError("Prefab " + prefab + ": " + go.name + ": can't read " + line + " (" + e.Message + ")");
			}
		}

		static object Value(Type type, string text, List<GameObject> made)
		{
			Type element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
			if (element != null)
			{
				List<string> parts = Split(text.Trim('[', ']'));
				Array array = Array.CreateInstance(element, parts.Count);
				for (int i = 0; i < parts.Count; i++) array.SetValue(Value(element, parts[i], made), i);
				if (type.IsArray) return array;
				System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(type);
				foreach (object o in array) list.Add(o);
				return list;
			}
			if (type == typeof(string)) return text == "\"\"" ? "" : text;
			if (type.IsEnum) return Enum.Parse(type, text);
			if (type.IsPrimitive) return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
			if (typeof(Object).IsAssignableFrom(type))
			{
				if (text.StartsWith("@")) return Load(text.Substring(1), type == typeof(Object) ? typeof(GameObject) : type);
				GameObject go = made.Find(o => Named(o, text));
				if (go == null) throw new ArgumentException("no object " + text);
				return type.IsInstanceOfType(go) ? go : (object)go.GetComponent(type);
			}
			string[] numbers = text.Trim('(', ')').Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
			object[] args = Array.ConvertAll(numbers, n => (object)float.Parse(n, CultureInfo.InvariantCulture));
			return Activator.CreateInstance(type, args);
		}

		// Splits a list at its commas, not at those inside parentheses.
		static List<string> Split(string text)
		{
			List<string> parts = new List<string>();
			int depth = 0, from = 0;
			for (int i = 0; i <= text.Length; i++)
			{
				if (i < text.Length && text[i] == '(') depth++;
				else if (i < text.Length && text[i] == ')') depth--;
				else if (i == text.Length || text[i] == ',' && depth == 0)
				{
					string part = text.Substring(from, i - from).Trim();
					if (part.Length > 0) parts.Add(part);
					from = i + 1;
				}
			}
			return parts;
		}

		// Whether go is at the path given: its name, its parents' names before it (the prefab's root left out).
		static bool Named(GameObject go, string path)
		{
			Transform t = go.transform;
			string[] names = path.Split('/');
			for (int i = names.Length - 1; i >= 0; i--, t = t.parentTransform)
				if (t == null || t.gameObject.name != names[i]) return false;
			return true;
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
