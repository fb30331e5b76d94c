/*
 * Holds a price and mirrors it into a text label; each assignment to Price rewrites the label at
 * once.
 */
using UnityEngine;
using TMPro;

public class ShopPurchaseButtonController : MonoBehaviour
{
    public TextMeshProUGUI PriceLabel;

    private float price_;
    public float Price
    {
        get
        {
            return price_;
        }

        set
        {
            price_ = value;
            PriceLabel.SetText(Price.ToString());
        }
    }
}
