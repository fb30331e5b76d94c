/// <summary>
/// Carries an event type, a target slot index and the player the event concerns.
/// </summary>
public class TargetEvent 
{
    public TargetEventType EventType;
    public int TargetIndex;
    public Player Target;

    public TargetEvent(TargetEventType type, int targetIndex, Player target)
    {
        EventType = type;
        TargetIndex = targetIndex;
        Target = target;
    }
}
