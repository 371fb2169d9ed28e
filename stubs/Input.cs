// Stand-in for the engine's Input: touches, mouse buttons and the mouse position, set by the host.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		public static List<Touch> touches = new List<Touch>();
		public static bool[] mouseButtons = new bool[3];
		internal static bool[] lastMouseButtons = new bool[3];
		public static Vector3 mousePosition;

		public static int touchCount { get { return touches.Count; } }

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		public static bool GetMouseButton(int button)
		{
			return mouseButtons[button];
		}

		/// <summary>True in the frame in which the button went down.</summary>
		public static bool GetMouseButtonDown(int button)
		{
			return mouseButtons[button] && !lastMouseButtons[button];
		}
	}
}
