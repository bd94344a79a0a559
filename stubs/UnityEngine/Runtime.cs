// Stand-in for the Unity engine (UnityEngine): Time, Input, Screen, Application, Debug and the
// plain attributes the scripts carry.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; } = (float)Engine.FrameSeconds;
		/// <summary>
		/// This property is read-only here, unlike Unity, where fixedDeltaTime can be set.
		/// </summary>
		public static float fixedDeltaTime { get; } = 1f / 60f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get { return Engine.sFrame; } }
	}

	public enum KeyCode { Escape = 27 }

	public enum TouchPhase { Began, Moved, Stationary, Ended }

	public static class Input
	{
		static bool sHeld, sWasHeld, sNextHeld;
		static Vector3 sMouse, sNextMouse;
		static readonly HashSet<KeyCode> sKeysNext = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> sKeysDown = new HashSet<KeyCode>();

		internal static void SetMouse(bool held, float x, float y) { sNextHeld = held; sNextMouse = new Vector3(x, y, 0f); }
		internal static void PressKey(KeyCode key) { sKeysNext.Add(key); }
		internal static void BeginFrame()
		{
			sWasHeld = sHeld;
			sHeld = sNextHeld;
			sMouse = sNextMouse;
			sKeysDown.Clear();
			sKeysDown.UnionWith(sKeysNext);
			sKeysNext.Clear();
		}
		internal static void Reset()
		{
			sHeld = sWasHeld = sNextHeld = false;
			sMouse = sNextMouse = Vector3.zero;
			sKeysNext.Clear();
			sKeysDown.Clear();
		}

		public static Vector3 mousePosition { get { return sMouse; } }
		/// <summary>
		/// Only button 0 is ever held in this stub; Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && sHeld; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && sHeld && !sWasHeld; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !sHeld && sWasHeld; }
		public static bool GetKeyDown(KeyCode key) { return sKeysDown.Contains(key); }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 480;
		public static int height { get; internal set; } = 800;
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;
		public static bool isPlaying { get { return true; } }
		public static void Quit() { Host.QuitCalled = true; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
}
