/// <summary>
/// Plain list of Player entries shown by the second-target picker.
/// </summary>
public class SecondaryTargetListController : SimpleListController<Player>
{
}
