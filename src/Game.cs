/*
 * Shared constants for scenes, the project's layer indices, and a fixed 60 frames per second with
 * its seconds per frame, plus a layer mask builder.
 */
using UnityEngine;

public class Game
{
    public enum Scene
    {
        TITLE,
        MAIN,
    }

    public enum Layer
    {
        DEFAULT = 0,
        TRANSPARENT_FX,
        IGNORE_RAYCAST,
        WATER = 4,
        UI = 8,
        COIN,
        STAGE,
        NO_LIGHT = 20,
        UI_IGNORE_RAYCAST = 25,
    }

    public const int FPS = 60;
    public const float FPS_F = 60.0f;
    public const float SPF = 0.0166666675f;

    public static LayerMask GetLayerMask(params Layer[] iLayers)
    {
        LayerMask tResult = 0;

        foreach (Layer tLayer in iLayers)
        {
            // Each layer sets its own bit, and & 31 keeps the shift within 0..31. UI and COIN give
            // 256 | 512 = 768; passing no layers gives 0.
            tResult |= 1 << ((int)tLayer & 31);
        }

        return tResult;
    }
}
