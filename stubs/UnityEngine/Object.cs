// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour), written from Unity's documented behaviour. The frame loop is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public partial class Object
	{
		static int nextId = 1;
		readonly int instanceId = nextId++;
		internal bool destroyed;
		internal bool destroyPending;
		string objName = "";

		public virtual string name { get { return objName; } set { objName = value ?? ""; } }
		public int GetInstanceID() => instanceId;
		public override string ToString() => name + " (" + GetType().FullName + ")";
		public override bool Equals(object o) => o is Object other ? this == other : (o == null && destroyed);
		public override int GetHashCode() => instanceId;

		static bool IsNull(Object o) => o is null || o.destroyed;
		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Engine.ScheduleDestroy(obj, t);
		}
		public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
		/// <summary>
		/// The allowDestroyingAssets argument is ignored in this stub, so an asset is destroyed
		/// like any scene object. Unity refuses to destroy an asset unless this argument is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj)) return;
			obj.DestroyNow();
		}
		internal virtual void DestroyNow() { destroyed = true; }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Only a root object is kept, as in Unity.
			if (go != null && go.transform.parent == null) go.keepOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T c = (T)Clone(original, null, false);
			Transform t = (c as GameObject)?.transform ?? (c as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return c;
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			T c = (T)Clone(original, parent, true);
			Transform t = (c as GameObject)?.transform ?? (c as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return c;
		}

		static Object Clone(Object original, Transform parent, bool worldPositionStays)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is Component comp)
			{
				GameObject copy = comp.gameObject.CloneHierarchy(parent, worldPositionStays);
				int index = comp.gameObject.components.IndexOf(comp);
				return copy.components[index];
			}
			if (original is GameObject go) return go.CloneHierarchy(parent, worldPositionStays);
			Object o = original.ShallowCopy();
			o.name = original.name + "(Clone)";
			return o;
		}
		// Assets (materials, meshes, textures...) copy themselves; a plain member-wise copy otherwise.
		internal virtual Object ShallowCopy()
		{
			Object o = (Object)MemberwiseClone();
			typeof(Object).GetField("instanceId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, nextId++);
			return o;
		}

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
		public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => FindObjectsOfType(typeof(T), includeInactive).Cast<T>().ToArray();
		/// <summary>
		/// This stub searches only scene GameObjects and their components, so asking for Object
		/// gives just the GameObjects. Unity also returns other loaded objects, such as
		/// ScriptableObjects.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type, bool includeInactive)
		{
			var result = new List<Object>();
			foreach (GameObject go in Engine.objects.ToArray())
			{
				if (go.destroyed || go.IsAsset || (!includeInactive && !go.activeInHierarchy)) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) { result.Add(go); continue; }
				foreach (Component c in go.components)
					if (!c.destroyed && type.IsInstanceOfType(c)) result.Add(c);
			}
			return result.ToArray();
		}
	}

	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool keepOnLoad;
		internal bool asset;
		/// <summary>A prefab: an asset outside the scene, which gets no messages and is found by no search.</summary>
		internal bool IsAsset => transform.root.gameObject.asset;
		public string tag = "Untagged";
		public int layer;
		public bool isStatic;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Engine.objects.Add(this);
			AddComponentInternal(typeof(Transform));
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => activeSelfFlag;
		public bool activeInHierarchy
		{
			get
			{
				if (destroyed) return false;
				for (Transform t = transform; t != null; t = t.parentTransform) if (!t.gameObject.activeSelfFlag) return false;
				return true;
			}
		}
		public SceneManagement.Scene scene => keepOnLoad ? new SceneManagement.Scene("DontDestroyOnLoad", -1) : SceneManagement.SceneManager.GetActiveScene();

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			if (IsAsset) { activeSelfFlag = value; return; }
			var before = transform.GetComponentsInChildren<Transform>(true).Select(t => (t.gameObject, t.gameObject.activeInHierarchy)).ToList();
			activeSelfFlag = value;
			foreach (var (go, was) in before)
			{
				bool now = go.activeInHierarchy;
				if (was == now) continue;
				foreach (Component c in go.components.ToArray())
					if (c is Behaviour b) { if (now) b.OnBecameActive(); else b.OnBecameInactive(); }
			}
		}

		public Component AddComponent(Type type)
		{
			Component c = AddComponentInternal(type);
			if (c is Behaviour b && activeInHierarchy && !IsAsset) b.OnBecameActive();
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		internal Component AddComponentInternal(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			Engine.InitSerializedFields(c, 0);
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
		public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => transform.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => transform.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => transform.GetComponentsInChildren<T>(includeInactive);

		/// <summary>
		/// This stub matches only the whole name. Unity also accepts a path with '/' that walks
		/// down the hierarchy.
		/// </summary>
		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => !g.destroyed && !g.IsAsset && g.activeInHierarchy && g.name == name);

		internal override void DestroyNow()
		{
			if (destroyed) return;
			if (activeInHierarchy) DeactivateForDestroy();
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
			Transform t = transform;
			t.SetParentInternal(null);
			// Every component gets OnDestroy while the others are still there, then all go.
			foreach (Component c in components.ToArray()) if (c != t && c is Behaviour b && !c.destroyed) b.OnDestroyed();
			foreach (Component c in components.ToArray()) if (c != t) c.destroyed = true;
			t.destroyed = true;
			destroyed = true;
			Engine.objects.Remove(this);
		}
		void DeactivateForDestroy()
		{
			foreach (Component c in components.ToArray()) if (c is Behaviour b) b.OnBecameInactive();
		}

		// Instantiate: copies the hierarchy; references into the copied hierarchy point at the copies.
		internal GameObject CloneHierarchy(Transform parent, bool worldPositionStays)
		{
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(this, map);
			root.name = name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component src && !(src is Transform)) Engine.CopyFields(src, (Component)pair.Value, map);
			Transform rt = root.transform;
			// The copy starts where the original stands in the world, unless it goes under a parent
			// keeping the original's local values.
			if (parent == null || worldPositionStays) { rt.localPosition = transform.position; rt.localRotation = transform.rotation; rt.localScale = transform.lossyScale; }
			if (parent != null) rt.SetParent(parent, worldPositionStays);
			if (rt.root.gameObject.asset) return root;
			var all = rt.GetComponentsInChildren<Transform>(true);
			foreach (Transform t in all)
				if (t.gameObject.activeInHierarchy)
					foreach (Component c in t.gameObject.components.ToArray()) if (c is Behaviour b) b.OnBecameActive();
			return root;
		}
		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, activeSelfFlag = src.activeSelfFlag, isStatic = src.isStatic };
			map[src] = go;
			Transform st = src.transform, dt = go.transform;
			dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
			map[st] = dt;
			for (int i = 1; i < src.components.Count; i++)
			{
				Component sc = src.components[i];
				if (sc.destroyed) continue;
				Component dc = go.AddComponentInternal(sc.GetType());
				map[sc] = dc;
			}
			foreach (Transform child in st.children.ToArray())
			{
				GameObject c = CopyTree(child.gameObject, map);
				c.transform.SetParentInternal(dt);
			}
			return go;
		}
	}

	public partial class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
		/// <summary>
		/// This stub only compares strings, so a tag that is not defined just gives false. Unity
		/// reports an error for a tag that is not defined.
		/// </summary>
		public bool CompareTag(string t) => go.tag == t;
		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var result = new List<T>();
			Collect(transform, includeInactive, result);
			return result.ToArray();
		}
		static void Collect<T>(Transform t, bool includeInactive, List<T> result)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy) return;
			foreach (Component c in t.gameObject.components) if (!c.destroyed && c is T tc) result.Add(tc);
			foreach (Transform child in t.children.ToArray()) Collect(child, includeInactive, result);
		}
		public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
		public T GetComponentInParent<T>(bool includeInactive) => GetComponentsInParent<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			var result = new List<T>();
			for (Transform t = transform; t != null; t = t.parentTransform)
			{
				if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
				foreach (Component c in t.gameObject.components) if (!c.destroyed && c is T tc) result.Add(tc);
			}
			return result.ToArray();
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			if (this is Behaviour b) b.OnDestroyed();
			destroyed = true;
			// This stub has no check for the Transform, so it can remove the Transform and leave
			// components[0] holding something else. Unity does not allow the Transform component
			// to be destroyed.
			go?.components.Remove(this);
		}
	}

	public partial class Behaviour : Component
	{
		bool enabledFlag = true;
		internal bool awoken, started, enabledCalled;
		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (go == null || !go.activeInHierarchy) return;
				if (value) { Engine.Call(this, "OnEnable"); enabledCalled = true; }
				else if (enabledCalled) { enabledCalled = false; Engine.Call(this, "OnDisable"); }
			}
		}
		public bool isActiveAndEnabled => enabledFlag && go != null && go.activeInHierarchy;

		internal void OnBecameActive()
		{
			if (destroyed) return;
			if (!awoken) { awoken = true; Engine.Call(this, "Awake"); }
			if (enabledFlag && !enabledCalled && !destroyed && go.activeInHierarchy) { enabledCalled = true; Engine.Call(this, "OnEnable"); }
		}
		internal void OnBecameInactive()
		{
			if (enabledCalled) { enabledCalled = false; Engine.Call(this, "OnDisable"); }
			if (this is MonoBehaviour mb) mb.StopAllCoroutines();
		}
		internal void OnDestroyed()
		{
			if (enabledCalled) { enabledCalled = false; Engine.Call(this, "OnDisable"); }
			if (this is MonoBehaviour mb) mb.StopAllCoroutines();
			if (awoken) Engine.Call(this, "OnDestroy");
		}
	}

	public partial class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<Engine.Invocation> invokes = new List<Engine.Invocation>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine(this, routine);
			coroutines.Add(co);
			co.Step();
			return co;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) { routine.finished = true; coroutines.Remove(routine); } }
		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in coroutines.ToArray()) if (c.Holds(routine)) StopCoroutine(c); }
		public void StopAllCoroutines() { foreach (Coroutine c in coroutines.ToArray()) c.finished = true; coroutines.Clear(); }
	}

	public partial class YieldInstruction { }
	public sealed partial class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed partial class WaitForEndOfFrame : YieldInstruction { }
	public sealed partial class WaitForFixedUpdate : YieldInstruction { }
	public abstract partial class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}
	public sealed partial class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting => Time.realtimeSinceStartup < until;
	}

	public sealed partial class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal string methodName;
		internal bool finished;
		internal float waitUntil;
		internal bool waitEndOfFrame, waitFixed;
		internal Coroutine waitFor;
		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner; stack.Push(routine);
			methodName = routine?.GetType().Name is string n && n.StartsWith("<") ? n.Substring(1, n.IndexOf('>') - 1) : null;
		}
		internal bool Holds(IEnumerator e) => stack.Contains(e);
		internal bool Ready(bool endOfFrame, bool fixedStep)
		{
			if (finished) return false;
			if (waitFor != null && !waitFor.finished) return false;
			if (Time.time < waitUntil) return false;
			if (waitEndOfFrame) return endOfFrame;
			if (waitFixed) return fixedStep;
			return !endOfFrame && !fixedStep;
		}
		// Runs the routine until its next yield.
		internal void Step()
		{
			waitFor = null; waitUntil = 0f; waitEndOfFrame = waitFixed = false;
			while (stack.Count > 0 && !finished)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); finished = true; break; }
				if (!more) { stack.Pop(); continue; }
				object y = top.Current;
				switch (y)
				{
					case null: return;
					case WaitForSeconds w: waitUntil = Time.time + w.seconds; return;
					case WaitForEndOfFrame _: waitEndOfFrame = true; return;
					case WaitForFixedUpdate _: waitFixed = true; return;
					case Coroutine c: waitFor = c; return;
					case AsyncOperation op: if (!op.isDone) { stack.Push(op.Wait()); } return;
					case IEnumerator nested: stack.Push(nested); continue;
					default: return;
				}
			}
			finished = true;
			owner.coroutines.Remove(this);
		}
	}

	public partial class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// This stub starts every operation as done, and yielding it does not wait. A Unity
		/// AsyncOperation usually completes on a later frame.
		/// </summary>
		public bool isDone { get; internal set; } = true;
		internal IEnumerator Wait() { while (!isDone) yield return null; }
	}
}
