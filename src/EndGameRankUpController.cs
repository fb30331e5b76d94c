/*
 * Plays a rank-up sequence that compares the tier of the player's previous season high with the
 * tier of their current season rating, for the finished game's mode. PlayRankUp looks up both
 * tiers and starts loading their icons. It sets the old and new tier names, builds a four-corner
 * text gradient for each tier, and tints the effect images with the new tier's color. It then
 * waits 12 seconds, plays the FadeOut animator state and waits one more second. Callers run it as
 * a coroutine and can yield on it to wait for the whole sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random=UnityEngine.Random;

public class EndGameRankUpController : UIController
{
    public TextMeshProUGUI rankUpText;
    public TextMeshProUGUI rankUpTitleText;
    public TextMeshProUGUI currentTitleText;
    public TextMeshProUGUI upgradedTitleText;

    public Animator rankUpAnimator;

    public Image oldRankIcon;
    public Image newRankIcon;

    public Image[] lazersGlowsAndSparkles;

    // Start is called before the first frame update
    void Start()
    {

    }

    public IEnumerator PlayRankUp (EndGameData endGameData)
    {
        RankedInformation rankedInfo = GlobalServiceLocator.UserService.RankedInfoMap[endGameData.GameModeId];

        int previousSeasonHigh = rankedInfo.PreviousSeasonHigh;

        RatingTier oldRatingTier = GlobalServiceLocator.GameRulesService.GetRatingTierForRating(previousSeasonHigh);
        RatingTier newRatingTier = GlobalServiceLocator.GameRulesService.GetRatingTierForRating(rankedInfo.SeasonRating);

        string oldRatingName = oldRatingTier.Name;
        string newRatingName = newRatingTier.Name;

        TMPro.TMP_ColorGradient oldRatingGradient = GetColorGradient(oldRatingTier);
        TMPro.TMP_ColorGradient newRatingGradient = GetColorGradient(newRatingTier);

        string oldIconSpritePath = oldRatingTier.Icon;
        // An empty icon path skips loading and leaves that image as it was; a loaded sprite
        // enables the image and keeps its aspect ratio.
        if (oldIconSpritePath != string.Empty)
        {
            Debug.LogFormat("Attempting to load sprite {0}", oldIconSpritePath);
            CreateSprite(oldIconSpritePath).Then((sprite) => {
                oldRankIcon.sprite = sprite;
                oldRankIcon.enabled = true;
                oldRankIcon.preserveAspect = true;
            });
        }

        string newIconSpritePath = newRatingTier.Icon;
        if (newIconSpritePath != string.Empty)
        {
            Debug.LogFormat("Attempting to load sprite {0}", newIconSpritePath);
            CreateSprite(newIconSpritePath).Then((sprite) => {
                newRankIcon.sprite = sprite;
                newRankIcon.enabled = true;
                newRankIcon.preserveAspect = true;
            });
        }

        currentTitleText.SetText( oldRatingName );
        upgradedTitleText.SetText( newRatingName );

        // Only the old tier's title uses the old gradient; the other three texts use the new
        // tier's gradient.
        rankUpText.colorGradientPreset = newRatingGradient;
        rankUpTitleText.colorGradientPreset = newRatingGradient;
        currentTitleText.colorGradientPreset = oldRatingGradient;
        upgradedTitleText.colorGradientPreset = newRatingGradient;

        Color color = newRatingTier.Color.ParseColor();

        for(int i=0; i<lazersGlowsAndSparkles.Length; i++)
        {
            lazersGlowsAndSparkles[i].color = color;
        }

        // The icon loads are not awaited, so their images update whenever their promises resolve,
        // which may be during this wait.
        yield return new WaitForSeconds(12f);

        rankUpAnimator.Play("FadeOut");

        yield return new WaitForSeconds(1f);
    }

    TMP_ColorGradient GetColorGradient(RatingTier tier)
    {
        Color topLeftColor = tier.GradientColorTL.ParseColor();
        Color topRightColor = tier.GradientColorTR.ParseColor();
        Color bottomLeftColor = tier.GradientColorBL.ParseColor();
        Color bottomRightColor = tier.GradientColorBR.ParseColor();

        // Each call creates a new ScriptableObject instance, so every PlayRankUp creates two
        // gradients.
        TMP_ColorGradient colorGradient =  ScriptableObject.CreateInstance<TMP_ColorGradient>();
        colorGradient.topLeft = topLeftColor;
        colorGradient.topRight = topRightColor;
        colorGradient.bottomLeft = bottomLeftColor;
        colorGradient.bottomRight = bottomRightColor;

        return colorGradient;
    }
}
