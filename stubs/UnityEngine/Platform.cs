// Stand-in for the Unity engine's platform services (Screen, Application, Input, Camera, Debug), written from this project's calls.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsEditor, WindowsPlayer, OSXPlayer, LinuxPlayer, Android, IPhonePlayer }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
		Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
	}

	public static class Screen
	{
		public static int width { get; private set; } = 720;
		public static int height { get; private set; } = 1280;
		public static bool fullScreen { get; set; } = true;

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
		public static int targetFrameRate { get; set; } = -1;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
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
	public class Camera : Behaviour
	{
		public static Camera main { get; } = new Camera();

		public Vector3 WorldToScreenPoint(Vector3 position) => position;
		public Vector3 ScreenToWorldPoint(Vector3 position) => position;
	}

	public static class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => new Vector2(worldPoint.x, worldPoint.y);
	}

	public static class Debug
	{
		public static bool Verbose;

		public static void Log(object message) { if (Verbose) Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { if (Verbose) Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { if (Verbose) Console.Error.WriteLine("Error: " + message); }
	}
}
