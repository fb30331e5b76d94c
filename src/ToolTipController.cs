using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Controls a type of animated tooltip
/// </summary>
public class ToolTipController : MonoBehaviour
{
    public TextMeshProUGUI tipTextLabel = null;
    public float TipDuration;
    public float FadeDuration;
    public float FadeDurationRemaining;

    public void SetText(string text)
    {
        tipTextLabel.text = text;
    }

    /// <summary>
    /// Show the tooltip
    /// </summary>
    public void Show()
    {
        //Transform tooltip on screen
        gameObject.SetActive(true);

        //If we have a timed tooltip, start listening...
        if (TipDuration > 0)
        {
            StartCoroutine(DelayedHide());
        }
    }

    private IEnumerator DelayedHide()
    {
        yield return new WaitForSeconds(TipDuration);
        Hide();
    }

    /// <summary>
    /// Hides the tooltip
    /// </summary>
    public void Hide()
    {
        //Destroy the tooltip
        gameObject.GetComponent<CanvasGroupFader>().FadeOut(FadeDuration);
        Destroy(gameObject, FadeDuration);
    }
}
