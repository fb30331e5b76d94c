/// <summary>
/// Builds display names for a ProductItem from localization keys made of its Type and Id. For
/// example, Type 3 and Id 7 give the key "ITEM_3_7". Without a localization service, both methods
/// fall back to a bracketed placeholder showing the Id.
/// </summary>
public static class ProductUtils
{
    public static string GetProductItemName(ProductItem product)
    {
        if (GlobalServiceLocator.LocalizationService != null)
        {
            string key = string.Format("ITEM_{0}_{1}", product.Type, product.Id);
            string result = GlobalServiceLocator.LocalizationService.GetLocalizedString(key);
            return result;
        }
        return string.Format("[Product Item {0}]", product.Id);
    }

    public static string GetProductItemTypeName(ProductItem product)
    {
        if (GlobalServiceLocator.LocalizationService != null)
        {
            string key = string.Format("GUI_PRODUCT_TYPE_NAME_{0}", product.Type);
            string result = GlobalServiceLocator.LocalizationService.GetLocalizedString(key);
            return result;
        }
        return string.Format("[Product Item {0}]", product.Id);
    }
}
