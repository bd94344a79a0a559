/*
 * Shows a number as digits, one Locator per digit position. Awake loads prefabs ResourcePath/0 to
 * ResourcePath/9 and places a hidden instance of each under every locator. SetString hides all of
 * them, then enables one renderer per position, filling Locators[0] with the last character and
 * moving leftward through the string.
 */
using UnityEngine;


public class UI_String : MonoBehaviour
{
    public enum ANCHOR { LEFT, RIGHT }
    public enum Origin { LEFT, CENTER, RIGHT }

    public ANCHOR Anchor = ANCHOR.RIGHT;
    public Origin StringOrigin;
    public bool IsAutoPosition;
    public string ResourcePath;
    public Transform[] Locators;

    private int mCharacterCount;
    /// <summary>
    /// Indexed by locator, then by digit value.
    /// </summary>
    private Renderer[][] mCharactersMap;
    private string mString;

    public void Clear()
    {
        for ( int i = 0; i < Locators.Length; i++ )
        {
            // Every locator holds ten renderers, one for each digit 0-9 (null where a digit
            // prefab has no UIButton).
            for ( int j = 0; j < 10; j++ )
            {
                if ( mCharactersMap[i][j] != null )
                {
                    mCharactersMap[i][j].enabled = false;
                }
            }
        }
    }

    public void SetString( string iString )
    {
        // An unchanged string returns early, so the renderers are not hidden and re-enabled for
        // nothing.
        if ( iString == mString )
        {
            return;
        }

        Clear();
        mString = iString;

        if ( mString == null )
        {
            return;
        }

        int length = iString.Length;

        // Example: "305" with two locators shows 5 at Locators[0] and 0 at Locators[1]; the
        // leading 3 is dropped.
        for ( int i = 0; i < length; i++ )
        {
            if ( i >= mCharacterCount )
            {
                break;
            }

            char value = iString[length - 1 - i];

            // Each character must be a decimal digit, since int.Parse throws on anything else.
            Renderer character = mCharactersMap[i][int.Parse( value.ToString() )];
            if ( character != null )
            {
                character.enabled = true;
            }
        }
    }

    private void Awake()
    {
        mCharacterCount = Locators.Length;
        mString = null;

        LoadAllCharacters();
        Clear();
    }

    private void LoadAllCharacters()
    {
        mCharactersMap = new Renderer[Locators.Length][];

        for ( int i = 0; i < Locators.Length; i++ )
        {
            mCharactersMap[i] = new Renderer[10];
        }

        for ( int i = 0; i < 10; i++ )
        {
            string path = string.Format( "{0}/{1}", ResourcePath, i );
            GameObject prefab = Resources.Load( path, typeof( GameObject ) ) as GameObject;

            for ( int j = 0; j < Locators.Length; j++ )
            {
                GameObject created  = Instantiate( prefab ) as GameObject;
                UIButton   uiButton = created.GetComponent<UIButton>();

                // An instance without a UIButton leaves its slot null, and Clear and SetString
                // skip null slots.
                if ( created == null || uiButton == null )
                {
                    mCharactersMap[j][i] = null;
                    continue;
                }

                created.transform.parent        = Locators[j];
                created.transform.localPosition = Vector3.zero;
                created.transform.localRotation = Quaternion.identity;
                // Keeps the prefab's own scale relative to its new parent locator.
                created.transform.localScale    = prefab.transform.localScale;

                mCharactersMap[j][i] = created.renderer;
                mCharactersMap[j][i].enabled = false;
            }
        }
    }
}
