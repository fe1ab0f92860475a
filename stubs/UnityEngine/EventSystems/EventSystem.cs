// Stand-in for UnityEngine.EventSystems' EventSystem: the host has no UI raycast, so no pointer is ever over a UI object (engine stand-in).
namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current;

		void OnEnable()
		{
			current = this;
		}

		void OnDisable()
		{
			if (current == this)
				current = null;
		}

		public bool IsPointerOverGameObject(int pointerId)
		{
			return false;
		}
	}
}
