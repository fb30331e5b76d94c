/*
 * Shows a scene backdrop that switches between day and night versions, each made of a stitched
 * background plus a gallows sprite. Awake builds the four child objects, Start shows the day pair
 * and hides the night pair, and LoadBackground fills them from a BackgroundData record. Day and
 * night share a sorting layer with day drawn above. A transition therefore keeps both sides active
 * while only the day pair's alpha fades, then disables whichever side ended up hidden. The fade
 * coroutines are stepped by hand from the transition routines rather than started on their own.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BackgroundController : UIController
{
    private StitchedBackground DayBackground;
    private StitchedBackground NightBackground;

    private SpriteRenderer DayGallowsSpriteRenderer;
    private SpriteRenderer NightGallowsSpriteRenderer;

    private void Awake()
    {
        GameObject dayBackgroundObj = new GameObject("DayBG");
        DayBackground = dayBackgroundObj.AddComponent<StitchedBackground>();
        // Backgrounds keep their local placement under this object, while the gallows use default
        // world-position parenting; their world position is set later in LoadBackground.
        dayBackgroundObj.transform.SetParent(transform, false);

        GameObject nightBackgroundObj = new GameObject("NightBG");
        NightBackground = nightBackgroundObj.AddComponent<StitchedBackground>();
        nightBackgroundObj.transform.SetParent(transform, false);

        GameObject dayGallowsObj = new GameObject("DayGallows");
        DayGallowsSpriteRenderer = dayGallowsObj.AddComponent<SpriteRenderer>();
        dayGallowsObj.transform.SetParent(transform);

        GameObject nightGallowsObj = new GameObject("NightGallows");
        NightGallowsSpriteRenderer = nightGallowsObj.AddComponent<SpriteRenderer>();
        nightGallowsObj.transform.SetParent(transform);
    }

    private void Start()
    {
        DayBackground.SetBackgroundActive(true);
        NightBackground.SetBackgroundActive(false);

        DayGallowsSpriteRenderer.gameObject.SetActive(true);
        NightGallowsSpriteRenderer.gameObject.SetActive(false);
    }

    public void LoadBackground(BackgroundData bgData)
    {
        DayBackground.LoadBackground(bgData.DayFileMobile1, bgData.DayFileMobile2);
        NightBackground.LoadBackground(bgData.NightFileMobile1, bgData.NightFileMobile2);

        // Only the day background gets sortingOrder 1, which puts it over the night one in the
        // shared Background layer; the transitions rely on this by fading only the day side.
        DayBackground.sortingOrder = 1;
        DayBackground.sortingLayerName = "Background";
        // Translate is relative, so each call to LoadBackground pushes both backgrounds one more
        // unit along z.
        DayBackground.transform.Translate(new Vector3(0f, 0f, 1f));

        NightBackground.sortingLayerName = "Background";
        NightBackground.transform.Translate(new Vector3(0f, 0f, 1f));

        // The gallows sprites are assigned only when CreateSprite's result completes, so they can
        // be blank for a while after this returns; the day gallows also get sortingOrder 1 to draw
        // over the night ones.
        CreateSprite(bgData.DayLynchFile, new Vector2(0.0f, 1.0f)).Then((sprite) =>
        {
            DayGallowsSpriteRenderer.sprite = sprite;
            DayGallowsSpriteRenderer.sortingLayerName = "CharHousePet";
            DayGallowsSpriteRenderer.sortingOrder = 1;
            DayGallowsSpriteRenderer.transform.position = bgData.DayLynchPosition;
            DayGallowsSpriteRenderer.transform.localScale = bgData.DayLynchScale;
        });

        CreateSprite(bgData.NightLynchFile, new Vector2(0.0f, 1.0f)).Then((sprite) =>
        {
            NightGallowsSpriteRenderer.sprite = sprite;
            NightGallowsSpriteRenderer.sortingLayerName = "CharHousePet";
            NightGallowsSpriteRenderer.transform.position = bgData.NightLynchPosition;
            NightGallowsSpriteRenderer.transform.localScale = bgData.NightLynchScale;
        });
    }

    protected IEnumerator TransitionToNightRoutine(float duration)
    {
        // Re-enables both gallows, undoing any earlier RemoveGallows, before the night side is
        // revealed.
        AddGallows();

        NightBackground.SetBackgroundActive(true);
        NightGallowsSpriteRenderer.gameObject.SetActive(true);
        IEnumerator backgroundFade = FadeBackgroundTo(DayBackground, 0.0f, duration);
        IEnumerator gallowsFade = FadeSpriteTo(DayGallowsSpriteRenderer, 0.0f, duration);
        var backgroundFading = false;
        var gallowsFading = false;
        // Both fades advance once per frame in lockstep until neither reports more steps; the loop
        // yields one extra frame after they finish, and only then is the day side switched off.
        do
        {
            backgroundFading = backgroundFade.MoveNext();
            gallowsFading = gallowsFade.MoveNext();
            yield return true;
        } while (backgroundFading || gallowsFading);
        DayBackground.SetBackgroundActive(false);
        DayGallowsSpriteRenderer.gameObject.SetActive(false);
    }

    public void TransitionToNight(float duration)
    {
        StartCoroutine(TransitionToNightRoutine(duration));
    }

    protected IEnumerator TransitionToDayRoutine(float duration)
    {
        // After a night transition the day pair sits at alpha 0, so enabling it shows nothing
        // until the fade raises it to 1 over the night side, which is disabled once the fade is
        // done.
        DayBackground.SetBackgroundActive(true);
        DayGallowsSpriteRenderer.gameObject.SetActive(true);
        IEnumerator backgroundFade = FadeBackgroundTo(DayBackground, 1.0f, duration);
        IEnumerator gallowsFade = FadeSpriteTo(DayGallowsSpriteRenderer, 1.0f, duration);
        var backgroundFading = false;
        var gallowsFading = false;
        do
        {
            backgroundFading = backgroundFade.MoveNext();
            gallowsFading = gallowsFade.MoveNext();
            yield return true;
        } while (backgroundFading || gallowsFading);
        NightBackground.SetBackgroundActive(false);
        NightGallowsSpriteRenderer.gameObject.SetActive(false);
    }

    public void TransitionToDay(float duration)
    {
        StartCoroutine(TransitionToDayRoutine(duration));
    }

    /// <summary>
    /// Interpolates from the current color to the same color with the given alpha; with duration 2
    /// and 0.5 s elapsed, timeRemaining is 1.5 and the lerp factor is 0.25. A duration of zero or
    /// less skips the loop and sets the target color at once, so the division is never reached.
    /// </summary>
    public IEnumerator FadeSpriteTo(SpriteRenderer sprite, float alpha, float duration)
    {
        var totalTime = duration;
        var timeRemaining = duration;
        Color fromColor = sprite.color;
        Color toColor = sprite.color;

        toColor.a = alpha;

        while (timeRemaining > 0)
        {
            var colorLerp = 1.0f - timeRemaining / totalTime;
            var colorResult = Color.Lerp(fromColor, toColor, colorLerp);
            sprite.color = colorResult;
            // When stepped from a transition routine, this yield only ends one MoveNext call; the
            // outer routine's yield is what waits a frame, and Time.deltaTime then covers that
            // frame.
            yield return null;
            timeRemaining -= Time.deltaTime;
        }
        // Snaps to the exact target, since the last lerp step usually stops short of it.
        sprite.color = toColor;
    }

    /// <summary>
    /// Same stepping and timing as FadeSpriteTo, applied to a StitchedBackground's color.
    /// </summary>
    public IEnumerator FadeBackgroundTo(StitchedBackground background, float alpha, float duration)
    {
        var totalTime = duration;
        var timeRemaining = duration;
        Color fromColor = background.color;
        Color toColor = background.color;

        toColor.a = alpha;

        while (timeRemaining > 0)
        {
            var colorLerp = 1.0f - timeRemaining / totalTime;
            var colorResult = Color.Lerp(fromColor, toColor, colorLerp);
            background.color = colorResult;
            yield return null;
            timeRemaining -= Time.deltaTime;
        }
        background.color = toColor;
    }

    /// <summary>
    /// Hides both gallows; the next TransitionToNight shows them again through AddGallows.
    /// </summary>
    public void RemoveGallows()
    {
        DayGallowsSpriteRenderer.gameObject.SetActive(false);
        NightGallowsSpriteRenderer.gameObject.SetActive(false);
    }

    public void AddGallows()
    {
        DayGallowsSpriteRenderer.gameObject.SetActive(true);
        NightGallowsSpriteRenderer.gameObject.SetActive(true);
    }
}
