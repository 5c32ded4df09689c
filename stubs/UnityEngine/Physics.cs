// Stand-in for the Unity engine: colliders, rigidbodies and Physics. There is no simulation:
// queries are answered against the enabled colliders' world bounds, and the fixed step sends the
// trigger messages for overlapping bounds. A Rigidbody keeps what is set on it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum QueryTriggerInteraction { UseGlobal, Ignore }
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1 }
	public enum SimulationMode { FixedUpdate, Script }
	public enum RigidbodyInterpolation { None }
	public enum CollisionDetectionMode { Continuous, ContinuousDynamic }
	[Flags] public enum RigidbodyConstraints { None = 0, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64 }

	public partial class PhysicMaterial : Object
	{
		public PhysicMaterial() { }
		public PhysicMaterial(string name) { this.name = name; }
	}

	public partial class Collider : Component
	{
		bool enabledFlag = true;
		public bool enabled { get { return enabledFlag; } set { enabledFlag = value; } }
		public bool isTrigger;
		public PhysicMaterial sharedMaterial;
		public PhysicMaterial material { get { return sharedMaterial ??= new PhysicMaterial(); } set { sharedMaterial = value; } }
		internal readonly HashSet<Collider> ignored = new HashSet<Collider>();
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
		/// <summary>The shape's own box, in the object's local space.</summary>
		internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.one);
		public Bounds bounds
		{
			get
			{
				Bounds lb = LocalBounds; Vector3 c = lb.center, e = lb.extents;
				var b = new Bounds(transform.TransformPoint(c), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(transform.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return b;
			}
		}
		public Vector3 ClosestPoint(Vector3 p) => bounds.ClosestPoint(p);
		internal bool Live => !destroyed && enabledFlag && gameObject.activeInHierarchy;
	}

	public partial class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Bounds LocalBounds => new Bounds(center, size);
	}
	public partial class SphereCollider : Collider
	{
		public Vector3 center; public float radius = 0.5f;
		internal override Bounds LocalBounds => new Bounds(center, Vector3.one * radius * 2f);
	}
	public partial class CapsuleCollider : Collider
	{
		public Vector3 center; public float radius = 0.5f, height = 2f; public int direction = 1;
		internal override Bounds LocalBounds
		{
			get { Vector3 s = Vector3.one * radius * 2f; s[direction] = Math.Max(height, radius * 2f); return new Bounds(center, s); }
		}
	}
	public partial class MeshCollider : Collider
	{
		public Mesh sharedMesh; public bool convex;
		internal override Bounds LocalBounds => sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
	}

	public partial class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
		public float mass = 1f, drag, angularDrag = 0.05f;
		public bool isKinematic, useGravity = true;
		public RigidbodyConstraints constraints;
		public RigidbodyInterpolation interpolation;
		public CollisionDetectionMode collisionDetectionMode;
		bool sleeping;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);
		/// <summary>
		/// This stub moves the transform at once. Unity applies MovePosition during the next
		/// physics step.
		/// </summary>
		public void MovePosition(Vector3 p) { transform.position = p; }
		// Forces change the kept velocity as Unity's force modes say, over one fixed step.
		public void AddForce(Vector3 f) => AddForce(f, ForceMode.Force);
		public void AddForce(Vector3 f, ForceMode mode) { if (!isKinematic) { velocity += DeltaV(f, mode); sleeping = false; } }
		public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force) { if (!isKinematic) angularVelocity += DeltaV(t, mode); }
		public void AddForceAtPosition(Vector3 f, Vector3 p) => AddForceAtPosition(f, p, ForceMode.Force);
		public void AddForceAtPosition(Vector3 f, Vector3 p, ForceMode mode)
		{
			AddForce(f, mode);
			AddTorque(Vector3.Cross(p - worldCenterOfMass, f), mode);
		}
		Vector3 DeltaV(Vector3 f, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: return f * Time.fixedDeltaTime / Math.Max(mass, 1e-7f);
				case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
				case ForceMode.Impulse: return f / Math.Max(mass, 1e-7f);
				default: return f;
			}
		}
		public Vector3 GetPointVelocity(Vector3 p) => velocity + Vector3.Cross(angularVelocity, p - worldCenterOfMass);
	}

	public partial struct RaycastHit
	{
		internal Collider col;
		public Vector3 point, normal;
		public float distance;
		public Collider collider => col;
		public Transform transform => col != null ? col.transform : null;
	}

	public partial struct ContactPoint
	{
		public Vector3 point;
	}

	public partial class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts = new ContactPoint[0];
		public Rigidbody rigidbody => collider?.attachedRigidbody;
		public ContactPoint GetContact(int i) => contacts[i];
	}

	public static partial class Physics
	{
		public static bool queriesHitTriggers = true;
		public static SimulationMode simulationMode = SimulationMode.FixedUpdate;
		public const int DefaultRaycastLayers = ~4, AllLayers = ~0;

		static IEnumerable<Collider> Colliders()
		{
			foreach (GameObject go in Engine.objects.ToArray())
				if (!go.destroyed && go.activeInHierarchy && !go.IsAsset)
					foreach (Component c in go.components) if (c is Collider col && col.Live) yield return col;
		}
		static bool Accept(Collider c, int mask, QueryTriggerInteraction q)
		{
			if ((mask & (1 << c.gameObject.layer)) == 0) return false;
			if (c.isTrigger && (q == QueryTriggerInteraction.Ignore || (q == QueryTriggerInteraction.UseGlobal && !queriesHitTriggers))) return false;
			return true;
		}
		internal static bool RayCollider(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = default;
			Bounds b = c.bounds;
			// As in Unity, a ray that starts inside a collider does not hit it.
			if (b.Contains(ray.origin) || !b.IntersectRay(ray, out float d) || d > maxDistance) return false;
			Vector3 p = ray.GetPoint(d);
			Vector3 n = Vector3.zero, rel = p - b.center;
			float best = -1f;
			for (int i = 0; i < 3; i++)
			{
				float e = b.extents[i] > 0 ? Math.Abs(rel[i]) / b.extents[i] : 1f;
				if (e > best) { best = e; n = Vector3.zero; n[i] = Math.Sign(rel[i]) == 0 ? 1 : Math.Sign(rel[i]); }
			}
			hit = new RaycastHit { col = c, point = p, normal = n, distance = d };
			return true;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
			=> RaycastAllExcept(ray, maxDistance, layerMask, q, null);
		static RaycastHit[] RaycastAllExcept(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction q, Collider except)
		{
			var hits = new List<RaycastHit>();
			foreach (Collider c in Colliders())
				if (c != except && Accept(c, layerMask, q) && RayCollider(c, ray, maxDistance, out RaycastHit h)) hits.Add(h);
			// This stub sorts hits nearest first. Unity's RaycastAll returns its hits in no
			// guaranteed order.
			return hits.OrderBy(h => h.distance).ToArray();
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
			=> RaycastAll(new Ray(origin, direction), maxDistance, layerMask, q);
		internal static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask, QueryTriggerInteraction q, Collider except)
		{
			RaycastHit[] all = RaycastAllExcept(new Ray(origin, direction), maxDistance, layerMask, q, except);
			hit = all.Length > 0 ? all[0] : default;
			return all.Length > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
			=> Raycast(origin, direction, out hit, maxDistance, layerMask, q, null);
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
			=> Raycast(origin, direction, out _, maxDistance, layerMask, q);
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
			=> Colliders().Where(c => Accept(c, layerMask, q) && c.bounds.SqrDistance(position) <= radius * radius).ToArray();
		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
		{
			var box = new Bounds(center, Vector3.zero);
			for (int i = 0; i < 8; i++)
				box.Encapsulate(center + orientation * new Vector3((i & 1) == 0 ? -halfExtents.x : halfExtents.x, (i & 2) == 0 ? -halfExtents.y : halfExtents.y, (i & 4) == 0 ? -halfExtents.z : halfExtents.z));
			return Colliders().Where(c => Accept(c, layerMask, q) && c.bounds.Intersects(box)).ToArray();
		}

		public static void IgnoreCollision(Collider a, Collider b) => IgnoreCollision(a, b, true);
		public static void IgnoreCollision(Collider a, Collider b, bool ignore)
		{
			if (a == null || b == null) return;
			if (ignore) { a.ignored.Add(b); b.ignored.Add(a); } else { a.ignored.Remove(b); b.ignored.Remove(a); }
		}

		// Trigger messages: a trigger and a collider whose bounds overlap, one of them with a Rigidbody
		// get OnTriggerEnter, then Stay each step, then Exit.
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		internal static void SendTriggers()
		{
			Collider[] all = Colliders().ToArray();
			// Each collider's bounds and rigidbody once a step, not once a pair.
			Bounds[] bounds = all.Select(c => c.bounds).ToArray();
			Rigidbody[] bodies = all.Select(c => c.attachedRigidbody).ToArray();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Length; i++)
			{
				Collider t = all[i];
				if (!t.isTrigger) continue;
				for (int j = 0; j < all.Length; j++)
				{
					Collider o = all[j];
					if (o == t || (o.isTrigger && o.GetInstanceID() < t.GetInstanceID() && now.Contains((o, t)))) continue;
					if (bodies[i] == null && bodies[j] == null) continue;
					// Colliders of one rigidbody do not meet each other, as in Unity.
					if (bodies[j] == bodies[i]) continue;
					if (t.ignored.Contains(o) || !bounds[i].Intersects(bounds[j])) continue;
					now.Add((t, o));
				}
			}
			foreach (var p in now) Send(p, touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (var p in touching) if (!now.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed) Send(p, "OnTriggerExit");
			touching = now;
		}
		static void Send((Collider t, Collider o) p, string message)
		{
			// This stub skips MonoBehaviours that are disabled or inactive. Unity sends trigger
			// messages to disabled MonoBehaviours too.
			foreach (Component c in p.t.gameObject.components.ToArray()) if (c is MonoBehaviour mb && mb.isActiveAndEnabled) Engine.CallMessage(mb, message, p.o);
			foreach (Component c in p.o.gameObject.components.ToArray()) if (c is MonoBehaviour mb && mb.isActiveAndEnabled) Engine.CallMessage(mb, message, p.t);
		}
	}
}
