// Stand-in for the Unity engine (UnityEngine): AudioSource and AudioClip - clips with a name and a
// length; a source "plays" for that long in real (unscaled) time, as Unity's audio does. No sound.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public readonly float length;
		internal AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		[System.NonSerialized] bool mPlaying;
		[System.NonSerialized] float mTime;

		public bool isPlaying { get { return mPlaying; } }
		public void Play() { if (clip == null) return; mPlaying = true; mTime = 0f; }
		public void Stop() { mPlaying = false; mTime = 0f; }

		internal override void EngineAwake() { Play(); }
		internal override void EngineTick(float dt)
		{
			if (!mPlaying || clip == null) return;
			mTime += (float)Engine.FrameSeconds;
			if (mTime < clip.length) return;
			if (loop && clip.length > 0f) mTime %= clip.length;
			else Stop();
		}
	}
}
