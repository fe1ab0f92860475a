// Stand-in for UnityEngine's Camera: a projection from the camera's transform onto the host's screen (engine stand-in).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

		// The first active, enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera camera in FindObjectsOfType<Camera>())
				{
					if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera"))
						return camera;
				}
				return null;
			}
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// Half the view's height and width at distance 1 (perspective) or in world units (orthographic).
		float HalfHeight { get { return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		// A screen point in pixels as x, y from -1 to 1 across the view.
		Vector3 Centred(Vector3 screen)
		{
			return new Vector3(screen.x / Screen.width * 2f - 1f, screen.y / Screen.height * 2f - 1f, screen.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 p = Centred(position);
			float h = HalfHeight;
			Quaternion rotation = transform.rotation;
			if (orthographic)
				return new Ray(transform.position + rotation * new Vector3(p.x * h * aspect, p.y * h, nearClipPlane), rotation * Vector3.forward);
			Vector3 direction = rotation * new Vector3(p.x * h * aspect, p.y * h, 1f);
			return new Ray(transform.position + direction * nearClipPlane, direction);
		}

		// z of the result is the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight;
			float depth = orthographic ? 1f : local.z;
			float x = local.x / (depth * h * aspect);
			float y = local.y / (depth * h);
			return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, local.z);
		}

		// z of the input is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 p = Centred(position);
			float h = HalfHeight;
			float depth = orthographic ? 1f : p.z;
			Vector3 local = new Vector3(p.x * h * aspect * depth, p.y * h * depth, p.z);
			return transform.position + transform.rotation * local;
		}
	}
}
