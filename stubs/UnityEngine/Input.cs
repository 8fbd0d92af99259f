// Stand-in for UnityEngine.Input (Unity engine): keys and mouse buttons set through PlayerLoop (no device here).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static HashSet<KeyCode> s_pressed = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_queued = new HashSet<KeyCode>();
		static bool[] s_mouse = new bool[3];
		static bool[] s_mousePrev = new bool[3];
		static bool[] s_mouseNext = new bool[3];

		internal static void Press(KeyCode key)
		{
			s_queued.Add(key);
		}

		internal static void SetMouse(int button, bool down)
		{
			s_mouseNext[button] = down;
		}

		// A pressed key is a tap: down, held and up during the next frame.
		internal static void BeginFrame()
		{
			s_pressed = s_queued;
			s_queued = new HashSet<KeyCode>();
			s_mousePrev = (bool[])s_mouse.Clone();
			s_mouse = (bool[])s_mouseNext.Clone();
		}

		internal static void EndFrame()
		{
			s_pressed = new HashSet<KeyCode>();
		}

		internal static void Reset()
		{
			s_pressed.Clear();
			s_queued.Clear();
			s_mouse = new bool[3];
			s_mousePrev = new bool[3];
			s_mouseNext = new bool[3];
		}

		public static bool GetKey(KeyCode key)
		{
			return s_pressed.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_pressed.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return s_pressed.Contains(key);
		}

		public static bool GetMouseButton(int button)
		{
			return s_mouse[button];
		}

	}
}
