// Stand-in for the Unity engine (UnityEngine): Component and Behaviour (lookups, shortcuts, enabled).
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject mGameObject;
		internal bool mAwoken, mStarted, mEnabledCalled;

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }
		public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }

		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
		public Component GetComponentInChildren(Type type) { return mGameObject.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return mGameObject.GetComponentsInChildren<T>(); }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		public void SendMessage(string method) { mGameObject.SendMessage(method); }

		// Engine hooks: Awake-time work (MonoBehaviour: the Awake message; Animation/AudioSource:
		// play automatically), per-frame work of engine components, copying engine state on Instantiate.
		internal virtual void EngineAwake() { }
		internal virtual void EngineTick(float dt) { }
		internal virtual void EngineCopyFrom(Component source) { }
	}

	public class Behaviour : Component
	{
		bool mEnabled = true;
		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				Engine.EnabledChanged(this);
			}
		}
		/// <summary>
		/// This is internal here, while Unity exposes isActiveAndEnabled publicly on Behaviour.
		/// </summary>
		internal bool isActiveAndEnabled { get { return mEnabled && mGameObject.mLive && mGameObject.activeInHierarchy && !mDestroyed; } }
		internal void SetEnabledSilently(bool value) { mEnabled = value; }
	}
}
