// Stand-in for the Unity engine (UnityEngine): MonoBehaviour (Invoke, coroutines) and yield instructions.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		internal override void EngineAwake()
		{
			Engine.Send(this, "Awake", null);
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal IEnumerator mRoutine;
		internal object mWait;           // what the routine waits for: null (next frame), a float (time), Coroutine, AsyncOperation
		internal int mSteppedFrame = -1;
		internal bool mDone;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float mSeconds;
		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get { return true; } }
	}
}
