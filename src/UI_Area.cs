/*
 * Tests whether a screen-pixel point lies inside a rectangle placed by this object's transform.
 * GetScreenArea maps the world position from the 480x800 base resolution to screen pixels. It
 * scales Size by local scale and the screen ratio, then shifts the box according to the chosen
 * origin. IsArea then compares the point against each edge, with y growing upward so Top is above
 * Bottom.
 */
using UnityEngine;

public class UI_Area : MonoBehaviour
{
    public enum OriginTypeX
    {
        LEFT   = 0,
        CENTER = 1,
        RIGHT  = 2,
    }

    public enum OriginTypeY
    {
        TOP    = 0,
        CENTER = 1,
        BOTTOM = 2,
    }

    public OriginTypeX OriginX = OriginTypeX.LEFT;
    public OriginTypeY OriginY = OriginTypeY.TOP;
    public Vector2 Size;

    private struct ScreenArea
    {
        public float Left;
        public float Top;
        public float Right;
        public float Bottom;
    }

    /// <summary>
    /// Points exactly on an edge count as inside; a point fails only if it lies left of Left, right
    /// of Right, above Top or below Bottom.
    /// </summary>
    public bool IsArea(Vector2 iPoint)
    {
        ScreenArea aScreenArea = GetScreenArea();

        if(iPoint.x < aScreenArea.Left)
        {
            return false;
        }

        if(iPoint.x > aScreenArea.Right)
        {
            return false;
        }

        if(iPoint.y > aScreenArea.Top)
        {
            return false;
        }

        if(iPoint.y < aScreenArea.Bottom)
        {
            return false;
        }

        return true;
    }

    private ScreenArea GetScreenArea()
    {
        Transform aTransform = transform;

        Vector2 aBasedResolution = UI_Manager.BASED_RESOLUTION;
        Vector3 aPosition = aTransform.position;
        Vector2 aScale = aTransform.localScale;
        // Example: Size.x 100, local scale 1 and a screen width of 960 give a width of 100 * (960
        // / 480) = 200 pixels.
        aScale.x *= Size.x * (Screen.width / aBasedResolution.x);
        aScale.y *= Size.y * (Screen.height / aBasedResolution.y);

        ScreenArea aScreenArea;
        // Position is treated as an offset from the center of the base resolution; on a 960-wide
        // screen, x 0 maps to (0 + 240) * 2 = 480, the middle.
        aScreenArea.Left = (aPosition.x + (aBasedResolution.x * 0.5f)) * (Screen.width / aBasedResolution.x);
        aScreenArea.Top = (aPosition.y + (aBasedResolution.y * 0.5f)) * (Screen.height / aBasedResolution.y);
        switch(OriginX)
        {
        case OriginTypeX.LEFT:
            aScreenArea.Left -= aScale.x * 0; //明示的回転禁止
            break;

        case OriginTypeX.CENTER:
            aScreenArea.Left -= aScale.x * 0.5f;
            break;

        case OriginTypeX.RIGHT:
            aScreenArea.Left -= aScale.x * 1; //明示的回転禁止
            break;
        }
        switch(OriginY)
        {
        case OriginTypeY.TOP:
            aScreenArea.Top += aScale.y * 0; //明示的回転禁止
            break;

        case OriginTypeY.CENTER:
            aScreenArea.Top += aScale.y * 0.5f;
            break;

        case OriginTypeY.BOTTOM:
            // With a bottom origin, Top moves up by the full height, so Bottom lands at the
            // transform's position and the box extends upward from it.
            aScreenArea.Top += aScale.y * 1; //明示的回転禁止
            break;
        }
        aScreenArea.Right = aScreenArea.Left + aScale.x;
        aScreenArea.Bottom = aScreenArea.Top - aScale.y;

        return aScreenArea;
    }
}
