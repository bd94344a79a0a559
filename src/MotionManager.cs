using UnityEngine;

public class MotionManager : MonoBehaviour {
	public Act StageAct;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// One timed step of a motion; StartTime gives its place in the sequence and ActionVector is
	/// read according to ActionType.
	/// </summary>
	[System.Serializable]
	public class Act {
		public float StartTime;
		public string Name;
		public ActType ActionType;
		public Vector3 ActionVector;

		public enum ActType {
			Translate,
			Rotate,
			Scale,
			Animate,
		}
	}
}
