/*
 * Keeps the camera viewport inside the screen safe area. Update polls Screen.safeArea every frame
 * and, when it changes, divides it by the screen size to get 0–1 viewport values.
 */
using UnityEngine;

public class SetCameraBounds : MonoBehaviour
{
    public Camera mainCamera;
    private Rect lastSafeArea = new Rect(0, 0, 0, 0);

    void Start()
    {
    }

    void ApplySafeArea(Rect area)
    {
        lastSafeArea = new Rect(area.x / Screen.width, area.y / Screen.height, area.width / Screen.width, area.height / Screen.height);
        mainCamera.rect = lastSafeArea;

        // Stores the pixel rect, not the normalized one, so the next comparison in Update matches
        // and the safe area is reapplied only when it actually changes.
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
