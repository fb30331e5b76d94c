/*
 * A final state: entering it stops the state machine and all music and effects, and it never
 * advances or accepts interrupts.
 */
using UnityEngine;

public class ShutdownState : BaseCauldronState 
{
    public ShutdownState(
        CauldronViewController controller,
        CauldronStateContext context
    ) : base(controller, context)
    {
    }

    public override void Enter()
    {
        Debug.Log("Entered ShutdownState");
        m_FSM.Stop();

        // Ensure no music is playing.
        m_controller.StopMusic(null);
        m_controller.StopEffects();
    }

    public override IState Advance(double time)
    {
        return null;
    }

    public override void Exit()
    {
        Debug.Log("Exiting ShutdownState");   
    }

    /// <summary>
    /// Returning null here and from Advance keeps the screen in this state.
    /// </summary>
    public override IState Interrupt<T>(T interruptData) 
    {
        return null;
    }
}
