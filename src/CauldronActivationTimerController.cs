/*
 * Counts down to the cauldron's next free potion. After services start, it schedules the timer
 * from each cauldron status and mirrors each tick into CauldronService.CooldownTimeRemaining. It
 * raises OnCauldronTimerZero when the countdown finishes or when a status already reports a
 * negative time.
 */
using System;
using System.Collections;
using UnityEngine;

public class CauldronActivationTimerController : TimedBehavior
{
	public void RaiseOnCauldronTimerZero()
	{
		OnCauldronTimerZero();
	}
	
	/// <summary>
	/// The empty default handler lets the raise method invoke the event without a null check.
	/// </summary>
	public event Action OnCauldronTimerZero = () => { };

	public float Seconds
    {
	  get { return TimeRemaining; }
      set
      {
        ScheduleFor(value);
      }
    }

  IEnumerator Start()
    {
	    Debug.Log("Starting Cauldron Activation Timer");
      yield return new WaitForServiceInitialization();
      GlobalServiceLocator.CauldronService.OnCauldronStatus += onCauldronStatus;
    }
  
  void onCauldronStatus(Cauldron cauldron)
  {
    Seconds = cauldron.TimeToNextFreePotion;
		// Reads back the time that was just scheduled.
		if (Seconds < 0) {
		  RaiseOnCauldronTimerZero();
		}
  }
  
  protected override void OnTimerUpdated(float timeRemaining)
  {
    // Publishes each tick's remaining time so that other code can read the cooldown from the
    // service.
    GlobalServiceLocator.CauldronService.CooldownTimeRemaining = timeRemaining;
  }

	protected override void OnTimerFinished()
	{
		RaiseOnCauldronTimerZero();
	}

	void OnDestroy()
  {
    GlobalServiceLocator.CauldronService.OnCauldronStatus -= onCauldronStatus;
  }
}
