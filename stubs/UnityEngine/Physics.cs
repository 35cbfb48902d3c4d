// Plain stand-in of the engine's physics: colliders and bodies hold what the game sets; there is no simulation,
// so forces are dropped, rays hit nothing and overlap tests find nothing.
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
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;

		public void AddForce(Vector3 force, ForceMode mode)
		{
		}

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
		}
	}

	public struct Ray
	{
	}

	public struct RaycastHit
	{
		public Vector3 point;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			return false;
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
