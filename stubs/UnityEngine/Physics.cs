// Stand-in for UnityEngine's physics: colliders, rigidbodies, layers, queries and contact messages (engine stand-in).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			extents = size * 0.5f;
		}

		public Vector3 size { get { return extents * 2f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }

		public void Encapsulate(Vector3 point)
		{
			Vector3 lo = min, hi = max;
			lo = new Vector3(Mathf.Min(lo.x, point.x), Mathf.Min(lo.y, point.y), Mathf.Min(lo.z, point.z));
			hi = new Vector3(Mathf.Max(hi.x, point.x), Mathf.Max(hi.y, point.y), Mathf.Max(hi.z, point.z));
			center = (lo + hi) * 0.5f;
			extents = (hi - lo) * 0.5f;
		}

		public bool Intersects(Bounds other)
		{
			Vector3 a = min, b = max, c = other.min, d = other.max;
			return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
		}

		public Vector3 ClosestPoint(Vector3 point)
		{
			Vector3 a = min, b = max;
			return new Vector3(Mathf.Clamp(point.x, a.x, b.x), Mathf.Clamp(point.y, a.y, b.y), Mathf.Clamp(point.z, a.z, b.z));
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}

		public Vector3 GetPoint(float distance)
		{
			return origin + direction * distance;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;

		// Like the engine: the transform of the attached Rigidbody when there is one, else the collider's.
		public Transform transform
		{
			get
			{
				if (collider == null)
					return null;
				Rigidbody body = collider.attachedRigidbody;
				return body != null ? body.transform : collider.transform;
			}
		}
	}

	public struct LayerMask
	{
		/// <summary>
		/// Layer names come from this fixed table, whereas Unity reads them from the project's
		/// layer settings; a name missing from it gives -1 from NameToLayer and adds nothing in
		/// GetMask.
		/// </summary>
		static readonly string[] names = new string[32];

		static LayerMask()
		{
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
			names[8] = "Unit";
			names[9] = "Ground";
			names[10] = "StartGate";
			names[11] = "UnitShadow";
			names[12] = "Enemy";
		}

		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask)
		{
			return mask.m_Mask;
		}

		public static implicit operator LayerMask(int bits)
		{
			LayerMask mask = new LayerMask();
			mask.m_Mask = bits;
			return mask;
		}

		public static int NameToLayer(string layerName)
		{
			return System.Array.IndexOf(names, layerName);
		}

		public static string LayerToName(int layer)
		{
			return layer < 0 || layer > 31 || names[layer] == null ? "" : names[layer];
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string layerName in layerNames)
			{
				int layer = NameToLayer(layerName);
				if (layer != -1)
					mask |= 1 << layer;
			}
			return mask;
		}
	}

	/// <summary>
	/// Carries only the other collider: there are no contact points, impulse or relative velocity
	/// as Unity's Collision has.
	/// </summary>
	public class Collision
	{
		public Collider collider;

		public GameObject gameObject { get { return collider.gameObject; } }
	}

	/// <summary>
	/// Only isKinematic is kept: there is no mass, velocity or gravity, and nothing moves a body,
	/// unlike Unity's simulated Rigidbody.
	/// </summary>
	public class Rigidbody : Component
	{
		[SerializeField] bool m_IsKinematic;

		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
	}

	public abstract class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		[SerializeField] bool m_IsTrigger;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		// World-space axis-aligned bounds of the shape (rotation is ignored).
		public abstract Bounds bounds { get; }

		internal bool Live { get { return m_Enabled && gameObject.activeInHierarchy; } }

		internal Vector3 WorldScale()
		{
			Vector3 s = transform.lossyScale;
			return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
		}

		// Distance along the ray to the entry point; a ray starting inside misses.
		internal abstract bool Cast(Ray ray, out float distance);

		internal abstract float DistanceTo(Vector3 point);

		/// <summary>
		/// Box against box compares only the world axis-aligned bounds, so rotated boxes can touch
		/// here where Unity's exact shapes would not; a sphere on either side is tested by its true
		/// distance.
		/// </summary>
		internal bool Overlaps(Collider other)
		{
			SphereCollider sphere = other as SphereCollider;
			if (sphere != null)
				return DistanceTo(sphere.WorldCenter) <= sphere.WorldRadius;
			sphere = this as SphereCollider;
			if (sphere != null)
				return other.DistanceTo(sphere.WorldCenter) <= sphere.WorldRadius;
			return bounds.Intersects(other.bounds);
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		public override Bounds bounds
		{
			get
			{
				return new Bounds(transform.TransformPoint(m_Center), Vector3.Scale(m_Size, WorldScale()));
			}
		}

		internal override float DistanceTo(Vector3 point)
		{
			return Vector3.Distance(bounds.ClosestPoint(point), point);
		}

		internal override bool Cast(Ray ray, out float distance)
		{
			Bounds b = bounds;
			Vector3 bmin = b.min, bmax = b.max;
			float[] lo = { bmin.x, bmin.y, bmin.z }, hi = { bmax.x, bmax.y, bmax.z };
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			distance = 0f;
			for (int axis = 0; axis < 3; axis++)
			{
				if (d[axis] == 0f)
				{
					if (o[axis] < lo[axis] || o[axis] > hi[axis])
						return false;
					continue;
				}
				float t1 = (lo[axis] - o[axis]) / d[axis], t2 = (hi[axis] - o[axis]) / d[axis];
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			if (near > far || near < 0f)
				return false;
			distance = near;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		[SerializeField] Vector3 m_Center;
		[SerializeField] float m_Radius = 0.5f;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }

		internal Vector3 WorldCenter { get { return transform.TransformPoint(m_Center); } }

		internal float WorldRadius
		{
			get
			{
				Vector3 s = WorldScale();
				return m_Radius * Mathf.Max(s.x, Mathf.Max(s.y, s.z));
			}
		}

		public override Bounds bounds
		{
			get { return new Bounds(WorldCenter, Vector3.one * (WorldRadius * 2f)); }
		}

		internal override float DistanceTo(Vector3 point)
		{
			return Mathf.Max(0f, Vector3.Distance(WorldCenter, point) - WorldRadius);
		}

		internal override bool Cast(Ray ray, out float distance)
		{
			Vector3 oc = ray.origin - WorldCenter;
			float r = WorldRadius;
			float b = Vector3.Dot(oc, ray.direction);
			float q = Vector3.Dot(oc, oc) - r * r;
			float disc = b * b - q;
			distance = 0f;
			if (q < 0f || disc < 0f || b > 0f)
				return false;
			distance = -b - Mathf.Sqrt(disc);
			return true;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = ~0;

		// Active colliders on active objects.
		static List<Collider> LiveColliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (c.Live)
					list.Add(c);
			}
			return list;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			if (ray.direction == Vector3.zero)
				return false;
			bool found = false;
			float nearest = 0f;
			foreach (Collider c in LiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				float distance;
				if (c.Cast(ray, out distance) && distance <= maxDistance && (!found || distance < nearest))
				{
					found = true;
					nearest = distance;
					hitInfo.collider = c;
					hitInfo.point = ray.GetPoint(distance);
				}
			}
			return found;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in LiveColliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.DistanceTo(position) <= radius)
					found.Add(c);
			}
			return found.ToArray();
		}

		// Contact messages: the pairs touching after the last fixed step.
		internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		// Run after each fixed step. Like the engine, a pair that stops touching because one side was disabled
		// or destroyed sends no exit.
		internal static void Step()
		{
			// Overlaps are only detected, never resolved, so non-trigger colliders pass through
			// each other instead of being pushed apart as in Unity.
			List<Collider> live = LiveColliders();
			Rigidbody[] bodies = live.ConvertAll(c => c.attachedRigidbody).ToArray();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < live.Count; i++)
			{
				Collider a = live[i];
				Rigidbody ra = bodies[i];
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider b = live[j];
					Rigidbody rb = bodies[j];
					if ((ra == null && rb == null) || ra == rb)
						continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && !((ra != null && !ra.isKinematic) || (rb != null && !rb.isKinematic)))
						continue;
					if (a.Overlaps(b))
						now.Add((a, b));
				}
			}
			List<(Collider, Collider)> gone = new List<(Collider, Collider)>();
			foreach ((Collider, Collider) pair in touching)
			{
				if (!now.Contains(pair) && Alive(pair.Item1) && Alive(pair.Item2))
					gone.Add(pair);
			}
			List<(Collider, Collider)> began = new List<(Collider, Collider)>();
			foreach ((Collider, Collider) pair in now)
			{
				if (!touching.Contains(pair))
					began.Add(pair);
			}
			touching.Clear();
			touching.UnionWith(now);
			// Only OnTriggerExit, OnTriggerEnter and OnCollisionEnter are sent here; Unity also
			// sends OnTriggerStay, OnCollisionStay and OnCollisionExit.
			foreach ((Collider a, Collider b) in gone)
			{
				if (a.isTrigger || b.isTrigger)
				{
					Send(a, "OnTriggerExit", b);
					Send(b, "OnTriggerExit", a);
				}
			}
			foreach ((Collider a, Collider b) in began)
			{
				if (a.isTrigger || b.isTrigger)
				{
					Send(a, "OnTriggerEnter", b);
					Send(b, "OnTriggerEnter", a);
				}
				else
				{
					Send(a, "OnCollisionEnter", new Collision { collider = b });
					Send(b, "OnCollisionEnter", new Collision { collider = a });
				}
			}
		}

		static bool Alive(Collider c)
		{
			return c != null && c.Live;
		}

		static void Send(Collider to, string message, object arg)
		{
			if (Alive(to))
				to.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
