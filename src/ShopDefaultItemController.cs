/// <summary>
/// Adds nothing to ShopItemController and keeps all of its base item display behavior.
/// </summary>
public class ShopDefaultItemController : ShopItemController
{
}
