// The stand-in engine's own frame loop and bookkeeping (no Unity counterpart): the host and the tests call Step, Run, RunUntil
// and Reset; the stand-in's classes keep their objects, behaviours, coroutines and timers here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Step runs one frame in Unity's order, but at most 10 fixed steps run per frame and any fixed
	/// time left over carries into later frames, unlike Unity, which bounds a frame's catching up
	/// by Time.maximumDeltaTime.
	/// </summary>
	public static class Engine
	{
		internal enum Phase { Fixed, Update, EndOfFrame }

		class InvokeTimer
		{
			public MonoBehaviour owner;
			public string methodName;
			public float at;
			public float repeat;
		}

		public static bool quit;
		// When set, Step keeps pace with the wall clock (each frame lasts its deltaTime), as a device would; the host sets it.
		public static bool realTime;
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		static double nextFrameAt;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static string pendingLevel;
		static bool inFrame;
		static bool loading;
		static float fixedTimeLeft;

		internal static bool buildingPrefab;
		[ThreadStatic] internal static GameObject constructingFor;

		// An exception that no code catches on one of the game's own threads (a request's) is logged and the app goes on, as in
		// the engine; the runtime alone would end the process.
		static Engine()
		{
			System.Runtime.ExceptionServices.ExceptionHandling.SetUnhandledExceptionHandler(e => {
				Debug.LogException(e);
				return true;
			});
		}

		// ---- the frame loop ----

		public static void Step(float deltaTime = 1f / 30f)
		{
			if (realTime) KeepPace(deltaTime);
			else WWW.WaitForReplies(deltaTime);
			inFrame = true;
			try
			{
				Time.Advance(deltaTime);
				StartNew();
				fixedTimeLeft += Time.deltaTime;
				float frameDelta = Time.deltaTime;
				for (int n = 0; fixedTimeLeft >= Time.fixedDeltaTime && n < 10; n++)
				{
					fixedTimeLeft -= Time.fixedDeltaTime;
					Time.deltaTime = Time.fixedDeltaTime;
					CallAll("FixedUpdate");
					RunCoroutines(Phase.Fixed);
				}
				// Physics.Simulate runs once a frame, after all the fixed steps, unlike Unity,
				// which steps physics after each FixedUpdate.
				Physics.Simulate();
				Time.deltaTime = frameDelta;
				CallAll("Update");
				RunCoroutines(Phase.Update);
				RunInvokes();
				CallAll("LateUpdate");
				RunCoroutines(Phase.EndOfFrame);
				DestroyDue();
			}
			finally
			{
				inFrame = false;
			}
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadLevel(level);
			}
			Input.EndFrame();
		}

		static void KeepPace(float deltaTime)
		{
			double now = clock.Elapsed.TotalSeconds;
			if (nextFrameAt < now - 1.0) nextFrameAt = now;
			if (nextFrameAt > now) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(nextFrameAt - now));
			nextFrameAt += deltaTime;
		}

		public static void Run(float seconds, float deltaTime = 1f / 30f)
		{
			for (float t = 0f; t < seconds - deltaTime * 0.001f; t += deltaTime) Step(deltaTime);
		}

		public static bool RunUntil(Func<bool> done, float maxSeconds, float deltaTime = 1f / 30f)
		{
			for (float t = 0f; t < maxSeconds; t += deltaTime)
			{
				if (done()) return true;
				Step(deltaTime);
			}
			return done();
		}

		/// <summary>
		/// Only OnDestroy is sent here, unlike a quitting Unity app, which sends OnApplicationQuit
		/// and then OnDisable before OnDestroy.
		/// </summary>
		public static void Reset()
		{
			// The run ends as a quitting app's does: each live behaviour gets OnDestroy (and lets go of static events).
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingDestroys.Clear();
			pendingLevel = null;
			fixedTimeLeft = 0f;
			quit = false;
			Time.Reset();
			Input.Clear();
			PlayerPrefs.Load();
			Resources.ClearCache();
			Application.Reset();
			lock (Debug.logs) Debug.logs.Clear();
		}

		// Sends OnApplicationPause(paused) to every live behaviour, as the engine does when the app goes to or comes from the background.
		public static void ApplicationPause(bool paused)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.live && !mb.destroyed) Call(mb, "OnApplicationPause", paused, 1);
		}

		internal static void LoadLevel(string name)
		{
			if (inFrame || loading)
			{
				pendingLevel = name;
				return;
			}
			string layout = Resources.SceneLayout(name);
			if (layout == null)
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keptOnLoad) go.DestroyNow(true);
			Application.loadedLevelName = string.Equals(layout, name, StringComparison.OrdinalIgnoreCase) ? layout : name;
			Time.LevelLoaded();
			loading = true;
			try
			{
				LoadScene(layout);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				loading = false;
			}
			// After the scene's Awakes and before its Starts, as the engine sends it.
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.live && !mb.destroyed) Call(mb, "OnLevelWasLoaded", Application.loadedLevel, 1);
		}

		// A scene's layout is the "scene" part of its prefab: its objects are made as the scene's own, at the root.
		static void LoadScene(string layout)
		{
			GameObject scene = ((GameObject)Resources.Load("Scenes/" + layout)).transform.Find("scene").gameObject;
			Transform made = ((GameObject)Clone(scene, null, null)).transform;
			foreach (Transform t in made.children) t.parentTransform = null;
			made.children.Clear();
			DestroyGameObject(made.gameObject, false);
		}

		// ---- objects ----

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static List<GameObject> LiveObjects()
		{
			List<GameObject> live = new List<GameObject>();
			foreach (GameObject go in objects)
				if (!go.destroyed) live.Add(go);
			return live;
		}

		internal static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject go in objects)
					if (go.name == name && go.activeInHierarchy) return go;
				return null;
			}
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in objects)
			{
				if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
				Transform t = go.transform;
				int i = parts.Length - 1;
				for (; i >= 0 && t != null && t.gameObject.name == parts[i]; i--) t = t.parent;
				if (i < 0 && (!rooted || t == null)) return go;
			}
			return null;
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("AddComponent asking for invalid type " + type);
				return null;
			}
			if (type == typeof(Transform)) return go.transform;
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
					if (needed != null && go.GetComponent(needed) == null) AddComponent(go, needed);
			GameObject before = constructingFor;
			Component c;
			constructingFor = go;
			try
			{
				c = (Component)Activator.CreateInstance(type, true);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
			finally
			{
				constructingFor = before;
			}
			c.owner = go;
			if (IsGameType(type)) FillSerialized(c, 0);
			go.components.Add(c);
			if (c is MonoBehaviour mb && !go.isPrefab)
			{
				behaviours.Add(mb);
				if (go.activeInHierarchy) Wake(mb);
			}
			return c;
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
			}
			if (!mb.destroyed && mb.enabled && !mb.live && mb.gameObject.activeInHierarchy)
			{
				mb.live = true;
				Call(mb, "OnEnable");
			}
		}

		static void Sleep(MonoBehaviour mb)
		{
			StopCoroutines(mb, c => true);
			if (!mb.live) return;
			mb.live = false;
			Call(mb, "OnDisable");
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (go.isPrefab || go.destroyed || go.activeInHierarchy == wasActive) return;
			bool now = go.activeInHierarchy;
			foreach (GameObject g in Subtree(go))
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour mb && !mb.destroyed)
					{
						if (now) Wake(mb);
						else Sleep(mb);
					}
		}

		// go and the objects under it whose own active flag is set: those whose state follows go's.
		static List<GameObject> Subtree(GameObject go)
		{
			List<GameObject> list = new List<GameObject> { go };
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) list.AddRange(Subtree(child.gameObject));
			return list;
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || !mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
			if (mb.enabled && !mb.live)
			{
				mb.live = true;
				Call(mb, "OnEnable");
			}
			else if (!mb.enabled && mb.live)
			{
				mb.live = false;
				Call(mb, "OnDisable");
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void DestroyDue()
		{
			for (int round = 0; round < 10; round++)
			{
				List<Object> due = new List<Object>();
				pendingDestroys.RemoveAll(p =>
				{
					if (p.Value > Time.time) return false;
					due.Add(p.Key);
					return true;
				});
				if (due.Count == 0) return;
				foreach (Object obj in due)
					if (!obj.destroyed) obj.DestroyNow(true);
			}
		}

		internal static void DestroyGameObject(GameObject go, bool callbacks)
		{
			if (go.destroyed) return;
			foreach (Transform child in go.transform.children.ToArray()) DestroyGameObject(child.gameObject, callbacks);
			for (int i = go.components.Count - 1; i >= 1; i--) RemoveComponent(go.components[i], callbacks);
			Transform own = go.transform;
			go.destroyed = true;
			own.destroyed = true;
			Transform parent = own.parentTransform;
			if (parent != null) parent.children.RemoveAll(t => ReferenceEquals(t, own));
			objects.RemoveAll(o => ReferenceEquals(o, go));
		}

		internal static void DestroyComponent(Component c, bool callbacks)
		{
			if (c is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed.");
				return;
			}
			RemoveComponent(c, callbacks);
			if (c.gameObject != null) c.gameObject.components.RemoveAll(o => ReferenceEquals(o, c));
		}

		static void RemoveComponent(Component c, bool callbacks)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb)
			{
				StopCoroutines(mb, r => true);
				CancelInvoke(mb, null);
				if (callbacks && mb.live) Call(mb, "OnDisable");
				mb.live = false;
				if (callbacks && mb.awoken) Call(mb, "OnDestroy");
				behaviours.RemoveAll(o => ReferenceEquals(o, mb));
			}
			c.destroyed = true;
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if ((object)original == null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy = original.CloneObject();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> made = new List<GameObject>();
			GameObject root = CloneTree(source, null, map, made);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (!(pair.Value is Component c) || c is Transform) continue;
				if (IsGameType(c.GetType())) CopySerialized(pair.Key, c, map, 0);
				else Repoint(c, map);
			}
			root.name = source.name + "(Clone)";
			Transform t = root.transform;
			t.localPosition = position ?? source.transform.position;
			t.localRotation = rotation ?? source.transform.rotation;
			foreach (GameObject go in made)
			{
				go.isPrefab = false;
				objects.Add(go);
				foreach (Component c in go.components)
					if (c is MonoBehaviour mb) behaviours.Add(mb);
			}
			foreach (GameObject go in made)
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour mb && !mb.destroyed) Wake(mb);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, GameObject parent, Dictionary<Object, Object> map, List<GameObject> made)
		{
			buildingPrefab = true;
			GameObject go;
			try
			{
				go = new GameObject(source.name);
			}
			finally
			{
				buildingPrefab = false;
			}
			made.Add(go);
			go.tag = source.tag;
			go.layer = source.layer;
			go.isStatic = source.isStatic;
			if (!source.activeSelf) go.SetActive(false);
			Transform t = go.transform, st = source.transform;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			if (parent != null)
			{
				t.parentTransform = parent.transform;
				parent.transform.children.Add(t);
			}
			map[source] = go;
			map[st] = t;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy;
				if (IsGameType(c.GetType()))
				{
					copy = Construct(c.GetType(), go);
					if (copy is Behaviour b) b.enabled = ((Behaviour)c).enabled;
				}
				else
				{
					copy = (Component)c.CloneObject();
					copy.owner = go;
				}
				if (copy is MonoBehaviour mb)
				{
					mb.awoken = false;
					mb.started = false;
					mb.live = false;
				}
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in st.children.ToArray())
				if (!child.destroyed) CloneTree(child.gameObject, go, map, made);
			return go;
		}

		// The game's own components are cloned as the engine does: a new instance (its constructor and field initializers run),
		// then the serialized fields (public or [SerializeField], of a type the engine serializes) are copied from the original.
		static bool IsGameType(Type type) { return type.Assembly.GetName().Name == "Assembly-CSharp"; }

		static Component Construct(Type type, GameObject go)
		{
			GameObject before = constructingFor;
			constructingFor = go;
			try
			{
				Component c = (Component)Activator.CreateInstance(type, true);
				c.owner = go;
				return c;
			}
			finally
			{
				constructingFor = before;
			}
		}

