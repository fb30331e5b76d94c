/*
 * Shows the current game phase and the remaining time. A phase missing from PhaseIcons leaves the
 * previous icon in place. SetTime pushes one value to both the progress timer and the text timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimerPanelController: MonoBehaviour
{

	public PhaseIconDictionary PhaseIcons;
	public Image            CurrentPhaseIcon;
	public ProgressTimer    ProgressTimer;
	public TextTimer        TextTimer;
	
	public void SetPhase(GameState.Phase phase)
	{
		if (PhaseIcons.ContainsKey(phase))
		{
			CurrentPhaseIcon.sprite = PhaseIcons[phase];
		}
	}
	
	public void SetTime(float time)
	{
		ProgressTimer.Seconds = time;
		TextTimer.Seconds = time;
	}


	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	
}
