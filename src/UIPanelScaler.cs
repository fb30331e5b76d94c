/*
 * Rescales one RectTransform against another whenever the screen size changes at runtime or a
 * field is edited in the inspector, choosing a uniform or per-axis ratio by fitBehavior.
 */
using UnityEngine;

/// <summary>
/// Scales a RectTransform to fit or fill a target RectTransform.
/// </summary>
[ExecuteInEditMode]
public class UIPanelScaler : MonoBehaviour
{
    public enum FitBehavior
    {
        Fit,
        Fill,
        Stretch
    }

    public FitBehavior fitBehavior = FitBehavior.Fit;
    public RectTransform rect;
    public RectTransform targetRect;

    /// <summary>
    /// Starts at zero, so the first Update always sees a change and scales once.
    /// </summary>
    private Vector2 screenSize = new Vector2();

    void Start()
    {
    }

    void Update()
    {
        // Notify if the screensize has changed
        if (rect != null && targetRect != null && (Screen.width != screenSize.x || Screen.height != screenSize.y))
        {
            screenSize.x = Screen.width;
            screenSize.y = Screen.height;
            OnDirty();
        }
    }

    void OnValidate()
    {
        if (rect != null && targetRect != null)
        {
            OnDirty();
        }
    }

    void OnDirty()
    {
        // For a 1920x1080 target and an 800x600 rect, x is 2.4 and y is 1.8; Fit uses 1.8 for both
        // axes, Fill uses 2.4, and Stretch keeps both ratios.
        float x = targetRect.rect.width / rect.rect.width;
        float y = targetRect.rect.height / rect.rect.height;
        if (fitBehavior == FitBehavior.Fit)
        {
            // Use the smaller scaler
            x = y = Mathf.Min(x, y);
        }
        else if (fitBehavior == FitBehavior.Fill)
        {
            // Use the bigger scaler
            x = y = Mathf.Max(x, y);
        }
        rect.localScale = new Vector3(x, y);
    }
}