#pragma warning disable SYSLIB0050
		static void CopySerialized(object source, object copy, Dictionary<Object, Object> map, int depth)
		{
			for (Type type = copy.GetType(); type != null && type != typeof(object) && type.Assembly != typeof(Engine).Assembly; type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType, true))
						f.SetValue(copy, CopyValue(f.GetValue(source), map, depth));
		}

		static bool Serializable(Type t, bool collection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType && t.Assembly == typeof(Engine).Assembly) return true;
			if (t.IsArray) return collection && t.GetArrayRank() == 1 && Serializable(t.GetElementType(), false);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return collection && Serializable(t.GetGenericArguments()[0], false);
			return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly
				&& (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		// As the engine's serializer leaves them: a serialized string, list, array or serializable class is never null.
		static void FillSerialized(object target, int depth)
		{
			for (Type type = target.GetType(); type != null && type != typeof(object) && type.Assembly != typeof(Engine).Assembly; type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType, true)) continue;
					Type t = f.FieldType;
					if (f.GetValue(target) != null || typeof(Object).IsAssignableFrom(t) || t.IsValueType) continue;
					if (t == typeof(string)) f.SetValue(target, "");
					else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
					else if (depth < 7 && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
					{
						object made = Activator.CreateInstance(t, true);
						if (!(made is IList)) FillSerialized(made, depth + 1);
						f.SetValue(target, made);
					}
				}
		}
