/*
 * Shows a count badge. An Amount above zero shows the object with the number capped at 999, and
 * zero or less hides it; the check runs on every set and at Start.
 */
using TMPro;
using UnityEngine;

public class NotificationBubble : MonoBehaviour 
{
	protected int amount_ = 0;
    public TextMeshProUGUI TextField;

	public int Amount
	{
		get
		{
			return amount_;
		}
		set
		{
			amount_ = value;
			Validate();
		}
	}

	protected static readonly int MaxValue = 999;

	void Start()
	{
		Validate();
	}

	void Validate()
	{
		gameObject.SetActive (Amount > 0);
		TextField.text = Mathf.Clamp (amount_, 0, MaxValue).ToString ();
	}
}
