/*
 * Shows a house as two stacked sprites, day and night, and cross-fades between them. Start creates
 * both child renderers with only the day one active. LoadHouse then loads both images
 * asynchronously and gives the day sprite a sort order one above the night sprite in the same
 * layer, so night shows only once day is faded or hidden. Each transition runs a coroutine that
 * fades the day sprite's alpha.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HouseController : UIController
{
    private SpriteRenderer DaySpriteRenderer;
    private SpriteRenderer NightSpriteRenderer;

    /// <summary>
    /// Base order per seat; for seat 3 the night sprite gets 450 and the day sprite 451.
    /// </summary>
    private int[] Sorting = new int[] { 150, 250, 350, 450, 550, 650, 750, 850, 850, 750, 650, 550, 450, 350, 250 };

    private void Start()
    {
        GameObject daySpriteObject = new GameObject("Day");
        DaySpriteRenderer = daySpriteObject.AddComponent<SpriteRenderer>();
        daySpriteObject.transform.SetParent(transform, false);

        GameObject nightSpriteObject = new GameObject("Night");
        NightSpriteRenderer = nightSpriteObject.AddComponent<SpriteRenderer>();
        nightSpriteObject.transform.SetParent(transform, false);

        DaySpriteRenderer.gameObject.SetActive(true);
        NightSpriteRenderer.gameObject.SetActive(false);
    }

    public void LoadHouse(HouseData houseData)
    {
        // Pivot (0,1) anchors each sprite at its top-left corner; the callbacks write to renderers
        // created in Start.
        CreateSprite(houseData.DayFile, new Vector2(0f, 1f)).Then((sprite) =>
        {
            DaySpriteRenderer.sprite = sprite;
            DaySpriteRenderer.sortingLayerName = "CharHousePet";
            DaySpriteRenderer.sortingOrder = Sorting[houseData.Position] + 1;
        });

        CreateSprite(houseData.NightFile, new Vector2(0f, 1f)).Then((sprite) =>
        {
            NightSpriteRenderer.sprite = sprite;
            NightSpriteRenderer.sortingLayerName = "CharHousePet";
            NightSpriteRenderer.sortingOrder = Sorting[houseData.Position];
        });
    }

    protected IEnumerator TransitionToNightRoutine(float duration)
    {
        // Night is switched on underneath first, then day fades out over it, and only then is the
        // day object turned off.
        NightSpriteRenderer.gameObject.SetActive(true);
        yield return FadeSpriteTo(DaySpriteRenderer, 0f, duration);
        DaySpriteRenderer.gameObject.SetActive(false);
    }

    public void TransitionToNight(float duration)
    {
        StartCoroutine(TransitionToNightRoutine(duration));
    }

    protected IEnumerator TransitionToDayRoutine(float duration)
    {
        // Day is reactivated while still at alpha 0 from the night fade, then faded back in over
        // night before night is hidden.
        DaySpriteRenderer.gameObject.SetActive(true);
        yield return FadeSpriteTo(DaySpriteRenderer, 1f, duration);
        NightSpriteRenderer.gameObject.SetActive(false);
    }

    public void TransitionToDay(float duration)
    {
        StartCoroutine(TransitionToDayRoutine(duration));
    }

    public IEnumerator FadeSpriteTo(SpriteRenderer sprite, float alpha, float duration)
    {
        float totalTime = duration;
        float timeRemaining = duration;
        Color fromColor = sprite.color;
        Color toColor = sprite.color;
        toColor.a = alpha;

        // The lerp factor rises from 0 to 1 as time runs out; with duration 2 and 1.5 seconds left
        // it is 0.25. A duration of 0 or less skips the loop.
        while (timeRemaining > 0)
        {
            // The (1f - ...) is to reverse, since Lerp only works in one direction;
            Color color = Color.Lerp(fromColor, toColor, 1f - (timeRemaining / totalTime));

            sprite.color = color;

            yield return null;
            timeRemaining -= Time.deltaTime;
        }

        // Sets the exact target, since the frame steps stop without landing on factor 1.
        sprite.color = toColor;
    }
}
