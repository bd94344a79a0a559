// Stand-in for the Unity engine (UnityEngine): the host's controls - what the Unity player does
// around the scripts (run frames, feed input, pause/quit), for the example program and the tests.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>Set by Application.Quit().</summary>
		public static bool QuitCalled;

		/// <summary>Exceptions thrown by messages, Invokes and coroutines the engine ran (Unity logs
		/// them and goes on; so does this host, after writing them to standard output).</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		/// <summary>Destroys every object at once (OnDestroy runs) and clears scene state, time,
		/// input, pending Invokes, coroutines and destroys. PlayerPrefs and loaded prefabs stay.</summary>
		public static void Reset()
		{
			Engine.Reset();
			Input.Reset();
			QuitCalled = false;
			Exceptions.Clear();
		}

		/// <summary>One frame: Start, FixedUpdate, Update, Invoke, coroutines, animation, LateUpdate, destroys.</summary>
		public static void Frame() { Engine.Frame(); }
		public static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }
		/// <summary>Runs ceil(s * 60) frames.</summary>
		public static void Seconds(float s) { Frames((int)Math.Ceiling(s * 60f - 1e-4)); }

		public static void SetMouse(bool aHeld, float aX, float aY) { Input.SetMouse(aHeld, aX, aY); }
		/// <summary>Input.GetKeyDown(aKey) is true during the next frame only.</summary>
		public static void PressKey(KeyCode aKey) { Input.PressKey(aKey); }

		/// <summary>Screen size (480x800 by default).</summary>
		public static void SetScreen(int aWidth, int aHeight) { Screen.width = aWidth; Screen.height = aHeight; }

		/// <summary>Sends OnApplicationPause(aPause) to every active behaviour.</summary>
		public static void ApplicationPause(bool aPause) { Engine.SendToAll("OnApplicationPause", aPause); }
		/// <summary>Sends OnApplicationQuit to every active behaviour, then writes PlayerPrefs.</summary>
		public static void ApplicationQuit() { Engine.SendToAll("OnApplicationQuit", null); PlayerPrefs.Save(); }
	}
}
