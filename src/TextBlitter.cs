/*
 * Reveals textToBlit one character at a time on the TextMeshPro component and replays the reveal
 * every duration seconds. Update advances a clock, ResetAnim rewinds it, and CharactersShown
 * writes the visible prefix to the component only when the count changes.
 */
using TMPro;
using UnityEngine;

public class TextBlitter : MonoBehaviour
{
    public string textToBlit = string.Empty;
    public float duration = 6;
    public float interval = 0.1f;
    public float delay;

    TMP_Text textComponent_;
    bool dirty_ = true;
    /// <summary>
    /// Starts at -1 so the first assignment of 0 in ResetAnim differs and writes empty text.
    /// </summary>
    int charactersShown_ = -1;
    float durationElapsed_ = 0;
    int TotalCharacters;
    int CharactersShown
    {
        get
        {
            return charactersShown_;
        }
        set
        {
            if (charactersShown_ != value)
            {
                charactersShown_ = value;
                textComponent_.text = this.textToBlit.Substring(0, value);
            }
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        textComponent_ = gameObject.GetComponent<TextMeshProUGUI>();

        if (dirty_)
        {
            ResetAnim();
        }
    }

    void ResetAnim(float offsetTime = 0)
    {
        durationElapsed_ = 0;
        this.CharactersShown = 0;

        this.TotalCharacters = this.textToBlit.Length;

        durationElapsed_ += offsetTime;
    }

    // Update is called once per frame
    void Update()
    {
        if (string.IsNullOrEmpty(textToBlit))
        {
            return;
        }

        durationElapsed_ += Time.deltaTime;
        if (this.duration >= 0 && durationElapsed_ >= duration)
        {
            // Keeps the overshoot: at elapsed 6.02 with duration 6, the clock restarts at 0.02.
            ResetAnim(durationElapsed_ - duration);
        }

        if (durationElapsed_ > delay)
        {
            // With delay 0.5 and interval 0.1, elapsed 0.85 gives (int)3.5 = 3 characters, capped
            // at the text length.
            this.CharactersShown = Mathf.Min(((int)((durationElapsed_ - delay) / interval)), this.TotalCharacters);
        }
        else
        {
            this.CharactersShown = 0;
        }
    }
}
