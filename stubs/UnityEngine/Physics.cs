// Stand-in for the Unity engine: plain rigidbody motion, collider bounds, raycasts against those bounds,
// and trigger and collision messages when bounds start or stop overlapping. There is no solver.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Moves each active rigidbody once per Step, then lets non-kinematic bodies settle on
	/// colliders that have no rigidbody. It then tests the world bounds of every pair of active,
	/// enabled colliders. Pairs with no rigidbody on either side, or with the same rigidbody, are
	/// skipped. The overlapping pairs are compared with the set kept from the previous Step to
	/// choose Enter, Stay or Exit, and that set is then replaced. Raycasts and overlap queries scan
	/// the same active colliders.
	/// </summary>
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126
	}

	public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }
	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1, drag, angularDrag = 0.05f, maxAngularVelocity = 7;
		public bool useGravity = true, isKinematic, detectCollisions = true, freezeRotation;
		public RigidbodyConstraints constraints;
		public Vector3 centerOfMass;
		public CollisionDetectionMode collisionDetectionMode;
		public RigidbodyInterpolation interpolation;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			switch (mode)
			{
				case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(force), mode); }
		/// <summary>
		/// The position argument is ignored, so an off-centre push adds no spin here, unlike Unity,
		/// which also applies torque when the point is away from the centre of mass.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) { AddForce(force, mode); }
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			angularVelocity += mode == ForceMode.Force ? torque / mass * Time.fixedDeltaTime
				: mode == ForceMode.Acceleration ? torque * Time.fixedDeltaTime : mode == ForceMode.Impulse ? torque / mass : torque;
		}
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.TransformDirection(torque), mode); }
		Vector3? movePosition;
		/// <summary>As in Unity, the move takes effect in the next physics step.</summary>
		public void MovePosition(Vector3 p) { movePosition = p; }
		/// <summary>
		/// Takes effect at once here, unlike Unity, which applies the rotation in the next physics
		/// step, as MovePosition does above.
		/// </summary>
		public void MoveRotation(Quaternion r) { transform.rotation = r; }
		public Vector3 GetPointVelocity(Vector3 worldPoint) { return velocity + Vector3.Cross(angularVelocity, worldPoint - worldCenterOfMass); }
		public Vector3 GetRelativePointVelocity(Vector3 localPoint) { return GetPointVelocity(transform.TransformPoint(localPoint)); }
		public void Sleep() { velocity = angularVelocity = Vector3.zero; }
		/// <summary>
		/// WakeUp does nothing, and a body counts as sleeping only when both velocities are exactly
		/// zero. Unity instead puts bodies to sleep below an energy threshold and wakes them on
		/// request.
		/// </summary>
		public void WakeUp() { }
		public bool IsSleeping() { return velocity == Vector3.zero && angularVelocity == Vector3.zero; }

		internal void Step(float dt)
		{
			if (movePosition != null) transform.position = movePosition.Value;
			movePosition = null;
			if (isKinematic) return;
			RigidbodyConstraints c = constraints | (freezeRotation ? RigidbodyConstraints.FreezeRotation : 0);
			if (useGravity) velocity += Physics.gravity * dt;
			velocity *= Mathf.Clamp01(1 - drag * dt);
			angularVelocity *= Mathf.Clamp01(1 - angularDrag * dt);
			if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
			if ((c & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
			if ((c & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
			if ((c & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
			if ((c & RigidbodyConstraints.FreezeRotationX) != 0) angularVelocity.x = 0;
			if ((c & RigidbodyConstraints.FreezeRotationY) != 0) angularVelocity.y = 0;
			if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) angularVelocity.z = 0;
			transform.position += velocity * dt;
			float speed = angularVelocity.magnitude;
			if (speed > 0) transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;
		internal bool enabledValue = true;
		public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
		public PhysicMaterial material, sharedMaterial;
		public Rigidbody attachedRigidbody
		{
			get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r) return r; } return null; }
		}
		internal virtual Bounds LocalBounds { get { return new Bounds(Vector3.zero, Vector3.one); } }
		public Bounds bounds
		{
			get
			{
				Bounds local = LocalBounds;
				Bounds world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = local.center + Vector3.Scale(local.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
					world.Encapsulate(transform.TransformPoint(corner));
				}
				return world;
			}
		}
		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			float d;
			hitInfo = new RaycastHit();
			if (!bounds.IntersectRay(ray, out d) || d > distance) return false;
			hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, colliderValue = this, normal = -ray.direction };
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Bounds LocalBounds { get { return new Bounds(center, size); } }
	}
	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Bounds LocalBounds { get { return new Bounds(center, Vector3.one * radius * 2); } }
	}
	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2;
		public int direction = 1;
		internal override Bounds LocalBounds
		{
			get { Vector3 s = Vector3.one * radius * 2; s[direction] = Mathf.Max(height, radius * 2); return new Bounds(center, s); }
		}
	}
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		public bool convex;
		internal override Bounds LocalBounds { get { return sharedMesh != null ? sharedMesh.bounds : base.LocalBounds; } }
	}
	public class WheelCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, suspensionDistance = 0.3f, mass = 1, motorTorque, brakeTorque, steerAngle, rpm;
		public JointSpring suspensionSpring;
		internal override Bounds LocalBounds { get { return new Bounds(center, Vector3.one * radius * 2); } }
		public bool isGrounded
		{
			get { RaycastHit hit; return Physics.Raycast(transform.TransformPoint(center), -transform.up, out hit, radius + suspensionDistance, ~4, this); }
		}
	}
	public struct JointSpring { public float spring, damper, targetPosition; }
	public class PhysicMaterial : Object { public float dynamicFriction = 0.6f, staticFriction = 0.6f, bounciness; }

	public struct RaycastHit
	{
		internal Collider colliderValue;
		public Vector3 point, normal;
		public float distance;
		public Collider collider { get { return colliderValue; } }
		public Transform transform { get { return colliderValue ? colliderValue.transform : null; } }
		public Rigidbody rigidbody { get { return colliderValue ? colliderValue.attachedRigidbody : null; } }
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
		public Collider thisCollider, otherCollider;
	}

	public class Collision
	{
		internal Collider other, self;
		public Collider collider { get { return other; } }
		public GameObject gameObject { get { return other.gameObject; } }
		public Transform transform { get { return other.transform; } }
		public Rigidbody rigidbody { get { return other.attachedRigidbody; } }
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts
		{
			get
			{
				// Gives a single contact, the closest point on the other collider's bounds to this
				// one's centre, unlike Unity, which reports contact points from the actual shapes.
				Vector3 p = other.bounds.ClosestPoint(self.bounds.center);
				return new[] { new ContactPoint { point = p, normal = (self.bounds.center - p).normalized, thisCollider = self, otherCollider = other } };
			}
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;
		public const int IgnoreRaycastLayer = 4;
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static readonly HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

		internal static void Reset() { touching.Clear(); gravity = new Vector3(0, -9.81f, 0); }

		static IEnumerable<Collider> ActiveColliders()
		{
			return World.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()).Where(c => c.enabled);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers, null); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, DefaultRaycastLayers, null); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask, null); }
		public static bool Raycast(Ray ray, float distance = Mathf.Infinity) { RaycastHit h; return Raycast(ray.origin, ray.direction, out h, distance, DefaultRaycastLayers, null); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit h;
			return Raycast(origin, direction, out h, distance, layerMask, null);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers, null); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers, null); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(origin, direction, out hitInfo, distance, layerMask, null); }

		// The nearest hit on an active collider's bounds; a collider that holds the origin is skipped.
		internal static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask, Collider ignore)
		{
			hitInfo = new RaycastHit();
			Ray ray = new Ray(origin, direction);
			bool found = false;
			foreach (Collider c in ActiveColliders())
			{
				if (c == ignore || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				float d;
				if (b.Contains(origin) || !b.IntersectRay(ray, out d) || d > distance || found && d >= hitInfo.distance) continue;
				// The normal is always the reversed ray direction, not the surface normal Unity
				// reports. Collider.Raycast above does the same.
				hitInfo = new RaycastHit { colliderValue = c, distance = d, point = ray.GetPoint(d), normal = -ray.direction };
				found = true;
			}
			return found;
		}
		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in ActiveColliders())
			{
				RaycastHit h;
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out h, distance)) hits.Add(h);
			}
			return hits.ToArray();
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return ActiveColliders().Where(c => (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
		}
		/// <summary>
		/// Has an empty body here, unlike Unity, where the two colliders stop colliding with each
		/// other.
		/// </summary>
		public static void IgnoreCollision(Collider a, Collider b, bool ignore = true) { }

		internal static void Step(float dt)
		{
			Collider[] all = ActiveColliders().ToArray();
			Rigidbody[] bodies = all.Select(c => c.attachedRigidbody).ToArray();
			foreach (Rigidbody r in World.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody>()).ToArray())
			{
				Collider[] own = all.Where((c, i) => !c.isTrigger && bodies[i] == r).ToArray();
				float bottomBefore = own.Length > 0 ? own.Min(c => c.bounds.min.y) : 0;
				r.Step(dt);
				if (own.Length > 0 && !r.isKinematic) RestOnGround(r, own, bottomBefore, all);
			}
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			Bounds[] bounds = all.Select(c => c.bounds).ToArray();
			for (int i = 0; i < all.Length; i++)
			{
				for (int j = i + 1; j < all.Length; j++)
				{
					Rigidbody ra = bodies[i], rb = bodies[j];
					if (ra == null && rb == null || ra == rb) continue;
					if (ra != null && !ra.detectCollisions || rb != null && !rb.detectCollisions) continue;
					if (bounds[i].Intersects(bounds[j])) now.Add(Tuple.Create(all[i], all[j]));
				}
			}
			foreach (Tuple<Collider, Collider> pair in now) Notify(pair, touching.Contains(pair) ? "Stay" : "Enter");
			foreach (Tuple<Collider, Collider> pair in touching.ToArray()) if (!now.Contains(pair)) Notify(pair, "Exit");
			touching.Clear();
			touching.UnionWith(now);
		}

		// Falling bodies come to rest on the top of a static collider below them, so that ground exists.
		static void RestOnGround(Rigidbody r, Collider[] own, float bottomBefore, Collider[] all)
		{
			Bounds body = own[0].bounds;
			foreach (Collider c in own) body.Encapsulate(c.bounds);
			float bottom = body.min.y;
			foreach (Collider ground in all)
			{
				if (ground.isTrigger || ground.attachedRigidbody != null) continue;
				Bounds g = ground.bounds;
				float top = g.max.y;
				if (bottom >= top || bottomBefore < top - 0.05f || body.max.x < g.min.x || body.min.x > g.max.x || body.max.z < g.min.z || body.min.z > g.max.z) continue;
				r.transform.position += new Vector3(0, top - bottom, 0);
				bottom = top;
				if (r.velocity.y < 0) r.velocity = new Vector3(r.velocity.x, 0, r.velocity.z);
			}
		}

		static void Notify(Tuple<Collider, Collider> pair, string phase)
		{
			Collider a = pair.Item1, b = pair.Item2;
			if (!a || !b) return;
			if (a.isTrigger || b.isTrigger)
			{
				SendTo(a, "OnTrigger" + phase, b);
				SendTo(b, "OnTrigger" + phase, a);
			}
			// As in Unity, a wheel touches through its suspension and sends no collision message.
			else if (!(a is WheelCollider) && !(b is WheelCollider))
			{
				// Unlike Unity, pairs of kinematic bodies, and kinematic bodies touching colliders
				// that have no rigidbody, also get OnCollision messages here. The relative
				// velocity is simply the difference of the two rigidbody velocities.
				Vector3 rel = (a.attachedRigidbody ? a.attachedRigidbody.velocity : Vector3.zero) - (b.attachedRigidbody ? b.attachedRigidbody.velocity : Vector3.zero);
				SendTo(a, "OnCollision" + phase, new Collision { self = a, other = b, relativeVelocity = rel });
				SendTo(b, "OnCollision" + phase, new Collision { self = b, other = a, relativeVelocity = -rel });
			}
		}
		// To the collider's object and, when it differs, the object of the rigidbody it belongs to.
		static void SendTo(Collider c, string message, object arg)
		{
			if (!c) return;
			World.Send(c.gameObject, message, arg);
			Rigidbody r = c.attachedRigidbody;
			if (r && r.gameObject != c.gameObject) World.Send(r.gameObject, message, arg);
		}
	}
}
