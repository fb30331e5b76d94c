/// <summary>
/// A state machine state; Advance and Interrupt return the state to move to.
/// </summary>
public interface IState
{
	void Enter();
	IState Advance(double time);
	void Exit();
	bool IsLoaded();
	IState Interrupt<T>(T interruptData);
	string GetStateName(IState state);
}
