// Stand-in for the Unity engine's physics (UnityEngine.Physics, colliders, rigidbodies, rays):
// plain. Every collider is approximated by its bounding sphere. Each fixed step (EngineLoop.FixedStep)
// calls OnTriggerEnter / OnTriggerStay / OnTriggerExit, by reflection, between overlapping enabled
// colliders of which one is a trigger, and OnCollisionEnter / OnCollisionStay / OnCollisionExit
// (with a Collision) between overlapping solid colliders of which one has a non-kinematic rigidbody;
// Raycast tests the same spheres. Rigidbodies hold their values. 2D colliders are circles that only the
// mouse events look for.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	public enum ForceMode2D
	{
		Force,
		Impulse
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezePosition = 14,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Collider()
		{
			Physics.colliders.Add(this);
		}

		public Rigidbody attachedRigidbody
		{
			get { return GetComponentInParent<Rigidbody>(); }
		}

		/// <summary>The centre of the bounding sphere in world space.</summary>
		internal Vector3 WorldCenter
		{
			get { return transform.TransformPoint(LocalCenter); }
		}

		/// <summary>The radius of the bounding sphere in world space.</summary>
		internal float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return LocalRadius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
			}
		}

		internal virtual Vector3 LocalCenter
		{
			get { return Vector3.zero; }
		}

		internal virtual float LocalRadius
		{
			get { return 0.5f; }
		}

		internal bool Live
		{
			get { return this && enabled && gameObject.activeInHierarchy; }
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override Vector3 LocalCenter
		{
			get { return center; }
		}

		internal override float LocalRadius
		{
			get { return radius; }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Vector3 LocalCenter
		{
			get { return center; }
		}

		internal override float LocalRadius
		{
			get { return size.magnitude * 0.5f; }
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		/// <summary>The axis of the capsule: 0 = X, 1 = Y, 2 = Z.</summary>
		public int direction = 1;

		internal override Vector3 LocalCenter
		{
			get { return center; }
		}

		internal override float LocalRadius
		{
			get { return Mathf.Max(radius, height * 0.5f); }
		}
	}

	public class Collider2D : Behaviour
	{
	}

	/// <summary>A circle in its object's XY plane: the mouse events find it under a finger (Input.SendMouseEvents).</summary>
	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	/// <summary>
	/// Nothing in this stub applies velocity, gravity, drag or constraints to the transform, so a
	/// body never moves by itself, unlike Unity, which integrates a non-kinematic body every
	/// physics step.
	/// </summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public RigidbodyConstraints constraints;

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic)
			{
				return;
			}
			switch (mode)
			{
				// The velocity changes at once, with the Force and Acceleration modes scaled by
				// one fixed step; Unity collects the force and applies it during the next physics
				// step.
				case ForceMode.Force: velocity += force * Time.fixedDeltaTime / mass; break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public float gravityScale = 1f;
		public float mass = 1f;

		public void AddForce(Vector2 force, ForceMode2D mode)
		{
			velocity += mode == ForceMode2D.Impulse ? force / mass : force * Time.fixedDeltaTime / mass;
		}
	}

	/// <summary>
	/// This stub's Collision carries only the other collider and its transform; Unity's also gives
	/// contacts, relative velocity, impulse and the other rigidbody.
	/// </summary>
	public class Collision
	{
		public Collider collider { get; internal set; }

		public Transform transform
		{
			get { return collider == null ? null : collider.transform; }
		}
	}

	public struct Ray
	{
		Vector3 m_Origin;
		Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			m_Origin = origin;
			m_Direction = direction.normalized;
		}

		public Vector3 origin
		{
			get { return m_Origin; }
			set { m_Origin = value; }
		}

		public Vector3 direction
		{
			get { return m_Direction; }
			set { m_Direction = value.normalized; }
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
	}

	public struct LayerMask
	{
		// Unity's built-in layers; the project's own layers take the free numbers as they are named.
		static readonly List<string> names = new List<string>
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", ""
		};

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
			{
				return -1;
			}
			int layer = names.IndexOf(layerName);
			// An unknown name gets the next free layer here, up to 32; Unity returns -1 for a name
			// the project does not define, so GetMask here never drops a name.
			if (layer < 0 && names.Count < 32)
			{
				names.Add(layerName);
				layer = names.Count - 1;
			}
			return layer;
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames)
			{
				int layer = NameToLayer(n);
				if (layer >= 0)
				{
					mask |= 1 << layer;
				}
			}
			return mask;
		}
	}

	public class Physics
	{
		// Every layer but Ignore Raycast.
		const int DefaultRaycastLayers = -5;

		internal static readonly List<Collider> colliders = new List<Collider>();
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static readonly HashSet<(Collider, Collider)> colliding = new HashSet<(Collider, Collider)>();
		// The layer pairs that never touch (the project's collision matrix, that the start sets).
		static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			var pair = layer1 < layer2 ? (layer1, layer2) : (layer2, layer1);
			if (ignore)
			{
				ignoredLayers.Add(pair);
			}
			else
			{
				ignoredLayers.Remove(pair);
			}
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2)
		{
			return ignoredLayers.Contains(layer1 < layer2 ? (layer1, layer2) : (layer2, layer1));
		}

		static Physics()
		{
			EngineLoop.FixedStep += Step;
		}

		// ---- Raycasts ----

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			RaycastHit[] hits = Cast(origin, direction, maxDistance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
			return hits.Length > 0;
		}

		public static RaycastHit[] RaycastAll(Ray ray)
		{
			return Cast(ray.origin, ray.direction, Mathf.Infinity, DefaultRaycastLayers);
		}

		/// <summary>Every sphere the ray enters within maxDistance, nearest first.</summary>
		static RaycastHit[] Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero)
			{
				return hits.ToArray();
			}
			foreach (Collider c in colliders.ToList())
			{
				if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0)
				{
					continue;
				}
				Vector3 center = c.WorldCenter;
				float r = c.WorldRadius;
				Vector3 oc = origin - center;
				float b = Vector3.Dot(oc, dir);
				float disc = b * b - (oc.sqrMagnitude - r * r);
				if (disc < 0f)
				{
					continue;
				}
				float sq = Mathf.Sqrt(disc);
				float t = -b - sq;
				if (t < 0f)
				{
					// The ray starts inside the sphere: Unity does not report such a collider.
					continue;
				}
				if (t > maxDistance)
				{
					continue;
				}
				Vector3 p = origin + dir * t;
				hits.Add(new RaycastHit { collider = c, point = p, distance = t });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		// ---- Triggers ----

		static void Step()
		{
			colliders.RemoveAll(c => c == null);
			var live = colliders.Where(c => c.Live).ToList();
			var now = new HashSet<(Collider, Collider)>();
			var nowSolid = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < live.Count; i++)
			{
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider a = live[i], b = live[j];
					bool solid = !a.isTrigger && !b.isTrigger;
					// Trigger pairs are tested even when neither collider has a rigidbody; Unity
					// sends trigger messages only when at least one of the two colliders has a
					// rigidbody, kinematic or not.
					if ((solid && !Moving(a) && !Moving(b)) || a.gameObject == b.gameObject || GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer))
					{
						continue;
					}
					float r = a.WorldRadius + b.WorldRadius;
					if ((a.WorldCenter - b.WorldCenter).sqrMagnitude <= r * r)
					{
						(solid ? nowSolid : now).Add(a.instanceId < b.instanceId ? (a, b) : (b, a));
					}
				}
			}
			foreach (var pair in nowSolid)
			{
				Send(pair, colliding.Contains(pair) ? "OnCollisionStay" : "OnCollisionEnter");
			}
			foreach (var pair in colliding.ToList())
			{
				if (!nowSolid.Contains(pair) && pair.Item1 && pair.Item2)
				{
					Send(pair, "OnCollisionExit");
				}
			}
			colliding.Clear();
			colliding.UnionWith(nowSolid);
			foreach (var pair in now)
			{
				Send(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
			}
			foreach (var pair in touching.ToList())
			{
				if (!now.Contains(pair) && pair.Item1 && pair.Item2)
				{
					Send(pair, "OnTriggerExit");
				}
			}
			touching.Clear();
			touching.UnionWith(now);
		}

		/// <summary>A collider on a non-kinematic rigidbody: solid contacts with it send collision messages.</summary>
		static bool Moving(Collider c)
		{
			Rigidbody body = c.attachedRigidbody;
			return body != null && !body.isKinematic;
		}

		static void Send((Collider, Collider) pair, string message)
		{
			Send(pair.Item1, pair.Item2, message);
			Send(pair.Item2, pair.Item1, message);
		}

		/// <summary>The message goes to the scripts of the collider's object and of its rigidbody's.</summary>
		static void Send(Collider self, Collider other, string message)
		{
			if (!self || !other)
			{
				return;
			}
			var targets = new List<GameObject> { self.gameObject };
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject)
			{
				targets.Add(body.gameObject);
			}
			object arg = message.StartsWith("OnCollision") ? new Collision { collider = other } : (object)other;
			foreach (GameObject go in targets)
			{
				foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
				{
					EngineLoop.CallMessage(mb, message, arg);
				}
			}
		}
	}
}
