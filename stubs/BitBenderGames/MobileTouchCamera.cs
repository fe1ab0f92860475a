// Stand-in for BitBenderGames' Mobile Touch Camera asset (touch-camera stand-in): holds the ground area the camera may pan over.
using UnityEngine;

namespace BitBenderGames
{
	public class MobileTouchCamera : MonoBehaviour
	{
		// Ground area (x, z) the camera's view centre is kept inside; the host has no drag to pan with.
		public Vector2 BoundaryMin;
		public Vector2 BoundaryMax;
	}
}
