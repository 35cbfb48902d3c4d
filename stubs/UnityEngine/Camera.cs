// Plain stand-in of the engine's Camera: holds its settings; screen and world points map through a plain
// orthographic view (orthographicSize = half the screen height in world units), placed by the camera's position and rotation.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float depth;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;

		// The first enabled camera tagged "MainCamera"; failing that (scenes here are not made in an editor), the first enabled camera.
		public static Camera main
		{
			get
			{
				Camera first = null;
				foreach (Camera camera in (Camera[])FindObjectsOfType(typeof(Camera)))
				{
					if (!camera.enabled)
					{
						continue;
					}
					if (camera.gameObject.tag == "MainCamera")
					{
						return camera;
					}
					if (first == null)
					{
						first = camera;
					}
				}
				return first;
			}
		}

		float UnitsPerPixel
		{
			get { return orthographicSize * 2f / Screen.height; }
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float k = UnitsPerPixel;
			Vector3 local = new Vector3((position.x - Screen.width * 0.5f) * k, (position.y - Screen.height * 0.5f) * k, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float k = UnitsPerPixel;
			return new Vector3(local.x / k + Screen.width * 0.5f, local.y / k + Screen.height * 0.5f, local.z);
		}

		// From the screen point on the camera's plane, along the camera's view.
		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.rotation * Vector3.forward);
		}
	}
}
