/// <summary>
/// Concrete panel that uses the base behaviour unchanged.
/// </summary>
public class BasicActionPanelController : ActionPanelController
{
}
