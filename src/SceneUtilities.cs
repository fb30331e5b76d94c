/*
 * Converts a point in design pixels, with the origin at top-left and y pointing down, to world
 * units centred on screen. With a 3000 by 1600 design, (0, 0) gives (-15, 8).
 */
using UnityEngine;

/// <summary>
/// Various tools for dealing with the scene as it relates to Medium/Large display switching.
/// </summary>
public class SceneUtilities {

    public static Vector2 WorldVectorFromDesignCoordinates(float x, float y, Vector2 designResolution, int pixelsPerInch = 100)
    {
        return new Vector2(
            (x - designResolution.x / 2.0f) / pixelsPerInch,
            (designResolution.y - y - designResolution.y / 2.0f) / pixelsPerInch);
    }
    
}
