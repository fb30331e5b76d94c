/// <summary>
/// A list controller for shop categories, adding no members of its own.
/// </summary>
public class ShopCategoryListController : SimpleListController<Shop.Category>
{
}
