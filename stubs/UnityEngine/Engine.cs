// Stand-in for the Unity engine: the player loop. The host (the example, a test) builds the scene,
// registers scene builders and calls Engine.RunFrame() once per frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();
		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		internal static string pendingScene;
		internal static string activeScene = "";
		static float fixedAccumulator;

		/// <summary>Registers the code that builds the objects of a scene, called by SceneManager.LoadScene.</summary>
		public static void RegisterScene(string name, Action builder) { sceneBuilders[name] = builder; }
		internal static IEnumerable<string> SceneNames => sceneBuilders.Keys;

		/// <summary>Creates a prefab: an asset that Instantiate copies into the scene.</summary>
		public static GameObject CreatePrefab(string name) => new GameObject(name) { asset = true };

		/// <summary>Destroys every object, those kept across scene loads too: a fresh start for the host.</summary>
		public static void DestroyAll()
		{
			pendingScene = null;
			foreach (GameObject go in objects.ToArray()) if (!go.destroyed && go.transform.parent == null) go.DestroyNow();
			pendingDestroy.Clear();
		}

		/// <summary>Loads a registered scene at once (the host's first scene).</summary>
		public static void LoadSceneNow(string name)
		{
			pendingScene = null;
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parentTransform == null && !go.keepOnLoad) go.DestroyNow();
			pendingDestroy.RemoveAll(p => p.obj.destroyed);
			activeScene = name;
			Time.timeSinceLevelLoad = 0f;
			if (!sceneBuilders.TryGetValue(name, out Action builder)) throw new ArgumentException("Scene '" + name + "' is not registered by the host.");
			builder();
		}

		/// <summary>Runs one frame: Start, FixedUpdate steps, Update, coroutines, Invoke, LateUpdate, end of frame, destroys.</summary>
		public static void RunFrame()
		{
			if (pendingScene != null) LoadSceneNow(pendingScene);
			Time.BeginFrame();
			foreach (Behaviour b in Live<Behaviour>()) if (!b.started && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.fixedTime += Time.fixedDeltaTime;
				foreach (Behaviour b in Live<Behaviour>()) if (b.started && b.isActiveAndEnabled) Call(b, "FixedUpdate");
				Physics.SendTriggers();
				RunCoroutines(false, true);
			}
			foreach (Behaviour b in Live<Behaviour>()) if (b.started && b.isActiveAndEnabled) Call(b, "Update");
			RunCoroutines(false, false);
			RunInvokes();
			foreach (Behaviour b in Live<Behaviour>()) if (b.started && b.isActiveAndEnabled) Call(b, "LateUpdate");
			RunCoroutines(true, false);
			Input.EndFrame();
			RunDestroys();
		}

		static List<T> Live<T>() where T : Component
		{
			var list = new List<T>();
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.activeInHierarchy && !go.IsAsset)
					foreach (Component c in go.components.ToArray()) if (c is T t && !c.destroyed) list.Add(t);
			return list;
		}

		static void RunCoroutines(bool endOfFrame, bool fixedStep)
		{
			foreach (MonoBehaviour mb in Live<MonoBehaviour>())
				foreach (Coroutine c in mb.coroutines.ToArray())
					if (!mb.destroyed && mb.gameObject.activeInHierarchy && c.Ready(endOfFrame, fixedStep)) c.Step();
		}

		internal class Invocation { public string method; public float time; public float repeat; }
		static void RunInvokes()
		{
			foreach (MonoBehaviour mb in Live<MonoBehaviour>())
				foreach (Invocation inv in mb.invokes.ToArray())
				{
					if (inv.time > Time.time || mb.destroyed) continue;
					if (inv.repeat > 0f) inv.time += inv.repeat; else mb.invokes.Remove(inv);
					Call(mb, inv.method);
				}
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (obj.destroyPending && delay > 0f) return;
			obj.destroyPending = true;
			pendingDestroy.Add((obj, Time.time + delay));
		}
		static void RunDestroys()
		{
			foreach (var p in pendingDestroy.ToArray())
			{
				if (p.time > Time.time) continue;
				pendingDestroy.Remove(p);
				if (!p.obj.destroyed) p.obj.DestroyNow();
			}
		}

		// Messages: Unity calls them by name, public or private; an exception is logged and the loop goes on.
		static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
		internal static MethodInfo FindMethod(Type t, string name)
		{
			if (methodCache.TryGetValue((t, name), out MethodInfo m)) return m;
			for (Type k = t; k != null && m == null; k = k.BaseType)
				m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			methodCache[(t, name)] = m;
			return m;
		}
		internal static void Call(Component c, string name) => CallMessage(c, name, null);
		internal static void CallMessage(Component c, string name, object arg)
		{
			MethodInfo m = FindMethod(c.GetType(), name);
			if (m == null || c.destroyed) return;
			try
			{
				object r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		static bool SerializableClass(Type t) => t.IsSerializable && !t.IsGenericType && t.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
		// Unity's serializer never leaves a serialized string, array, list or [Serializable] class null.
		internal static void InitSerializedFields(object o, int depth)
		{
			if (depth > 7) return;
			for (Type t = o.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
					Type ft = f.FieldType;
					object current = f.GetValue(o);
					if (current != null && !ft.IsValueType)
					{
						if (SerializableClass(current.GetType())) InitSerializedFields(current, depth + 1);
						continue;
					}
					if (ft.IsValueType && !ft.IsPrimitive && !ft.IsEnum && ft.Assembly != typeof(Object).Assembly && ft.IsSerializable && !ft.IsGenericType && ft.Assembly != typeof(object).Assembly)
					{
						object boxed = f.GetValue(o);
						InitSerializedFields(boxed, depth + 1);
						f.SetValue(o, boxed);
					}
					else if (ft == typeof(string)) f.SetValue(o, "");
					else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
					else if (ft.IsClass && !ft.IsAbstract && SerializableClass(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
					{
						object n = Activator.CreateInstance(ft);
						f.SetValue(o, n);
						InitSerializedFields(n, depth + 1);
					}
				}
		}

		// Instantiate: Unity copies the serialized fields (public, or marked [SerializeField]).
		internal static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					bool internalState = t.Assembly == typeof(Object).Assembly;
					if (!internalState && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (internalState && (f.Name == "go" || f.FieldType == typeof(List<Coroutine>) || f.FieldType == typeof(List<Invocation>) || f.Name == "awoken" || f.Name == "started" || f.Name == "enabledCalled")) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
				}
		}
		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || depth > 8) return v;
			if (v is Array a)
			{
				Array na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) nl.Add(CopyValue(e, map, depth + 1));
				return nl;
			}
			if (t.IsValueType || SerializableClass(t))
			{
				if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return v;
				object n = t.IsValueType ? v : Activator.CreateInstance(t, true);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsInitOnly) f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
				return n;
			}
			return v;
		}
	}

	public static partial class Time
	{
		/// <summary>
		/// Inside FixedUpdate this keeps the frame's time, where Unity returns fixedTime.
		/// </summary>
		public static float time { get; internal set; }
		/// <summary>
		/// Each frame's delta is frameStep scaled by timeScale, not the real time elapsed as in
		/// Unity. It also keeps this frame value inside FixedUpdate, where Unity gives
		/// fixedDeltaTime.
		/// </summary>
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float fixedTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		/// <summary>
		/// This counts frame steps rather than wall-clock time since startup as in Unity.
		/// </summary>
		public static float realtimeSinceStartup => unscaledTime;
		/// <summary>The length of one frame that the loop steps by; the host may change it.</summary>
		public static float frameStep = 1f / 60f;
		internal static void BeginFrame()
		{
			frameCount++;
			unscaledDeltaTime = frameStep;
			unscaledTime += frameStep;
			deltaTime = frameStep * timeScale;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
		}
	}
}

namespace UnityEngine.SceneManagement
{

	public partial struct Scene
	{
		public string name { get; }
		public int buildIndex { get; }
		internal Scene(string name, int index) { this.name = name; buildIndex = index; }
		/// <summary>
		/// This is always true, even for a default Scene, for which Unity gives false.
		/// </summary>
		public bool isLoaded => true;
	}

	public static partial class SceneManager
	{
		/// <summary>
		/// Here buildIndex is the name's index among the keys of the registered scene builders, or
		/// -1 when the name is not found, not the scene's place in Unity's build settings.
		/// </summary>
		public static Scene GetActiveScene() => new Scene(Engine.activeScene, Engine.SceneNames.ToList().IndexOf(Engine.activeScene));
		// The scene is replaced at the start of the next frame, as in Unity.
		public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
	}
}
