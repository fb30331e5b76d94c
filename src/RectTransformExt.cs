using UnityEngine;
using System;
using Object = UnityEngine.Object;

public static class RectTransformExt
{
    public static Rect GetWorldRect(this RectTransform rect, Vector2 scale)
    {
        // Convert the rectangle to world corners and grab the first corner
        var corners = new Vector3[4];
        rect.GetWorldCorners(corners);
        var topLeft = corners[0];

        // Rescale the size appropriately based on the current Canvas scale
        var scaledSize = new Vector2(scale.x * rect.rect.size.x, scale.y * rect.rect.size.y);

        return new Rect(topLeft, scaledSize);
    }
}
