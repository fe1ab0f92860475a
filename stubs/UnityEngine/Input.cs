// Stand-in for UnityEngine's Input: keys and mouse presses the host injects for one frame (engine stand-in).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		Mouse0 = 323
	}

	public static class Input
	{
		static HashSet<KeyCode> down = new HashSet<KeyCode>();
		static HashSet<KeyCode> up = new HashSet<KeyCode>();

		public static Vector3 mousePosition;

		internal static void Press(KeyCode key)
		{
			down.Add(key);
		}

		// A key pressed before a frame is down during it and up during the next.
		internal static void EndFrame()
		{
			up = down;
			down = new HashSet<KeyCode>();
		}

		internal static void Clear()
		{
			down.Clear();
			up.Clear();
			mousePosition = Vector3.zero;
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(key);
		}

		public static bool GetKey(KeyCode key)
		{
			return down.Contains(key);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return down.Contains(KeyCode.Mouse0 + button);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return up.Contains(KeyCode.Mouse0 + button);
		}
	}
}
