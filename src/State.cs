/*
 * Delegate-driven state: each IState call forwards to an optional callback, and a missing callback
 * means no action and no transition, so a machine caller can treat null as staying put.
 */
using System;

/// <summary>
/// An implementation of a basic state.
/// </summary>
public class State : IState
{
	// Set the onEnter function with no parameters
	public Action onEnter { get; set; }

	// Set the onAdvance function with a double parameter for the total time in the state and returns
	// an IState object for the state that should be entered after calling Advance (if null, stays put).
	public Func<double, IState> onAdvance;

	// Set the onExit function with no parameters
	public Action onExit { get; set; }

	// Set the onInterrupt function with an object containing interrupt data,
	// then take action based on that interrupt.
	// It should return an IState object of the state that should be entered after the
	// state switch (if null, stays in the current state).
	public Func<object, IState> onInterrupt;

	// Allows a single state to issue interrupts to the state machine by counting the number of times
	// the function has been executed.
	public int passes;

    public void Enter() {
		if (onEnter != null)
			onEnter();
    }

    /// <summary>
    /// The time passed in is whatever the caller supplies; StateMachine gives the elapsed time
    /// since the state was entered.
    /// </summary>
    public IState Advance(double time) {
		if (onAdvance != null)
			return onAdvance (time);
		return null;
    }

    public void Exit() {
		if (onExit != null)
			onExit();
    }

    public bool IsLoaded() {
		return isLoaded_;
    }

    /// <summary>
    /// interruptData is boxed to object for onInterrupt, so callbacks must cast it back to read it.
    /// </summary>
    public IState Interrupt<T>(T interruptData) {
		if (onInterrupt != null)
			return onInterrupt (interruptData);
		return null;
    }

    /// <summary>
    /// Returns the runtime type name of this instance, such as State, whatever state is passed in.
    /// </summary>
    public string GetStateName(IState state) {
        return GetType().Name;
    }

    protected bool isLoaded_ = false;
}
