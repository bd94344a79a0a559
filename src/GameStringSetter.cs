/*
 * On Start, fills a sibling SpriteText with the localized string for GameStringKey.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteText))]
public class GameStringSetter : MonoBehaviour
{
    public string GameStringKey;

    private SpriteText mSpriteText;

    private void Awake()
    {
        mSpriteText = GetComponent<SpriteText>();
    }

    private void Start()
    {
        mSpriteText.Text = GameStrings.GetString(GameStringKey);
    }
}
