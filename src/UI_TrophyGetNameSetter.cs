using UnityEngine;

/// <summary>
/// Only one popup may exist at a time; further ones destroy themselves in Setup.
/// </summary>
public class UI_TrophyGetNameSetter : MonoBehaviour
{
    public SpriteText TrophyName;

    private string mTrophyName;

    /// インスタンスが作成済みであるか
    private static bool sIsSetup = false;

    /// <summary>
    /// Returns false when another instance is already set up; the caller should stop using this
    /// object in that case.
    /// </summary>
    public bool Setup( string iName ) {
        //２回目以降はDestroyする
        if ( sIsSetup ) {
            Object.Destroy( this.gameObject );
            return false;
        }

        this.mTrophyName = iName;
        sIsSetup = true;
        return true;
    }

    private void Start()
    {
        this.TrophyName.Text = this.mTrophyName;
    }

    /// <summary>
    /// Frees the slot so that the next popup can be set up; a refused popup never held it.
    /// </summary>
    void OnDestroy() {
        if ( this.mTrophyName != null ) {
            sIsSetup = false;
        }
    }
}
