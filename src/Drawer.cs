/*
 * Slides a panel in from the left or right edge. Awake takes the closed position from the panel's
 * placement and derives the open one from its width. Show and Hide cancel any running slide and
 * animate from the current position, and Hide deactivates the panel once it is closed.
 */
using UnityEngine;
using System.Collections;

public class Drawer : MonoBehaviour
{
	public enum Side
	{
		Left,
		Right,
	}

	public Side DrawerSide;
	public float SlideTime = 1f;

	bool shown = false;
	float duration = 1f;

	RectTransform rectTransform;
	Vector2 closedPosition;
	Vector2 openPosition;
	float timeElapsed;

	public void Awake()
	{
		rectTransform = GetComponent<RectTransform>();
		closedPosition = rectTransform.anchoredPosition;
		openPosition = closedPosition;

		switch (DrawerSide)
		{
		case Side.Left:
			// Left drawers open by moving right one panel width; right drawers move left.
			openPosition.x = closedPosition.x + rectTransform.sizeDelta.x;
			break;
		case Side.Right:
			openPosition.x = closedPosition.x - rectTransform.sizeDelta.x;
			break;
		default:
			Debug.LogWarningFormat("Unsupported Drawer Side {0}", DrawerSide);
			break;
		}
	}

	public bool IsShown
	{
		get { return shown; }
	}

	public void Toggle()
	{
		if (shown)
		{
			Hide();
		}
		else
		{
			Show();
		}
	}

	public void Show()
	{
		shown = true;
		StopAllCoroutines();
		// Activated before StartCoroutine, since Unity cannot start a coroutine on an inactive
		// object.
		gameObject.SetActive(true);
		StartCoroutine(Slide(rectTransform.anchoredPosition, openPosition));
	}

	public void Hide()
	{
		shown = false;
		StopAllCoroutines();
		StartCoroutine(SlideClosed());
	}

	IEnumerator SlideClosed()
	{
		yield return StartCoroutine(Slide(rectTransform.anchoredPosition, closedPosition));
		gameObject.SetActive(false);
	}

	IEnumerator Slide(Vector2 from, Vector2 to)
	{
		// With SlideTime 1, a slide reversed after 0.3 s reaches its target in 0.7 s, and Lerp
		// then holds it there until the full second has passed.
		if (timeElapsed >= SlideTime)
		{
			duration = SlideTime;
		}
		else
		{
			duration = SlideTime - timeElapsed;
		}
		timeElapsed = 0;

		do
		{
			timeElapsed += Time.deltaTime;
			rectTransform.anchoredPosition = Vector2.Lerp(from, to, timeElapsed / duration);
			yield return null;
		} while (timeElapsed < SlideTime);
	}
}
