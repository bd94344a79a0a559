/*
 * Serializable record of one trophy: its ID, name, condition value and type, plus an unlock flag
 * and a separate new flag, each set and read through accessor methods.
 */
using UnityEngine;

[System.Serializable]
public class Trophy : EL_IDMapValue<int>
{
    //----
    public int ID;
    public string Name;
    public int Condition;
    public TrophyType Type;

    public bool IsUnlocked;
    private bool mIsNew;

    public int GetID()
    {
        return ID;
    }

    public bool IsUnlock()
    {
        return IsUnlocked;
    }

    public void SetUnlock(bool iUnlocked)
    {
        IsUnlocked = iUnlocked;
    }

    public void SetNew(bool iIsNew)
    {
        mIsNew = iIsNew;
    }

    public bool IsNew()
    {
        return mIsNew;
    }
}
