// Stand-in for the Unity engine's platform services (Screen, Application, Input, Camera), written from this project's calls.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsPlayer, Android, IPhonePlayer }

	// Unity's numbers (saved data holds them).
	public enum SystemLanguage
	{
		Chinese = 6, English = 10, German = 15, Indonesian = 20, Japanese = 22, Korean = 23, Portuguese = 28, Russian = 30,
		Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41,
	}

	public static class Screen
	{
		public static int width { get; private set; } = 720;
		public static int height { get; private set; } = 1280;

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class Application
	{
		public static RuntimePlatform platform { get; } = RuntimePlatform.WindowsPlayer;
		public static int targetFrameRate { get; set; } = -1;
		public static SystemLanguage systemLanguage { get; } = SystemLanguage.English;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended }

	public struct Touch
	{
		public TouchPhase phase;
	}

	public static class Input
	{
		static bool s_bHeld, s_bDown, s_bUp;

		public static Vector3 mousePosition { get; set; }
		public static int touchCount => 0;
		public static Touch GetTouch(int index) => default;

		// Host side: press or release the left button between Ticks; Down/Up hold for the next Tick only.
		public static void SetMouseButton(bool pressed)
		{
			if (pressed && !s_bHeld) s_bDown = true;
			if (!pressed && s_bHeld) s_bUp = true;
			s_bHeld = pressed;
		}

		public static bool GetMouseButton(int button) => button == 0 && s_bHeld;
		public static bool GetMouseButtonDown(int button) => button == 0 && s_bDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && s_bUp;

		internal static void Latch() { s_bDown = s_bUp = false; }
		internal static void Reset() { s_bHeld = s_bDown = s_bUp = false; mousePosition = Vector3.zero; }
	}

	// World units are screen pixels, so every camera mapping is the identity.
	public class Camera
	{
		public static Camera main { get; } = new Camera();
	}

	public static class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => new Vector2(worldPoint.x, worldPoint.y);
	}
}
