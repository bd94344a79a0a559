// Stand-in for the Unity engine (UnityEngine): GameObject (components, activation, tags, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> mComponents = new List<Component>();
		internal bool mActiveSelf = true;
		internal bool mLive;                       // false for prefab templates: no messages, not found
		readonly Transform mTransform;

		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			mLive = !Engine.sBuildingTemplate;
			mTransform = new Transform();
			mTransform.mGameObject = this;
			mComponents.Add(mTransform);
			if (mLive) Engine.sObjects.Add(this);
		}

		public Transform transform { get { return mTransform; } }
		public GameObject gameObject { get { return this; } }

		// Unity 3.x `active`: read as active in the hierarchy, written as the object's own flag.
		public bool active
		{
			get { return activeInHierarchy; }
			set { if (mActiveSelf != value) Engine.ChangeActivation(this, () => mActiveSelf = value); }
		}
		internal bool activeInHierarchy
		{
			get
			{
				for (Transform t = mTransform; t != null; t = t.parent)
					if (!t.mGameObject.mActiveSelf) return false;
				return !mDestroyed;
			}
		}
		public void SetActiveRecursively(bool value)
		{
			Engine.ChangeActivation(this, () => SetFlags(mTransform, value));
		}
		static void SetFlags(Transform t, bool value)
		{
			t.mGameObject.mActiveSelf = value;
			foreach (Transform c in t.mChildren) SetFlags(c, value);
		}

		public static GameObject FindWithTag(string aTag) { return FindGameObjectWithTag(aTag); }
		public static GameObject FindGameObjectWithTag(string aTag)
		{
			foreach (GameObject go in Engine.sObjects)
				if (!go.mDestroyed && go.tag == aTag && go.activeInHierarchy) return go;
			return null;
		}

		// ---- components
		public Component GetComponent(Type type)
		{
			foreach (Component c in mComponents)
				if (!c.mDestroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in mComponents)
				if (!c.mDestroyed && c is T t) list.Add(t);
			return list.ToArray();
		}
		// Like Unity: GetComponentInChildren looks at active objects only.
		public Component GetComponentInChildren(Type type) { return FindInChildren(mTransform, type); }
		static Component FindInChildren(Transform t, Type type)
		{
			if (!t.mGameObject.activeInHierarchy) return null;
			Component c = t.mGameObject.GetComponent(type);
			if (c != null) return c;
			foreach (Transform child in t.mChildren)
				if ((c = FindInChildren(child, type)) != null) return c;
			return null;
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		// Includes inactive children (the menus and effects look up parts that start hidden).
		public T[] GetComponentsInChildren<T>()
		{
			// Unity's GetComponentsInChildren without an includeInactive argument skips inactive
			// objects, so this stub returns more than Unity does when parts are hidden.
			List<T> list = new List<T>();
			Collect(mTransform, list);
			return list.ToArray();
		}
		static void Collect<T>(Transform t, List<T> list)
		{
			if (t.mGameObject.mDestroyed) return;
			foreach (Component c in t.mGameObject.mComponents)
				if (!c.mDestroyed && c is T tc) list.Add(tc);
			foreach (Transform child in t.mChildren) Collect(child, list);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			Component c = Engine.CreateComponent(this, type);
			if (mLive && activeInHierarchy) Engine.Wake(c);
			return c;
		}

		// ---- shortcut properties (Unity 3.x/4.x)
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		// ---- messages
		public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, object value) { SendMessage(method, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }
		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			bool found = Engine.SendToObject(this, method, value);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver! (" + name + ")");
		}
		public void BroadcastMessage(string method, object value, SendMessageOptions options)
		{
			bool found = Broadcast(mTransform, method, value);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + method + " has no receiver! (" + name + ")");
		}
		static bool Broadcast(Transform t, string method, object value)
		{
			if (!t.mGameObject.activeInHierarchy) return false;
			bool found = Engine.SendToObject(t.mGameObject, method, value);
			foreach (Transform c in t.mChildren.ToArray()) found |= Broadcast(c, method, value);
			return found;
		}
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
