/*
 * A serializable map from each currency type to its shop purchase button controller.
 */
using System;

[Serializable]
public class CurrencyPurchaseButtonDictionary : SerializableDictionary<CurrencyType, ShopPurchaseButtonController>
{
}
