// Stand-in for the Unity engine (not the engine): input, screen and application as the host sets
// them for the current frame.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public enum KeyCode
	{
		A,
		F,
		Escape
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static List<Touch> touches = new List<Touch>();
		static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static Vector3 mousePosition;
		public static bool mouseButton;
		public static bool mouseButtonDown;
		public static bool mouseButtonUp;

		public static int touchCount { get { return touches.Count; } }

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}

		public static bool GetMouseButton(int button) { return button == 0 && mouseButton; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseButtonDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseButtonUp; }

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		/// <summary>
		/// Host: one touch, at a pixel position, for the frames until it is changed or cleared.
		/// </summary>
		public static void SetTouch(Vector2 position, TouchPhase phase)
		{
			touches.Clear();
			touches.Add(new Touch { position = position, phase = phase });
		}

		public static void Clear()
		{
			touches.Clear();
			keysDown.Clear();
		}

		/// <summary>
		/// Host: the key is down for the next frame only.
		/// </summary>
		public static void PressKey(KeyCode key)
		{
			keysDown.Add(key);
		}

		internal static void EndFrame()
		{
			keysDown.Clear();
		}
	}

	public static class Screen
	{
		public static int width = 720;
		public static int height = 1280;
		public static bool fullScreen;
	}

	public static class Application
	{
		public static string persistentDataPath = Directory.GetCurrentDirectory();
		public static string lastOpenedURL;

		public static void OpenURL(string url)
		{
			lastOpenedURL = url;
			Console.WriteLine("open URL: " + url);
		}
	}
}
