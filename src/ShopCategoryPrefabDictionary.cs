/*
 * Serializable map from shop category type to its grid controller prefab.
 */
using Shop;
using System;

[Serializable]
public class ShopCategoryPrefabDictionary : SerializableDictionary<CategoryType, ShopCategoryController>
{
}
