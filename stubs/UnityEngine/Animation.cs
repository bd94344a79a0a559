// Stand-in for the Unity engine (UnityEngine): legacy Animation - clips that have only a name and a
// length and play in time (scaled deltaTime); nothing moves.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Loop = 2 }

	public class AnimationClip : Object
	{
		internal readonly float mLength;
		internal AnimationClip(string name, float length) { this.name = name; mLength = length; }
	}

	public sealed class AnimationState
	{
		internal AnimationClip mClip;
		internal string mName;
		internal bool mPlaying;
		internal WrapMode mWrapMode;
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float length { get { return mClip.mLength; } }

		// Plays on at speed; a clip that is not looped stops at its end (or at 0 when played backwards).
		internal void Advance(float dt)
		{
			time += dt * speed;
			if (mWrapMode == WrapMode.Loop)
			{
				if (length > 0f) time = ((time % length) + length) % length;
			}
			else if (speed > 0f && time >= length || speed < 0f && time <= 0f)
			{
				mPlaying = false;
				time = 0f;
			}
		}
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		// Clips come from the prefab's clips="Name:length ..."; each copy gets states of its own.
		[NonSerialized] readonly List<AnimationState> mStates = new List<AnimationState>();
		AnimationClip mClip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;

		public AnimationClip clip { get { return mClip; } }

		internal void SetClips(List<AnimationClip> clips)
		{
			mStates.Clear();
			foreach (AnimationClip c in clips) mStates.Add(new AnimationState { mClip = c, mName = c.name, mWrapMode = wrapMode });
			mClip = clips.Count > 0 ? clips[0] : null;
		}
		internal override void EngineCopyFrom(Component source)
		{
			foreach (AnimationState s in ((Animation)source).mStates)
				mStates.Add(new AnimationState { mClip = s.mClip, mName = s.mName, mWrapMode = s.mWrapMode, speed = s.speed });
		}
		internal override void EngineAwake()
		{
			if (playAutomatically && mClip != null) Play();
		}
		internal override void EngineTick(float dt)
		{
			foreach (AnimationState s in mStates) if (s.mPlaying) s.Advance(dt);
		}

		public AnimationState this[string name] { get { return mStates.Find(s => s.mName == name); } }
		public AnimationClip GetClip(string name) { return this[name]?.mClip; }

		public bool isPlaying { get { return mStates.Exists(s => s.mPlaying); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.mPlaying; }

		public bool Play() { return mClip != null && Play(mClip.name); }
		// Starts the state where its time stands (0 unless set); the other states stop.
		public bool Play(string name)
		{
			AnimationState state = this[name];
			if (state == null) { Debug.Log("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
			foreach (AnimationState s in mStates) if (s != state && s.mPlaying) { s.mPlaying = false; s.time = 0f; }
			state.mPlaying = true;
			return true;
		}
		public void CrossFade(string name) { Play(name); }
		public void CrossFade(string name, float fadeLength) { Play(name); }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.mPlaying = false; s.time = 0f; } }
		public void Sample() { }

		public IEnumerator GetEnumerator() { return mStates.ToArray().GetEnumerator(); }
	}
}
