// Stands in for SpriteText of the EZ GUI package (text drawn with sprites). It keeps its text,
// colour and hidden state; nothing is drawn.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
    public Color color;

    private string mText = string.Empty;
    private bool mIsHidden = false;

    public string Text
    {
        get { return mText; }
        set { mText = value; }
    }

    public void Hide(bool aIsHide)
    {
        mIsHidden = aIsHide;
    }

    public bool IsHidden()
    {
        return mIsHidden;
    }

    public void SetColor(Color aColor)
    {
        color = aColor;
    }
}
