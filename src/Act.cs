/*
 * Serializable record for one timed action of an actor, ordered by its start time.
 */
using UnityEngine;

[System.Serializable]
public class Act : System.IComparable
{
    public float            StartTime;
    public float            EndTime;
    public ActType          ActionType;
    public int              ActorIndex;
    public Vector3          ActionVector;
    public string           AnimationName;
    public Transform        ActorResource;
    public Vector3          WorkingVector;

    // 比較処理.
    public int CompareTo(object iOtherAct)
    {
        // Compares in hundredths of a second: 1.50 against 1.25 gives 25, while starts closer than
        // 0.01 truncate to 0 and rank equal.
        return (int)(StartTime * 100 - ((Act)iOtherAct).StartTime * 100);
    }
}
