/// <summary>
/// Plain list of taunt items shown in the taunt menu.
/// </summary>
public class TauntMenuListController : SimpleListController<TauntItem>
{
}
