// Stand-in for Bit Benderz' Mobile Touch Camera asset (touch-camera stand-in): drag pans over the ground within the boundary.
using UnityEngine;

namespace BitBenderGames
{
	public class MobileTouchCamera : MonoBehaviour
	{
		// Ground area (x, z) the camera's view centre is kept inside.
		public Vector2 BoundaryMin = new Vector2(-10, -10);
		public Vector2 BoundaryMax = new Vector2(10, 10);

		Vector3 lastGround;
		bool dragging;

		void LateUpdate()
		{
			if (!Input.GetMouseButton(0))
			{
				dragging = false;
				return;
			}
			Vector3 ground = GroundPoint(Input.mousePosition);
			if (dragging)
			{
				// Move so the ground point under the finger stays under it.
				transform.position += lastGround - ground;
				Vector3 centre = GroundPoint(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0));
				Vector3 clamped = new Vector3(Mathf.Clamp(centre.x, BoundaryMin.x, BoundaryMax.x), centre.y, Mathf.Clamp(centre.z, BoundaryMin.y, BoundaryMax.y));
				transform.position += clamped - centre;
				ground = GroundPoint(Input.mousePosition);
			}
			lastGround = ground;
			dragging = true;
		}

		// Where the screen point's ray meets the ground plane y = 0.
		Vector3 GroundPoint(Vector3 screenPoint)
		{
			Ray ray = GetComponent<Camera>().ScreenPointToRay(screenPoint);
			return ray.origin + ray.direction * (-ray.origin.y / ray.direction.y);
		}
	}
}
