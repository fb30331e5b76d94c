/*
 * Fades the CanvasGroup's alpha toward 1 or 0 over a set time. FadeIn or FadeOut takes the current
 * alpha as the start point and resets the timer. Update then interpolates the alpha each frame
 * until the timer runs out.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class CanvasGroupFader : MonoBehaviour {
    
    public float FadeInDuration = 1.0f;
    public float FadeOutDuration = 1.0f;
    
    private float fadeDuration;
    private float fadeTimeRemaining;
    private float fadeFrom;
    private float fadeTo;
    private CanvasGroup group;

    public void FadeIn() {
        FadeIn(FadeInDuration);
    }

    public void FadeOut() {
        FadeOut(FadeOutDuration);
    }
    
    public void FadeIn(float duration = 1.0f) {
        // The group is fetched here, and Update only touches it once a fade has started the timer.
        group    = GetComponent<CanvasGroup>();
        fadeDuration      = duration;
        fadeTimeRemaining = duration;
        fadeFrom       = group.alpha;
        fadeTo     = 1.0f;
        // A zero or negative duration sets alpha at once and leaves the timer non-positive, so
        // Update never divides by this duration.
        if (duration <= 0.0f) group.alpha = fadeTo;
    }
    
    public void FadeOut(float duration = 1.0f) {
        group    = GetComponent<CanvasGroup>();
        fadeDuration      = duration;
        fadeTimeRemaining = duration;
        fadeFrom       = group.alpha;
        fadeTo     = 0.0f;
        if (duration <= 0.0f) group.alpha = fadeTo;
    }
    
    // Update is called once per frame
    void Update () {
        if (fadeTimeRemaining > 0.0f) {
            fadeTimeRemaining -= Time.deltaTime;
            // The progress value is elapsed time over duration; e.g. duration 1 with 0.25
            // remaining gives 0.75. The last frame can push elapsed past duration, but Lerp clamps
            // to 1, so alpha ends exactly on fadeTo.
            group.alpha = Mathf.Lerp(fadeFrom, fadeTo, ((fadeDuration - fadeTimeRemaining) / fadeDuration));
        }
    }

}
