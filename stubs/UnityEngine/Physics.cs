// Stand-in for the Unity engine: plain physics. Rigidbodies integrate gravity, velocity, drag and
// impulses; there is no collision response. Overlapping collider boxes send trigger messages, and
// rays hit collider boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1 }

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;
		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
	}

	// A box in the object's own space, with center and size.
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal bool Live { get { return enabled && !Destroyed && gameObject.activeInHierarchy; } }

		internal void WorldBox(out Vector3 min, out Vector3 max)
		{
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = -min;
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
				Vector3 p = transform.TransformPoint(corner);
				min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
				max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
			}
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float drag;
		public float angularDrag = 0.05f;
		public float mass = 1;
		public bool useGravity = true;
		public bool isKinematic;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			velocity += mode == ForceMode.Impulse ? force / mass : force * (Time.fixedDeltaTime / mass);
		}
		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			angularVelocity += mode == ForceMode.Impulse ? torque / mass : torque * (Time.fixedDeltaTime / mass);
		}
		public void MovePosition(Vector3 position)
		{
			// The body moves at once here. Unity applies MovePosition during the next physics
			// step.
			this.position = position;
		}
		internal void Integrate(float dt)
		{
			if (useGravity) velocity += Physics.gravity * dt;
			velocity *= Mathf.Clamp01(1 - drag * dt);
			angularVelocity *= Mathf.Clamp01(1 - angularDrag * dt);
			position += velocity * dt;
			if (angularVelocity != Vector3.zero) rotation = Quaternion.Euler(angularVelocity * (Mathf.Rad2Deg * dt)) * rotation;
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static readonly HashSet<int> IgnoredLayers = new HashSet<int>();
		static HashSet<(Collider, Collider)> Touching = new HashSet<(Collider, Collider)>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			int key = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
			if (ignore) IgnoredLayers.Add(key);
			else IgnoredLayers.Remove(key);
		}
		static bool Ignored(int layer1, int layer2)
		{
			return IgnoredLayers.Contains(Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2));
		}

		static List<Collider> Colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (Component c in Runtime.Bodies)
				if (c is Collider collider && collider.Live) list.Add(collider);
			return list;
		}

		internal static void Step(float dt)
		{
			foreach (Component c in Runtime.Bodies.ToArray())
				if (c is Rigidbody body && !body.isKinematic && !body.Destroyed && body.gameObject.activeInHierarchy) body.Integrate(dt);
			List<Collider> colliders = Colliders();
			Vector3[] min = new Vector3[colliders.Count];
			Vector3[] max = new Vector3[colliders.Count];
			for (int i = 0; i < colliders.Count; i++) colliders[i].WorldBox(out min[i], out max[i]);
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<(string, Collider, Collider)> messages = new List<(string, Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					// Unlike Unity, no Rigidbody is needed on either collider for trigger messages
					// to be sent.
					if (!a.isTrigger && !b.isTrigger) continue;
					if (Ignored(a.gameObject.layer, b.gameObject.layer)) continue;
					if (min[i].x >= max[j].x || min[j].x >= max[i].x || min[i].y >= max[j].y || min[j].y >= max[i].y || min[i].z >= max[j].z || min[j].z >= max[i].z) continue;
					(Collider, Collider) pair = (a, b);
					now.Add(pair);
					messages.Add((Touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter", a, b));
				}
			foreach ((Collider, Collider) pair in Touching)
				if (!now.Contains(pair) && pair.Item1.Live && pair.Item2.Live) messages.Add(("OnTriggerExit", pair.Item1, pair.Item2));
			Touching = now;
			foreach ((string message, Collider a, Collider b) in messages)
			{
				Send(a, message, b);
				Send(b, message, a);
			}
		}

		static void Send(Collider to, string message, Collider other)
		{
			foreach (Component c in to.gameObject.Components.ToArray())
				if (c is MonoBehaviour b && b.enabled && !b.Destroyed) Runtime.Call(b, message, other, true);
		}

		// Layer 2 is Unity's "Ignore Raycast" layer.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float best = maxDistance;
			bool hit = false;
			foreach (Collider c in Colliders())
			{
				if (c.gameObject.layer == 2) continue;
				Vector3 min, max;
				c.WorldBox(out min, out max);
				// Because near starts at 0, a ray that begins inside a box hits it at distance 0.
				// Unity does not report colliders that contain the ray's origin.
				float near = 0, far = best;
				if (!Slab(ray.origin.x, ray.direction.x, min.x, max.x, ref near, ref far)) continue;
				if (!Slab(ray.origin.y, ray.direction.y, min.y, max.y, ref near, ref far)) continue;
				if (!Slab(ray.origin.z, ray.direction.z, min.z, max.z, ref near, ref far)) continue;
				best = near;
				hit = true;
				hitInfo = new RaycastHit { collider = c, distance = near, point = ray.origin + ray.direction * near };
			}
			return hit;
		}

		static bool Slab(float origin, float direction, float min, float max, ref float near, ref float far)
		{
			if (Mathf.Abs(direction) < 1e-8f) return origin >= min && origin <= max;
			float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
			near = Mathf.Max(near, Mathf.Min(t1, t2));
			far = Mathf.Min(far, Mathf.Max(t1, t2));
			return near <= far;
		}

		internal static void Reset()
		{
			Touching.Clear();
			IgnoredLayers.Clear();
		}
	}
}
