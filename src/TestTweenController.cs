/*
 * Demonstrates tweens on this object's Image. Start launches TestTweenSequenceParallel as a
 * coroutine: it fades the image in while sliding it, pauses, then fades it out. TestTweens and
 * TestTweenSequence build similar fade-in, wait, fade-out runs and are not started here, while
 * TweenIn and TweenOut are public single fades that TestTweens uses.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TestTweenController : MonoBehaviour {
  void Start() {
    StartCoroutine(TestTweenSequenceParallel());
  }

  void Update() {
  }

  IEnumerator TestTweens() {
    // Runs the fade-in, waits two seconds, then runs the fade-out.
    yield return TweenIn();

    yield return new WaitForSeconds(2.0f);

    yield return TweenOut();
  }

  //-----------------------------------------------------------------------------
  IEnumerator TestTweenSequence() {
    // Builds the fade-in, two second delay and fade-out with chained Add calls rather than
    // constructor arguments.
    yield return new TweenSequence().Add(
          new ImageColorTween(GetComponent<Image>(), new Color(1, 1, 1, 0), Color.white, 2.0f))
        .Add(new TweenDelay(2.0f))
        .Add(new ImageColorTween(GetComponent<Image>(), Color.white, new Color(1, 1, 1, 0), 2.0f));
  }

  //-----------------------------------------------------------------------------
  IEnumerator TestTweenSequenceParallel() {
    Image image = GetComponent<Image>();

    Vector2 pos1 = new Vector2(300.0f, 300.0f);
    Vector2 pos2 = new Vector2(0.0f, 0.0f);

    // Groups a two second fade-in with a 3.5 second move.
    ParallelTween fadeAndMove = new ParallelTween(
      // fade in
      new ImageColorTween(GetComponent<Image>(), new Color(1, 1, 1, 0), Color.white, 2.0f),
      // custom tween moving image over time
      new CustomTween(
        (float t) => {
          // Vector2.Lerp clamps t to the 0 to 1 range, so t of 0.5 places the image at (150, 150)
          // and values past 1 stay at (0, 0).
          Vector2 pos = Vector2.Lerp(pos1, pos2, t);
          image.GetComponent<RectTransform>().anchoredPosition = pos;
        },
        3.5f)
      );
    // pause
    TweenDelay delay = new TweenDelay(1.0f);
    // fade out
    ImageColorTween fadeOut = new ImageColorTween(GetComponent<Image>(), Color.white, new Color(1, 1, 1, 0), 2.0f);

    // Order: the parallel fade and move first, then the one second delay, then the fade-out.
    yield return new TweenSequence(
      // sequence: parallel tween (fade in + move), pause, fade out
      fadeAndMove,
      delay,
      fadeOut
      );
  }

  //-----------------------------------------------------------------------------
  public IEnumerator TweenIn() {
    // Fades white from zero alpha to full alpha over two seconds.
    yield return new ImageColorTween(GetComponent<Image>(), new Color(1, 1, 1, 0), Color.white, 2.0f);
  }

  //-----------------------------------------------------------------------------
  public IEnumerator TweenOut() {
    // The reverse of TweenIn: full alpha down to zero over two seconds.
    yield return new ImageColorTween(GetComponent<Image>(), Color.white, new Color(1, 1, 1, 0), 2.0f);
  }
}
