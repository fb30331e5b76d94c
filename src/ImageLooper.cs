/*
 * Cycles an Image through a list of sprites with a coroutine that shows one sprite, waits, then
 * starts a fresh copy of itself; StartLooping and StopLooping control it, and ShowSpecificImage
 * halts the loop to show one entry.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ImageLooper : UIController
{
    public Image ImageDisplay = null;
    public List<Sprite> SpriteList = null;
    public float DisplayTimeSeconds = 1f;
    public bool AutoStartLooping = false;

    /// <summary>
    /// Starts at -1 so the first pass shows entry 0.
    /// </summary>
    private int currentSpriteIndex = -1;

    void Start()
    {
        if (AutoStartLooping)
        {
            StartLooping();
        }
    }

    public void StartLooping()
    {
        StopLooping();

        // Start from the top
        StartCoroutine(TransitionToNextImageRoutine());
    }

    public void StopLooping()
    {
        StopAllCoroutines();
    }

    protected System.Collections.IEnumerator TransitionToNextImageRoutine()
    {
        // No sprites in the list
        if (SpriteList.Count < 1)
        {
            yield break;
        }
        // Only one sprite in the list
        if (SpriteList.Count == 1)
        {
            currentSpriteIndex = 0;            
            if (SpriteList[currentSpriteIndex] != null)
            {
                ImageDisplay.sprite = SpriteList[currentSpriteIndex];
            }
            // Stops this coroutine at its next yield, so a single sprite is set once and never
            // cycled.
            StopAllCoroutines();
            yield return null;
        }

        // Move to the next sprite
        currentSpriteIndex++;

        // Go back to first sprite if we are on the last sprite
        if (currentSpriteIndex >= SpriteList.Count)
        {
            // With three sprites, index 2 advances to 3 and wraps here to 0.
            currentSpriteIndex = 0;
        }

        // Only show the sprite if it is not null
        if (SpriteList[currentSpriteIndex] != null)
        {
            // Only non-null entries are shown and waited on; a null entry passes on to the next
            // one after a single frame.
            ImageDisplay.sprite = SpriteList[currentSpriteIndex];

            // Wait the desired amount of time
            yield return new WaitForSeconds(DisplayTimeSeconds);
        }
        else
        {
            yield return null;
        }

        // Continue the cycle
        StartCoroutine(TransitionToNextImageRoutine());
    }

    public void ShowSpecificImage(int index)
    {
        // Without a valid list, there's nothing to display
        if(SpriteList.Count < 1)
        {
            return;
        }
        // Stop the looping process
        StopLooping();

        // Only show the sprite if it is not null
        if (SpriteList[index] != null)
        {
            // index must lie within 0 to Count-1; currentSpriteIndex is not updated, so a later
            // StartLooping resumes from the previous position.
            ImageDisplay.sprite = SpriteList[index];
        }
    }
}
