/*
 * Holds one cauldron's state and decides whether its prize can be claimed.
 */
using System.Collections.Generic;

public class Cauldron
{
    public bool IsComplete;
    public uint DataUpdatedByCooldownExpFlag;
    public int CauldronType = -1;
    public int Progress = -1;
    public int ProgressTarget = -1;
    public int DailyPotionsRemaining = -1;
    public int TimeToNextFreePotion = -1;
    public List<int> Potions = new List<int>();
    public List<ProductItem> Awards = new List<ProductItem>();
    public string PurchaseConfirmationProductId = string.Empty;
    public string PurchaseConfirmationPotionId = string.Empty;
    public string PurchaseConfirmationBucketId = string.Empty;

    /// <summary>
    /// True only when Progress exactly equals ProgressTarget, IsComplete is false, and
    /// DailyPotionsRemaining is 0. With the -1 defaults it returns false, because -1 is not 0.
    /// </summary>
    public bool IsPrizeReadyToClaim()
    {
        bool ready = false;
        if (Progress == ProgressTarget && !IsComplete && DailyPotionsRemaining == 0)
        {
            ready = true;
        }
        return ready;
    }
}
