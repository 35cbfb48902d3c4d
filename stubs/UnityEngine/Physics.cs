// Plain stand-in of the engine's physics, stepped once a frame after the scripts' FixedUpdate: a body (mass 1)
// moves by its velocity, falls under gravity and stops falling on the floor, the plane y = 0, where it slides
// to a stop (the default friction); an impulse adds to its velocity. Colliders are boxes along the world axes
// (a capsule by its box); OnTriggerEnter/OnTriggerExit are sent when a trigger starts or stops overlapping
// another collider of another body, and rays hit those boxes. Overlap tests find nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Impulse = 1
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal virtual Vector3 LocalCenter
		{
			get { return Vector3.zero; }
		}

		internal virtual Vector3 LocalSize
		{
			get { return Vector3.zero; }
		}

		internal Bounds WorldBounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				Vector3 size = Vector3.Scale(LocalSize, new Vector3(Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
				return new Bounds(transform.TransformPoint(LocalCenter), size);
			}
		}

		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null)
					{
						return body;
					}
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override Vector3 LocalCenter
		{
			get { return center; }
		}

		internal override Vector3 LocalSize
		{
			get { return size; }
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;

		internal override Vector3 LocalCenter
		{
			get { return center; }
		}

		internal override Vector3 LocalSize
		{
			get { return new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f); }
		}
	}

	public class Rigidbody : Component
	{
		const float friction = 0.6f;

		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (!isKinematic)
			{
				velocity += force;
			}
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			AddForce(force, mode);
		}

		internal void Step(float deltaTime)
		{
			if (isKinematic)
			{
				return;
			}
			if (useGravity)
			{
				velocity += Physics.gravity * deltaTime;
			}
			Vector3 position = transform.position + velocity * deltaTime;
			if (position.y <= 0f && velocity.y <= 0f)
			{
				position.y = 0f;
				velocity.y = 0f;
				Vector3 slide = new Vector3(velocity.x, 0f, velocity.z);
				float speed = slide.magnitude;
				if (useGravity && speed > 0f)
				{
					float slower = Mathf.Max(0f, speed - friction * -Physics.gravity.y * deltaTime);
					velocity = slide * (slower / speed);
				}
			}
			transform.position = position;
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
	}

	public struct RaycastHit
	{
		public Vector3 point;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float nearest = distance;
			bool hit = false;
			foreach (Collider collider in Loop.Live<Collider>())
			{
				float t;
				if (collider.enabled && (layerMask & (1 << collider.gameObject.layer)) != 0 && Enters(ray, collider.WorldBounds, out t) && t <= nearest)
				{
					nearest = t;
					hitInfo.point = ray.origin + ray.direction * t;
					hit = true;
				}
			}
			return hit;
		}

		// Where the ray enters the box (slabs along each axis), at or after its origin.
		static bool Enters(Ray ray, Bounds box, out float enter)
		{
			enter = 0f;
			float exit = float.PositiveInfinity;
			float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z }, direction = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] low = { box.min.x, box.min.y, box.min.z }, high = { box.max.x, box.max.y, box.max.z };
			for (int axis = 0; axis < 3; axis++)
			{
				float o = origin[axis], d = direction[axis], min = low[axis], max = high[axis];
				if (Mathf.Abs(d) < 1e-6f)
				{
					if (o < min || o > max)
					{
						return false;
					}
					continue;
				}
				float t1 = (min - o) / d, t2 = (max - o) / d;
				enter = Mathf.Max(enter, Mathf.Min(t1, t2));
				exit = Mathf.Min(exit, Mathf.Max(t1, t2));
			}
			return enter <= exit;
		}

		// The engine's physics step: bodies move, then the trigger messages of the overlaps that began or ended.
		internal static void Step(float deltaTime)
		{
			foreach (Rigidbody body in Loop.Live<Rigidbody>())
			{
				body.Step(deltaTime);
			}
			List<Collider> colliders = Loop.Live<Collider>().FindAll(c => c.enabled);
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					Rigidbody bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
					if ((a.isTrigger || b.isTrigger) && (bodyA != null || bodyB != null) && bodyA != bodyB && Overlap(a.WorldBounds, b.WorldBounds))
					{
						now.Add((a, b));
						if (!touching.Contains((a, b)))
						{
							SendTrigger("OnTriggerEnter", a, b);
						}
					}
				}
			}
			foreach ((Collider a, Collider b) in touching)
			{
				if (!now.Contains((a, b)) && Object.Alive(a) && Object.Alive(b))
				{
					SendTrigger("OnTriggerExit", a, b);
				}
			}
			touching = now;
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;
		}

		// Each side hears of the other, on the collider's object and on its body's.
		static void SendTrigger(string message, Collider a, Collider b)
		{
			foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) })
			{
				Loop.Send(self.gameObject, message, other);
				Rigidbody body = self.attachedRigidbody;
				if (body != null && body.gameObject != self.gameObject)
				{
					Loop.Send(body.gameObject, message, other);
				}
			}
		}

		internal static void Reset()
		{
			touching.Clear();
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return new Collider[0];
		}
	}

	public struct LayerMask
	{
		static readonly System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI"
		};

		// The engine's own layers keep their numbers; a project layer gets the next free number (from 8) the first time it is asked for.
		public static int NameToLayer(string layerName)
		{
			int index = names.IndexOf(layerName);
			if (index >= 0 && layerName != "")
			{
				return index;
			}
			while (names.Count < 8)
			{
				names.Add("");
			}
			if (names.Count >= 32)
			{
				return -1;
			}
			names.Add(layerName);
			return names.Count - 1;
		}
	}
}
