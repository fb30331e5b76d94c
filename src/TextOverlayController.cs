/*
 * Animates a text banner in two timed phases when enabled. First this rect widens from zero to
 * twice the screen width. Then CenterPanel's height eases from startPanelHeight to endPanelHeight
 * along panelCurve. OnAnimatedIn fires after both phases; AnimateOut only fires OnAnimatedOut.
 */
using System;
using System.Collections;
using UnityEngine;

public class TextOverlayController : MonoBehaviour
{
    public float introAnimationTime = 0.25f;
    private float introTimeRemaining = 0.25f;

    public GameObject CenterPanel;
    public float panelAnimationTime = 1f;
    public int startPanelHeight;
    public int endPanelHeight = 250;
    private float panelTimeRemaining = 1f;
    public AnimationCurve panelCurve;


    public Action OnAnimatedIn = () => { };
    public Action OnAnimatedOut = () => { };

    private void OnEnable()
    {
        StartCoroutine(AnimateIn());
    }

    public IEnumerator AnimateIn()
    {
        var startTransform = CenterPanel.GetComponent<RectTransform>();
        // The panel height is reset first so that a re-enable replays from the start height.
        startTransform.sizeDelta = new Vector2(startTransform.rect.width,
                                               startPanelHeight);

        panelTimeRemaining = panelAnimationTime;
        introTimeRemaining = introAnimationTime;

        var rectTransform = GetComponent<RectTransform>();

        var startFrameSize = new Vector2(0, rectTransform.rect.height);
        var endFrameSize = new Vector2(Screen.width*2, rectTransform.rect.height);


        var startPanelSize = new Vector2(startTransform.rect.width,
                                         startPanelHeight);
        var finalPanelSize = new Vector2(startTransform.rect.width,
                                         endPanelHeight);

        while (introTimeRemaining > 0) {
            // Clamping to the time left makes the last frame land exactly on 1: with a 0.25 s
            // intro and 0.1 s frames, the fraction runs 0.4, 0.8, 1.
            introTimeRemaining -= Mathf.Min(Time.deltaTime, introTimeRemaining);
            rectTransform.sizeDelta = Vector3.Lerp(startFrameSize,
                                                   endFrameSize,
                                                   (introAnimationTime - introTimeRemaining) / introAnimationTime);

            yield return null;
        }

        // A zero or negative animation time skips its loop, because the remaining time starts at
        // or below zero.
        while (panelTimeRemaining > 0) {
            panelTimeRemaining -= Mathf.Min(Time.deltaTime,
                                            panelTimeRemaining);

            var rt = CenterPanel.GetComponent<RectTransform>();

            // The curve maps linear progress to an interpolation weight, so its shape sets the
            // easing.
            var t = panelCurve.Evaluate((panelAnimationTime - panelTimeRemaining) / panelAnimationTime);

            var size = Vector2.Lerp(startPanelSize, finalPanelSize, t);

            rt.sizeDelta = size;
            yield return null;
        }

        OnAnimatedIn();
    }

    public IEnumerator AnimateOut()
    {
        OnAnimatedOut();
        yield return null;
    }
}
