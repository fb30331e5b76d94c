/*
 * Scales a UI element between zero and its resting scale with PopTween. TweenOut records the
 * current scale before shrinking, so a later TweenIn grows back to that scale.
 */
using System.Collections;
using UnityEngine;

public class CauldronBalloonPopController : MonoBehaviour
{
	
	private Vector3 originalSize_ = Vector3.zero;

	public Vector3 OriginalSize
	{
		get { return originalSize_; }
	}
	private float m_lerpTime = 0.3f;
	
	public IEnumerator TweenIn(string name, float lerpTime = 0.3f)
	{
		m_lerpTime = lerpTime;
		var rt = GetComponent<RectTransform>();
		// The first TweenIn captures the resting scale; a zero vector marks it as not yet
		// captured.
		if (originalSize_ == Vector3.zero){
			originalSize_ = rt.localScale;
		}
		
		// Starts from zero so that the pop begins invisible.
		rt.localScale = Vector3.zero;
		
		yield return new PopTween(name, 
								  rt,
								  Vector3.zero,
								  originalSize_, 
								  m_lerpTime);
	}

	public IEnumerator TweenOut(string name, float lerpTime = 0.3f)
	{
		m_lerpTime = lerpTime;
		var rt = GetComponent<RectTransform>();
		originalSize_ = rt.localScale;
		
		yield return new PopTween(name, 
		                          rt,
		                          originalSize_,
		                          Vector3.zero, 
		                          m_lerpTime);
	}

	public IEnumerator TweenDelay(float delay)
	{
		yield return new TweenDelay(delay);
	}
}
