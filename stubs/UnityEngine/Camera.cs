// Stand-in for UnityEngine's Camera: a projection from the camera's transform onto the host's screen (engine stand-in).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		// The engine's default view: 60 degrees high, the near plane 0.3 in front.
		const float fieldOfView = 60f;
		const float nearClipPlane = 0.3f;

		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

		// The first active, enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera camera in FindObjectsOfType<Camera>())
				{
					if (camera.isActiveAndEnabled && camera.tag == "MainCamera")
						return camera;
				}
				return null;
			}
		}

		float aspect { get { return (float)Screen.width / Screen.height; } }

		// Half the view's height at distance 1.
		float HalfHeight { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		// A screen point in pixels as x, y from -1 to 1 across the view.
		Vector3 Centred(Vector3 screen)
		{
			return new Vector3(screen.x / Screen.width * 2f - 1f, screen.y / Screen.height * 2f - 1f, screen.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 p = Centred(position);
			float h = HalfHeight;
			Vector3 direction = transform.rotation * new Vector3(p.x * h * aspect, p.y * h, 1f);
			return new Ray(transform.position + direction * nearClipPlane, direction);
		}

		// z of the result is the distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight;
			float x = local.x / (local.z * h * aspect);
			float y = local.y / (local.z * h);
			return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, local.z);
		}

		// z of the input is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 p = Centred(position);
			float h = HalfHeight;
			Vector3 local = new Vector3(p.x * h * aspect * p.z, p.y * h * p.z, p.z);
			return transform.position + transform.rotation * local;
		}
	}
}
