/*
 * Base for home view objects that ShowView toggles through overridable SetActive.
 */
using UnityEngine;

public class HomeViewController : UIController
{
	public virtual void SetActive(bool show)
	{
		gameObject.SetActive(show);
	}
}
