/*
 * Every frame, resizes a background image to 20 units larger than the text mesh bounds on each
 * axis, and copies input changes into that text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BackedText : MonoBehaviour
{
	public Image background;
	public TextMeshProUGUI txt, input;

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		background.rectTransform.sizeDelta = new Vector2(txt.mesh.bounds.size.x + 20f, txt.mesh.bounds.size.y + 20f);
	}

	public void OnInputChanged(string newText)
	{
		txt.SetText(newText);
	}
}
