/*
 * Drives an Image's fillAmount as a progress bar, either jumping to current / max or easing toward
 * it over several frames. SetProgress with interpolation records the start and target values and
 * sets dirty_, and Update then advances timeThisStep by lerpSpeed per second.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreloadBar : MonoBehaviour
{

    [Range(0, 1)]
    [SerializeField]
    private float fillAmount = 0.85f;

    public Image fillImage;
    [Range(0.1f, 10)]
    public float lerpSpeed = 1;

    private bool dirty_ = false;

    private float startingFillAmount;
    private float targetFillAmount;
    private float timeThisStep;
	// Use this for initialization
	void Start ()
    {
        UpdateFill(fillAmount);
	}
	
	// Update is called once per frame
	void Update ()
    {
        if(dirty_)
        {
            timeThisStep += Time.deltaTime * lerpSpeed;

            // SmoothStep clamps t to 0..1, so once timeThisStep reaches 1 the result equals
            // targetFillAmount and the check below ends the animation; with lerpSpeed 2 that takes
            // half a second.
            fillAmount = Mathf.SmoothStep(startingFillAmount, targetFillAmount, timeThisStep);
            UpdateFill(fillAmount);

            if (fillAmount >= targetFillAmount)
            {
                dirty_ = false;
            }
        }
    }

    public void SetProgress(float current, float max, bool shouldInterpolate = false)
    {
        if(shouldInterpolate)
        {
            if(current <= max)
            {
                timeThisStep = 0;
                startingFillAmount = fillAmount;
                targetFillAmount = current / max;
                dirty_ = true;

                UpdateFill(startingFillAmount);
            }
        }
        else
        {
            // Without interpolation the fill jumps to current / max and any running animation
            // stops: 3 of 4 gives 0.75.
            dirty_ = false;
            UpdateFill(current / max);
        }
    }

    private void UpdateFill(float amt)
    {
        if(fillImage != null)
        {
            fillImage.fillAmount = amt;
        }
    }

    void OnValidate()
    {
        UpdateFill(fillAmount);
    }
}
