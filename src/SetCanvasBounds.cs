/*
 * Fits a UI panel to the screen safe area by anchoring it to the area's normalized corners,
 * rechecked every frame in Update.
 */
using UnityEngine;

public class SetCanvasBounds : MonoBehaviour
{
    public RectTransform canvas;
    public RectTransform panel;

    private Rect lastSafeArea = new Rect(0, 0, 0, 0);

    void Start()
    {
    }

    void ApplySafeArea(Rect area)
    {
        var anchorMin = area.position;
        // For a safe area of (0, 100, 1080, 2000) on a 1080x2200 screen, anchorMin becomes (0,
        // 0.045) and anchorMax becomes (1, 0.955).
        var anchorMax = area.position + area.size;
        anchorMin.x /= Screen.width;
        anchorMin.y /= Screen.height;
        anchorMax.x /= Screen.width;
        anchorMax.y /= Screen.height;
        panel.anchorMin = anchorMin;
        panel.anchorMax = anchorMax;

        // Kept in pixels so the next comparison with Screen.safeArea in Update matches.
        lastSafeArea = area;
    }

    void Update()
    {
        Rect safeArea = Screen.safeArea;

        if (safeArea != lastSafeArea)
        {
            Debug.LogFormat("Safe Area = {0}", safeArea);
            ApplySafeArea(safeArea);
        }
    }
}
