// Stand-in for the Unity engine: Input, read from a state that the host (the example, a test) sets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7
	}

	public static partial class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), heldLastFrame = new HashSet<KeyCode>();
		// Virtual buttons as Unity's default input maps them to keys: "Cancel" is Escape.
		static readonly Dictionary<string, KeyCode> buttons = new Dictionary<string, KeyCode> { { "Cancel", KeyCode.Escape } };
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		/// <summary>Characters typed this frame; the host sets it, it empties after each frame.</summary>
		public static string inputString = "";
		public static Vector2 mouseScrollDelta;
		public static bool anyKey => held.Count > 0;

		// The host's side: hold or release keys, set axes.
		public static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
		public static void SetAxis(string name, float value) { axes[name] = value; }
		public static void ResetAll() { held.Clear(); heldLastFrame.Clear(); axes.Clear(); inputString = ""; }
		internal static void EndFrame()
		{
			heldLastFrame.Clear(); heldLastFrame.UnionWith(held);
			inputString = "";
		}

		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldLastFrame.Contains(key);
		public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && heldLastFrame.Contains(key);
		public static bool GetButtonDown(string name) => buttons.TryGetValue(name, out KeyCode key) && GetKeyDown(key);
		public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0f;
	}
}
