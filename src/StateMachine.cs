/*
 * Holds one current IState and drives it: Start enters the first state, Advance and SendInterrupt
 * ask the state for a successor and switch to it when one is returned, and Stop exits and clears
 * it.
 */
using UnityEngine;

public class StateMachine {
    protected IState currentState;
    /// <summary>
    /// Set on each state's entry: a state entered at 1300 and advanced at 1350 receives 50.
    /// </summary>
    protected double stateStartTime;

    public StateMachine()
    {
    }

    public void Start(IState state) {
        EnterState (state);
    }

    public void Advance() {
        // Advance in the current state
        IState newState = null;
        if (currentState != null)
        {
            newState = currentState.Advance(TimeUtils.GetEpochElapsedTime() - stateStartTime);
        }
        if (newState != null)
        {
            SetState(newState);
        }
    }

    public void Stop() {
        // Call the current state's exit function
        if (currentState != null) {
            currentState.Exit ();
        }
        // Clear the state machine
        currentState = null;
    }

    public void SendInterrupt<T>(T interruptData) {
        // Interrupt in the current state
        IState interruptState = null;
        if (currentState != null)
        {
            interruptState = currentState.Interrupt<T>(interruptData);
        }
        if (interruptState != null)
        {
            SetState(interruptState);
        }
    }

    public IState GetState() {
        return currentState;
    }

    protected void SetState(IState state) {
        // Exit the old state
        if (currentState == state) {
            return;
        }
        if (currentState != null) {
            currentState.Exit ();
        }
        // Enter the new state
        EnterState(state);
    }

    /// <summary>
    /// Does not exit the previous state; Start relies on that for the first entry.
    /// </summary>
    protected void EnterState(IState state) {
        currentState = state;
        stateStartTime = TimeUtils.GetEpochElapsedTime();
        currentState.Enter ();
    }
};
