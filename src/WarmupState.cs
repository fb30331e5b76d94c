/*
 * Picks the starting state once, on Enter, from the current cauldron service values, then holds in
 * Advance until that state reports IsLoaded. The chosen state is built immediately, so its assets
 * start loading while this state waits.
 */
using UnityEngine;

// This state is responsible for determining which state the cauldron scene should
// start in, based on the current cauldron's completion, progress, type and the
// remaining cooldown time.

public class WarmupState : BaseCauldronState 
{
    public WarmupState(
        CauldronViewController controller,
        CauldronStateContext context
    ) : base(controller, context)
    {
    }
    
    public override void Enter()
    {
        Debug.Log("Entered WarmupState");
        base.Enter();
        // Computed once in Enter rather than on each Advance, so only one candidate state and one
        // set of loads is created.
        m_nextState = GetCurrentState();
    }

    public override IState Advance(double time)
    {
        // A null choice, which comes from the error path, keeps the screen in this state.
        if (m_nextState != null && m_nextState.IsLoaded())
        {
            return m_nextState;
        }
        
        return null;
    }

    public override void Exit()
    {
        Debug.Log("Exiting WarmupState");
    }

    private IState GetCurrentState()
    {
        // Gather the current cauldron's status.
	    bool cauldronCompleted = 
            GlobalServiceLocator.CauldronService.CurrentCauldron.IsComplete;
        int cauldronProgress = 
            GlobalServiceLocator.CauldronService.CurrentCauldron.Progress;
        int cauldronTarget = 
            GlobalServiceLocator.CauldronService.CurrentCauldron.ProgressTarget;
        int cauldronType = 
            GlobalServiceLocator.CauldronService.CurrentCauldron.CauldronType; 
        float cooldownTimeRemaining = 
            GlobalServiceLocator.CauldronService.CooldownTimeRemaining;
        string cauldronName = m_controller.GetCauldronName();

        Debug.LogFormat(
            "Current state of Cauldron: " +
            "IsComplete: {0} | " +
            "Progress: {1} | " +
            "Progress Target: {2} | " +
            "Cauldron Type: {3} | " +
            "Cauldron Name: {4} | " +
            "Cooldown Time Remaining: {5}",
            cauldronCompleted,
            cauldronProgress,
            cauldronTarget,
            cauldronType,
            cauldronName,
            cooldownTimeRemaining);

        // Checks run in order, so earlier matches win: completion first, then reaching the target,
        // then cooldown. Example: Progress 5 of 5, type 2, not complete gives CollectState;
        // Progress 3 of 5, type 1, cooldown 120 gives ComeBackNonSpecializedState.
        if (cauldronCompleted)
        {
            return new WelcomeAllDoneState(m_controller, m_context);
        }

        if (cauldronProgress == cauldronTarget && !cauldronCompleted &&
            cauldronType == 1)
        {
            return new ComeBackNonSpecializedState(m_controller, m_context, true);
        }
        
        if (cauldronProgress == cauldronTarget && !cauldronCompleted &&
            cauldronType != 1)
        {
            return new CollectState(m_controller, m_context, true);
        }
        
        if (cauldronType == 1 && cooldownTimeRemaining > 0)
        {
            return new ComeBackNonSpecializedState(m_controller, m_context, true);
        }

        if (GlobalServiceLocator.CauldronService.CurrentCauldron.CauldronType
            != CauldronXml.CauldronType.Classic && cooldownTimeRemaining > 0)
        {
            return new BackSoSoonSpecializedState(m_controller, m_context);
        }

        // A cooldown of zero or less leads to DailyFreePotionState for any type, once progress is
        // below target.
        if (cooldownTimeRemaining <= 0)
        {
            return new DailyFreePotionState(m_controller, m_context);
        }

        // Unexpected state.
        Debug.Log("Error: Unexpected state in WarmupState.");
        // Reached only when the cooldown is neither above zero nor at or below it, as with NaN.
        // The dialog closes itself and null is returned.
        string confirmText = m_controller.l10n("CAULDRON_LABEL_ERROR");
        m_controller.ShowDialog(confirmText,
                                DialogDetails.IconType.ERROR,
                                DialogDetails.Preset.OK).AutoClose();

        return null;
    } 
}