#pragma warning restore SYSLIB0050

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object n) ? n : o;
			Type t = v.GetType();
			if (v is Array array)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(copy.GetValue(i), map, depth), i);
				return copy;
			}
			if (t.IsPrimitive || t.IsEnum || v is string || t.Assembly == typeof(Engine).Assembly) return v;
			if (v is IList list && t.IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object e in list) copy.Add(CopyValue(e, map, depth));
				return copy;
			}
			if (depth >= 7) return null;
			object made = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			CopySerialized(v, made, map, depth + 1);
			return made;
		}

		// Fields of a cloned component that point inside the cloned tree are pointed at the clones; lists and arrays are copied.
		static void Repoint(Component c, Dictionary<Object, Object> map)
		{
			for (Type type = c.GetType(); type != null && type.Assembly != typeof(Engine).Assembly; type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(c);
					if (v is Object o)
					{
						if (map.TryGetValue(o, out Object n)) f.SetValue(c, n);
					}
					else if (v is Array array && !f.IsInitOnly)
					{
						Array copy = (Array)array.Clone();
						for (int i = 0; i < copy.Length; i++)
							if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object n)) copy.SetValue(n, i);
						f.SetValue(c, copy);
					}
					else if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>) && !f.IsInitOnly)
					{
						IList copy = (IList)Activator.CreateInstance(v.GetType());
						foreach (object e in list) copy.Add(e is Object eo && map.TryGetValue(eo, out Object n) ? n : e);
						f.SetValue(c, copy);
					}
				}
		}

		// ---- calls by name ----

		static MethodInfo[] MethodsNamed(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo[] found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
			found = list.ToArray();
			methods[(type, name)] = found;
			return found;
		}

		// Calls mb's method of that name; args = 0: without an argument, 1: with value. Returns false when there is no such method.
		internal static bool Call(MonoBehaviour mb, string name) { return Call(mb, name, null, 0); }

		internal static bool Call(MonoBehaviour mb, string name, object value, int args)
		{
			MethodInfo chosen = null;
			foreach (MethodInfo m in MethodsNamed(mb.GetType(), name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (args == 1 && ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
				{
					chosen = m;
					break;
				}
				if (ps.Length == 0 && (chosen == null || chosen.GetParameters().Length > 0)) chosen = m;
				else if (chosen == null && ps.Length == 1) chosen = m;
			}
			if (chosen == null) return false;
			object[] arguments = new object[chosen.GetParameters().Length];
			if (arguments.Length == 1)
			{
				Type p = chosen.GetParameters()[0].ParameterType;
				arguments[0] = value != null && p.IsInstanceOfType(value) ? value : (p.IsValueType ? Activator.CreateInstance(p) : null);
			}
			try
			{
				object result = chosen.Invoke(mb, arguments);
				if (result is IEnumerator routine) StartCoroutine(mb, routine, name);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return true;
		}

		internal static bool Message(GameObject go, string name, object value)
		{
			bool received = false;
			if (!go.activeInHierarchy) return false;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) received |= Call(mb, name, value, 1);
			return received;
		}

		static void CallAll(string name)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.live && mb.started && !mb.destroyed && mb.enabled) Call(mb, name);
		}

		static void StartNew()
		{
			for (int round = 0; round < 100; round++)
			{
				List<MonoBehaviour> fresh = behaviours.FindAll(mb => mb.live && !mb.started && !mb.destroyed);
				if (fresh.Count == 0) return;
				foreach (MonoBehaviour mb in fresh)
				{
					if (mb.started || !mb.live || mb.destroyed) continue;
					mb.started = true;
					Call(mb, "Start");
				}
			}
		}

		// ---- coroutines and Invoke ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine(mb, routine, methodName);
			if (routine == null || mb.destroyed || (mb.gameObject != null && !mb.gameObject.activeInHierarchy))
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				c.done = true;
				return c;
			}
			coroutines.Add(c);
			c.lastFrame = Time.frameCount;
			c.Advance();
			if (c.done) coroutines.Remove(c);
			return c;
		}

		internal static IEnumerator CallForRoutine(MonoBehaviour mb, string name, object value)
		{
			foreach (MethodInfo m in MethodsNamed(mb.GetType(), name))
			{
				if (!typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) continue;
				int n = m.GetParameters().Length;
				try
				{
					return (IEnumerator)m.Invoke(mb, n == 0 ? new object[0] : new[] { value });
				}
				catch (TargetInvocationException e)
				{
					Debug.LogException(e.InnerException ?? e);
					return null;
				}
			}
			return null;
		}

		internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> which)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == mb && which(c)) c.done = true;
			coroutines.RemoveAll(c => c.done);
		}

		static void RunCoroutines(Phase phase)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed)
				{
					c.done = true;
					continue;
				}
				if (phase == Phase.Update && c.lastFrame == Time.frameCount) continue;
				if (!c.ReadyIn(phase)) continue;
				c.lastFrame = Time.frameCount;
				c.Advance();
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void AddInvoke(MonoBehaviour mb, string methodName, float time, float repeat)
		{
			invokes.Add(new InvokeTimer { owner = mb, methodName = methodName, at = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string methodName)
		{
			invokes.RemoveAll(i => i.owner == (object)mb && (methodName == null || i.methodName == methodName));
		}

		internal static bool IsInvoking(MonoBehaviour mb, string methodName)
		{
			return invokes.Exists(i => i.owner == (object)mb && (methodName == null || i.methodName == methodName));
		}

		static void RunInvokes()
		{
			foreach (InvokeTimer timer in invokes.ToArray())
			{
				if (!invokes.Contains(timer) || timer.at > Time.time) continue;
				if (timer.owner.destroyed)
				{
					invokes.Remove(timer);
					continue;
				}
				if (timer.repeat >= 0f) timer.at += Mathf.Max(timer.repeat, 0.0001f);
				else invokes.Remove(timer);
				if (!Call(timer.owner, timer.methodName))
					Debug.LogError("Trying to Invoke method: " + timer.owner.GetType().Name + "." + timer.methodName + " couldn't be called.");
			}
		}

		// ---- types by name ----

		internal static Type FindType(string name)
		{
			if (types.TryGetValue(name, out Type found)) return found;
			// Component types of an assembly not loaded yet (the plug-ins, before anything touched them) count too.
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				foreach (AssemblyName r in a.GetReferencedAssemblies())
					try { Assembly.Load(r); } catch (Exception) { }
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] all;
				try
				{
					all = a.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					all = Array.FindAll(e.Types, t => t != null);
				}
				foreach (Type t in all)
					if ((t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t))
					{
						types[name] = t;
						return t;
					}
			}
			return null;
		}

		internal static bool TypeIsNamed(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
				if (t.Name == name || t.FullName == name) return true;
			return false;
		}

		internal static T[] Cast<T>(Component[] found)
		{
			T[] typed = new T[found.Length];
			for (int i = 0; i < found.Length; i++) typed[i] = (T)(object)found[i];
			return typed;
		}
	}
}
