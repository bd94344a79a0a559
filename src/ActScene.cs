/*
 * Holds a scene's actor slots and action timeline, and can take over the actors loaded under
 * another scene's slots.
 */
using UnityEngine;

public class ActScene : MonoBehaviour
{
    public Transform[] Actors;
    public Transform[] WorkingActors;
    public Act[] ActLine;

    public void TransfarActor(ActScene iActScene)
    {
        for (int i = 0; i < iActScene.Actors.Length; ++i) {
            // Only child 0 of each slot is handled: slots whose name starts with Ignore have it
            // destroyed, and slots past this scene's slot count keep theirs.
            if (iActScene.Actors[i].GetChildCount() != 0) {
                if (iActScene.Actors[i].name.StartsWith("Ignore")) {
                    Destroy(iActScene.Actors[i].GetChild(0).gameObject);
                } else {
                    if (i < this.Actors.Length) {
                        iActScene.Actors[i].GetChild(0).parent = this.Actors[i];
                    }
                }
            }
        }
    }
}
