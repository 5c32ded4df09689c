// Stand-in for the Unity engine: colliders, rigidbodies and Physics. There is no simulation:
// queries are answered against the enabled colliders' world bounds, and the fixed step sends the
// trigger messages for overlapping bounds. A Rigidbody keeps what is set on it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
	public enum SimulationMode { FixedUpdate, Update, Script }
	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
	public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }
	[Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
	public enum PhysicMaterialCombine { Average, Minimum, Multiply, Maximum }

	public partial class PhysicMaterial : Object
	{
		public float dynamicFriction = 0.6f, staticFriction = 0.6f, bounciness;
		public PhysicMaterialCombine frictionCombine, bounceCombine;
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
		public float contactOffset = 0.01f;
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
		public Vector3 ClosestPointOnBounds(Vector3 p) => bounds.ClosestPoint(p);
		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) => Physics.RayCollider(this, ray, maxDistance, out hit);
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
	public partial class TerrainCollider : Collider
	{
		public TerrainData terrainData;
		internal override Bounds LocalBounds => terrainData != null ? new Bounds(terrainData.size * 0.5f, terrainData.size) : new Bounds();
	}

	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
	public partial class CharacterController : Collider
	{
		public Vector3 center; public float radius = 0.5f, height = 2f, slopeLimit = 45f, stepOffset = 0.3f, skinWidth = 0.08f;
		public bool detectCollisions = true;
		public Vector3 velocity { get; private set; }
		public bool isGrounded { get; private set; }
		public CollisionFlags collisionFlags { get; private set; }
		internal override Bounds LocalBounds => new Bounds(center, new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f));
		// Moves by the motion; stops on the ground that a ray down from the capsule's bottom finds.
		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 start = transform.position;
			Vector3 end = start + motion;
			collisionFlags = CollisionFlags.None; isGrounded = false;
			float bottom = center.y - height * 0.5f;
			if (motion.y <= 0f && Physics.Raycast(new Vector3(end.x, start.y + bottom + stepOffset + 0.01f, end.z), Vector3.down, out RaycastHit hit, stepOffset + 0.01f - motion.y, ~0, QueryTriggerInteraction.Ignore, this))
			{
				end.y = hit.point.y - bottom; isGrounded = true; collisionFlags = CollisionFlags.Below;
			}
			transform.position = end;
			velocity = Time.deltaTime > 0f ? (end - start) / Time.deltaTime : Vector3.zero;
			return collisionFlags;
		}
		public bool SimpleMove(Vector3 speed) { Move(speed * Time.deltaTime + Physics.gravity * Time.deltaTime); return isGrounded; }
	}

	public partial class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass, inertiaTensor = Vector3.one;
		public float mass = 1f, drag, angularDrag = 0.05f, maxAngularVelocity = 7f, sleepThreshold = 0.005f, maxDepenetrationVelocity = 10f;
		public bool isKinematic, useGravity = true, detectCollisions = true, freezeRotation;
		public RigidbodyConstraints constraints;
		public RigidbodyInterpolation interpolation;
		public CollisionDetectionMode collisionDetectionMode;
		public int solverIterations = 6, solverVelocityIterations = 1;
		bool sleeping;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void MoveRotation(Quaternion r) { transform.rotation = r; }
		// Forces change the kept velocity as Unity's force modes say, over one fixed step.
		public void AddForce(Vector3 f) => AddForce(f, ForceMode.Force);
		public void AddForce(Vector3 f, ForceMode mode) { if (!isKinematic) { velocity += DeltaV(f, mode); sleeping = false; } }
		public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z));
		public void AddRelativeForce(Vector3 f, ForceMode mode = ForceMode.Force) => AddForce(transform.TransformDirection(f), mode);
		public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force) { if (!isKinematic) angularVelocity += DeltaV(t, mode); }
		public void AddRelativeTorque(Vector3 t, ForceMode mode = ForceMode.Force) => AddTorque(transform.TransformDirection(t), mode);
		public void AddForceAtPosition(Vector3 f, Vector3 p) => AddForceAtPosition(f, p, ForceMode.Force);
		public void AddForceAtPosition(Vector3 f, Vector3 p, ForceMode mode)
		{
			AddForce(f, mode);
			AddTorque(Vector3.Cross(p - worldCenterOfMass, f), mode);
		}
		public void AddExplosionForce(float force, Vector3 pos, float radius, float upwards = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 d = worldCenterOfMass - pos; float dist = d.magnitude;
			if (radius > 0f && dist > radius) return;
			float k = radius > 0f ? 1f - dist / radius : 1f;
			AddForce((d.normalized + Vector3.up * upwards).normalized * force * k, mode);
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
		public Vector3 GetRelativePointVelocity(Vector3 p) => GetPointVelocity(transform.TransformPoint(p));
		public void Sleep() { sleeping = true; velocity = angularVelocity = Vector3.zero; }
		public void WakeUp() { sleeping = false; }
		public bool IsSleeping() => sleeping;
		public void ResetCenterOfMass() { centerOfMass = Vector3.zero; }
		public void ResetInertiaTensor() { inertiaTensor = Vector3.one; }
		public void SetDensity(float density) { }
	}

	public partial struct RaycastHit
	{
		internal Collider col;
		public Vector3 point, normal, barycentricCoordinate;
		public float distance;
		public Vector2 textureCoord, textureCoord2;
		public int triangleIndex;
		public Collider collider => col;
		public Transform transform => col != null ? col.transform : null;
		public Rigidbody rigidbody => col != null ? col.attachedRigidbody : null;
	}

	public partial struct ContactPoint
	{
		public Vector3 point, normal;
		public float separation;
		public Collider thisCollider, otherCollider;
	}

	public partial class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity, impulse;
		public ContactPoint[] contacts = new ContactPoint[0];
		public int contactCount => contacts.Length;
		public GameObject gameObject => collider?.gameObject;
		public Transform transform => collider?.transform;
		public Rigidbody rigidbody => collider?.attachedRigidbody;
		public ContactPoint GetContact(int i) => contacts[i];
	}

	public static partial class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public static bool queriesHitTriggers = true;
		public static bool autoSyncTransforms;
		public static SimulationMode simulationMode = SimulationMode.FixedUpdate;
		public static float bounceThreshold = 2f, sleepThreshold = 0.005f, defaultContactOffset = 0.01f;
		public static int defaultSolverIterations = 6;
		public const int DefaultRaycastLayers = ~4, AllLayers = ~0, IgnoreRaycastLayer = 4;
		static readonly HashSet<(Collider, Collider)> layerIgnore = new HashSet<(Collider, Collider)>();
		static readonly bool[,] layerCollision = new bool[32, 32];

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
			if (!b.IntersectRay(ray, out float d) || d > maxDistance) return false;
			Vector3 p = ray.GetPoint(d);
			Vector3 n = Vector3.zero, rel = p - b.center;
			float best = -1f;
			for (int i = 0; i < 3; i++)
			{
				float e = b.extents[i] > 0 ? Math.Abs(rel[i]) / b.extents[i] : 1f;
				if (e > best) { best = e; n = Vector3.zero; n[i] = Math.Sign(rel[i]) == 0 ? 1 : Math.Sign(rel[i]); }
			}
			if (b.Contains(ray.origin)) n = -ray.direction;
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
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
			=> Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask, q);
		public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
			=> Raycast(ray.origin, ray.direction, out _, maxDistance, layerMask, q);
		public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
			=> Raycast(start, end - start, out _, (end - start).magnitude, layerMask, q);
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
			=> Raycast(start, end - start, out hit, (end - start).magnitude, layerMask, q);
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
		{
			hit = default; bool found = false;
			foreach (Collider c in Colliders())
			{
				if (!Accept(c, layerMask, q)) continue;
				Bounds b = c.bounds; b.Expand(radius * 2f);
				if (b.IntersectRay(new Ray(origin, direction), out float d) && d <= maxDistance && (!found || d < hit.distance))
				{ found = true; hit = new RaycastHit { col = c, distance = d, point = c.bounds.ClosestPoint(origin + direction.normalized * d), normal = -direction.normalized }; }
			}
			return found;
		}
		public static bool SphereCast(Ray ray, float radius, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
			=> SphereCast(ray.origin, radius, ray.direction, out hit, maxDistance, layerMask);
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
			=> Colliders().Where(c => Accept(c, layerMask, q) && c.bounds.SqrDistance(position) <= radius * radius).ToArray();
		public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
			=> OverlapSphere(position, radius, layerMask, q).Length > 0;
		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
		{
			var box = new Bounds(center, Vector3.zero);
			for (int i = 0; i < 8; i++)
				box.Encapsulate(center + orientation * new Vector3((i & 1) == 0 ? -halfExtents.x : halfExtents.x, (i & 2) == 0 ? -halfExtents.y : halfExtents.y, (i & 4) == 0 ? -halfExtents.z : halfExtents.z));
			return Colliders().Where(c => Accept(c, layerMask, q) && c.bounds.Intersects(box)).ToArray();
		}
		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents) => OverlapBox(center, halfExtents, Quaternion.identity);
		public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
			=> OverlapBox(center, halfExtents, orientation == default ? Quaternion.identity : orientation, layerMask, q).Length > 0;
		public static Collider[] OverlapCapsule(Vector3 p0, Vector3 p1, float radius, int layerMask = AllLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal)
		{
			var box = new Bounds(p0, Vector3.zero); box.Encapsulate(p1); box.Expand(radius * 2f);
			return Colliders().Where(c => Accept(c, layerMask, q) && c.bounds.Intersects(box)).ToArray();
		}

		public static void IgnoreCollision(Collider a, Collider b) => IgnoreCollision(a, b, true);
		public static void IgnoreCollision(Collider a, Collider b, bool ignore)
		{
			if (a == null || b == null) return;
			if (ignore) { a.ignored.Add(b); b.ignored.Add(a); } else { a.ignored.Remove(b); b.ignored.Remove(a); }
		}
		public static bool GetIgnoreCollision(Collider a, Collider b) => a.ignored.Contains(b);
		public static void IgnoreLayerCollision(int a, int b, bool ignore = true) { layerCollision[a, b] = layerCollision[b, a] = ignore; }
		public static bool GetIgnoreLayerCollision(int a, int b) => layerCollision[a, b];
		public static void SyncTransforms() { }
		public static void Simulate(float step) { SendTriggers(); }

		// Trigger messages: a trigger and a collider whose bounds overlap, one of them with a Rigidbody
		// (or a CharacterController), get OnTriggerEnter, then Stay each step, then Exit.
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		internal static void SendTriggers()
		{
			Collider[] all = Colliders().ToArray();
			var now = new HashSet<(Collider, Collider)>();
			foreach (Collider t in all)
			{
				if (!t.isTrigger) continue;
				Bounds tb = t.bounds;
				foreach (Collider o in all)
				{
					if (o == t || (o.isTrigger && o.GetInstanceID() < t.GetInstanceID() && now.Contains((o, t)))) continue;
					if (t.attachedRigidbody == null && o.attachedRigidbody == null && !(o is CharacterController) && !(t is CharacterController)) continue;
					if (o.transform.IsChildOf(t.transform) && o.attachedRigidbody == t.attachedRigidbody) continue;
					if (t.ignored.Contains(o) || !tb.Intersects(o.bounds)) continue;
					now.Add((t, o));
				}
			}
			foreach (var p in now) Send(p, touching.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (var p in touching) if (!now.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed) Send(p, "OnTriggerExit");
			touching = now;
		}
		static void Send((Collider t, Collider o) p, string message)
		{
			foreach (Component c in p.t.gameObject.components.ToArray()) if (c is MonoBehaviour mb && mb.isActiveAndEnabled) Engine.CallMessage(mb, message, p.o);
			foreach (Component c in p.o.gameObject.components.ToArray()) if (c is MonoBehaviour mb && mb.isActiveAndEnabled) Engine.CallMessage(mb, message, p.t);
		}
	}
}
