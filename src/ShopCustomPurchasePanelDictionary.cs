/*
 * Serializable map from shop category type to a purchase panel controller.
 */
using Shop;

public class ShopCustomPurchasePanelDictionary : SerializableDictionary<CategoryType, PurchaseProductController>
{
}
