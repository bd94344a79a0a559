// Stand-in for the Unity engine (UnityEngine): the engine's inner loop - live objects, messages by
// name, activation, Invoke, coroutines, deferred Destroy and the frame order. Driven by Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		/// <summary>
		/// Every frame advances game time by exactly 1/60 second times Time.timeScale here, unlike
		/// Unity, where the frame length follows real elapsed time.
		/// </summary>
		internal const double FrameSeconds = 1.0 / 60.0;
		const double Eps = 1e-6;

		internal static bool sBuildingTemplate;                     // objects made now are prefab templates
		internal static readonly List<GameObject> sObjects = new List<GameObject>();   // live objects
		static readonly List<Component> sComponents = new List<Component>();         // live components, creation order
		static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
		static readonly List<PendingInvoke> sInvokes = new List<PendingInvoke>();
		static readonly List<PendingDestroy> sDestroys = new List<PendingDestroy>();
		static readonly Dictionary<(Type, string), Message[]> sMethods = new Dictionary<(Type, string), Message[]>();
		internal static double sTime, sFixedAccum;
		internal static int sFrame;

		class PendingInvoke { public MonoBehaviour Target; public string Method; public double Due; }
		class PendingDestroy { public Object Target; public double Due; }

		// ---- components and activation
		internal static Component CreateComponent(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.mGameObject = go;
			go.mComponents.Add(c);
			if (go.mLive) sComponents.Add(c);
			return c;
		}

		// Brings a component of a live, active object to life: Awake (+OnEnable when enabled).
		internal static void Wake(Component c)
		{
			if (c.mAwoken || c.mDestroyed) return;
			c.mAwoken = true;
			c.EngineAwake();
			if (c is Behaviour b && b.enabled && !c.mDestroyed && b.gameObject.activeInHierarchy) SetEnabledCalled(c, true);
		}

		// Notes the behaviour as enabled or not and sends a script OnEnable / OnDisable.
		static void SetEnabledCalled(Component c, bool on)
		{
			c.mEnabledCalled = on;
			if (c is MonoBehaviour) Send(c, on ? "OnEnable" : "OnDisable", null);
		}

		internal static void MakeLive(GameObject go)
		{
			go.mLive = true;
			sObjects.Add(go);
			foreach (Component c in go.mComponents) if (!(c is Transform)) sComponents.Add(c);
		}

		// Runs a change of activation flags or parents; then wakes / enables the objects that became
		// active and disables the ones that went inactive (their coroutines stop, as in Unity).
		internal static void ChangeActivation(GameObject root, Action change)
		{
			if (!root.mLive) { change(); return; }
			List<(GameObject, bool)> before = new List<(GameObject, bool)>();
			Walk(root.transform, t => before.Add((t.mGameObject, t.mGameObject.activeInHierarchy)));
			change();
			foreach ((GameObject go, bool was) in before)
			{
				bool now = go.activeInHierarchy;
				if (now == was || !go.mLive) continue;
				foreach (Component c in go.mComponents.ToArray())
				{
					if (now)
					{
						if (!c.mAwoken) Wake(c);
						else if (c is Behaviour b && b.enabled && !c.mEnabledCalled) SetEnabledCalled(c, true);
					}
					else
					{
						if (c.mEnabledCalled) SetEnabledCalled(c, false);
						if (c is MonoBehaviour mb) StopCoroutines(mb);
					}
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!b.mAwoken || !b.isActiveAndEnabled && !b.mEnabledCalled) return;
			if (b.enabled && !b.mEnabledCalled && b.isActiveAndEnabled) SetEnabledCalled(b, true);
			else if (!b.enabled && b.mEnabledCalled) SetEnabledCalled(b, false);
		}

		internal static void Walk(Transform t, Action<Transform> action)
		{
			action(t);
			foreach (Transform c in t.mChildren.ToArray()) Walk(c, action);
		}

		// ---- messages by name (private methods too; most-derived declaration first)
		struct Message { public MethodInfo Method; public Type Parameter; }     // Parameter null: takes none

		static Message[] Methods(Type type, string name)
		{
			if (sMethods.TryGetValue((type, name), out Message[] found)) return found;
			List<Message> list = new List<Message>();
			for (Type t = type; t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					ParameterInfo[] ps = m.GetParameters();
					if (m.Name == name && ps.Length <= 1 && !m.IsAbstract && !m.IsGenericMethodDefinition)
						list.Add(new Message { Method = m, Parameter = ps.Length == 1 ? ps[0].ParameterType : null });
				}
			return sMethods[(type, name)] = list.ToArray();
		}

		// Calls the message on one behaviour; returns whether it has a method of that name.
		internal static bool Send(Component c, string name, object arg) { return Call(c, name, arg, out object _); }

		static bool Call(Component c, string name, object arg, out object result)
		{
			result = null;
			Message[] methods = Methods(c.GetType(), name);
			if (methods.Length == 0) return false;
			// With an argument: the first method taking it, else one taking none; without: one taking
			// none, else one taking a reference (given null).
			Message? pick = null, second = null;
			foreach (Message m in methods)
			{
				bool takes = m.Parameter != null && (arg == null ? !m.Parameter.IsValueType : m.Parameter.IsInstanceOfType(arg));
				if ((arg != null && takes) || (arg == null && m.Parameter == null)) { pick = m; break; }
				if (second == null && (takes || m.Parameter == null)) second = m;
			}
			pick = pick ?? second;
			if (pick == null)
			{
				Debug.LogError("Failed to call function " + name + " of class " + c.GetType().Name);
				return true;
			}
			try
			{
				result = pick.Value.Method.Invoke(c, pick.Value.Parameter != null ? new object[] { arg } : null);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
			}
			return true;
		}

		internal static void Report(Exception e)
		{
			Host.Exceptions.Add(e);
			Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static bool SendToObject(GameObject go, string name, object arg)
		{
			if (!go.mLive || !go.activeInHierarchy) return false;
			bool found = false;
			foreach (Component c in go.mComponents.ToArray())
				if (c is MonoBehaviour && !c.mDestroyed) found |= Send(c, name, arg);
			return found;
		}

		// Disabled behaviours on active objects hear these too (as in Unity: only Start/Update/... stop).
		internal static void SendToAll(string name, object arg)
		{
			foreach (Component c in sComponents.ToArray())
				if (c is MonoBehaviour b && b.mAwoken && !c.mDestroyed && c.mGameObject.mLive && c.mGameObject.activeInHierarchy) Send(c, name, arg);
		}

		// ---- Invoke
		internal static void AddInvoke(MonoBehaviour target, string method, float delay)
		{
			sInvokes.Add(new PendingInvoke { Target = target, Method = method, Due = sTime + delay });
		}
		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			sInvokes.RemoveAll(p => p.Target == (object)target && (method == null || p.Method == method));
		}
		static void RunInvokes()
		{
			foreach (PendingInvoke p in sInvokes.Where(p => p.Due <= sTime + Eps).OrderBy(p => p.Due).ToList())
			{
				if (!sInvokes.Remove(p)) continue;
				if (!Object.IsNull(p.Target)) Send(p.Target, p.Method, null);
			}
		}

		// ---- coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (owner.gameObject.mLive && !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { mOwner = owner, mRoutine = routine, mSteppedFrame = sFrame };
			sCoroutines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in sCoroutines.ToArray())
				if (co.mOwner == (object)owner) { co.mDone = true; sCoroutines.Remove(co); }
		}

		static void Step(Coroutine co)
		{
			if (co.mDone) return;
			bool more;
			try { more = co.mRoutine.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (co.mDone) return;                  // stopped from inside
			if (!more) { Finish(co); return; }
			object y = co.mRoutine.Current;
			if (y is WaitForSeconds w) co.mWait = sTime + w.mSeconds;
			else if (y is IEnumerator e) co.mWait = StartCoroutine(co.mOwner, e);
			else co.mWait = y;
		}

		static void Finish(Coroutine co)
		{
			co.mDone = true;
			sCoroutines.Remove(co);
			foreach (Coroutine waiter in sCoroutines.ToArray())
				if (waiter.mWait == co && !waiter.mDone) { waiter.mSteppedFrame = sFrame; Step(waiter); }
		}

		static bool Ready(Coroutine co)
		{
			switch (co.mWait)
			{
				case double due: return sTime + Eps >= due;
				case Coroutine c: return c.mDone;
				case AsyncOperation a: return a.isDone;
				// Any other yielded value, including a WaitForEndOfFrame or WaitForFixedUpdate,
				// resumes in the next frame's coroutine pass in this stub. Unity instead resumes
				// those two at the end of the frame and after the next FixedUpdate.
				default: return true;
			}
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in sCoroutines.ToArray())
			{
				if (co.mDone) continue;
				if (Object.IsNull(co.mOwner)) { co.mDone = true; sCoroutines.Remove(co); continue; }
				if (co.mSteppedFrame == sFrame || !Ready(co)) continue;
				co.mSteppedFrame = sFrame;
				Step(co);
			}
		}

		// ---- Destroy
		internal static void Destroy(Object obj, float delay)
		{
			if (Object.IsNull(obj)) return;
			if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
			if (IsTemplate(obj)) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
			sDestroys.Add(new PendingDestroy { Target = obj, Due = sTime + delay });
		}

		static bool IsTemplate(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			return go != null && !go.mLive;
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			if (IsTemplate(obj)) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
			if (obj is GameObject go)
			{
				Transform t = go.transform;
				if (t.mParent != null) { t.mParent.mChildren.Remove(t); }
				List<GameObject> all = new List<GameObject>();
				Walk(t, x => all.Add(x.mGameObject));
				foreach (GameObject g in all)
					foreach (Component c in g.mComponents.ToArray()) Teardown(c);
				foreach (GameObject g in all)
				{
					g.mDestroyed = true;
					foreach (Component c in g.mComponents) c.mDestroyed = true;
					if (g.mLive) sObjects.Remove(g);
				}
			}
			else if (obj is Transform)
				Debug.LogError("Destroying the transform component is not allowed.");
			else if (obj is Component c)
			{
				Teardown(c);
				c.mDestroyed = true;
				c.gameObject.mComponents.Remove(c);
			}
			else obj.mDestroyed = true;
		}

		static void Teardown(Component c)
		{
			if (c.mDestroyed) return;
			if (c is MonoBehaviour mb)
			{
				StopCoroutines(mb);
				CancelInvoke(mb, null);
				if (c.mEnabledCalled) SetEnabledCalled(c, false);
				if (c.mAwoken) Send(c, "OnDestroy", null);
			}
		}

		static void RunDestroys()
		{
			List<PendingDestroy> due = sDestroys.FindAll(p => p.Due <= sTime + Eps);
			foreach (PendingDestroy p in due)
			{
				sDestroys.Remove(p);
				DestroyNow(p.Target);
			}
		}

		// ---- the frame
		static void RunStarts()
		{
			for (int pass = 0; pass < 100; pass++)
			{
				bool any = false;
				foreach (Component c in sComponents.ToArray())
				{
					if (!(c is MonoBehaviour b) || b.mStarted || !b.mAwoken || !b.isActiveAndEnabled) continue;
					b.mStarted = true;
					any = true;
					Call(b, "Start", null, out object result);
					if (result is IEnumerator routine) StartCoroutine(b, routine);
				}
				if (!any) return;
			}
		}

		static void RunMessage(string name)
		{
			foreach (Component c in sComponents.ToArray())
				if (c is MonoBehaviour b && b.mStarted && b.isActiveAndEnabled) Send(b, name, null);
		}

		internal static void Frame()
		{
			Input.BeginFrame();
			double dt = FrameSeconds * Time.timeScale;
			sFrame++;
			sTime += dt;
			Time.deltaTime = (float)dt;

			RunStarts();
			if (Time.timeScale > 0f)
			{
				// The fixed step here is always 1/60 second, whatever Time.fixedDeltaTime holds.
				// At timeScale 1 that gives one FixedUpdate per frame, and at timeScale 0.5 one
				// every second frame, while handlers still read Time.fixedDeltaTime as their
				// delta. Unity steps by Time.fixedDeltaTime itself.
				double step = FrameSeconds;
				sFixedAccum += dt;
				while (sFixedAccum + Eps >= step)
				{
					sFixedAccum -= step;
					Time.deltaTime = Time.fixedDeltaTime;
					RunMessage("FixedUpdate");
				}
				Time.deltaTime = (float)dt;
			}
			RunStarts();
			RunMessage("Update");
			RunInvokes();
			RunCoroutines();
			foreach (Component c in sComponents.ToArray())
				if (c.mAwoken && c is Behaviour b && !(c is MonoBehaviour) && b.isActiveAndEnabled) c.EngineTick((float)dt);
			RunStarts();
			RunMessage("LateUpdate");
			RunDestroys();
			sComponents.RemoveAll(c => c.mDestroyed);
		}

		internal static void Reset()
		{
			foreach (GameObject go in sObjects.ToArray())
				if (!go.mDestroyed && go.transform.mParent == null) DestroyNow(go);
			foreach (GameObject go in sObjects.ToArray()) DestroyNow(go);
			sObjects.Clear();
			sComponents.Clear();
			sCoroutines.Clear();
			sInvokes.Clear();
			sDestroys.Clear();
			sTime = sFixedAccum = 0;
			sFrame = 0;
			Time.timeScale = 1f;
			Time.deltaTime = (float)FrameSeconds;
		}
	}
}
