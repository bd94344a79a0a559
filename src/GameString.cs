/*
 * A localized string entry keyed by ID.
 */
using System;

[Serializable]
public class GameString : Localize.String, EL_IDMapValue<string>
{
    public string ID;

    public string GetID() {
        return ID;
    }
}
