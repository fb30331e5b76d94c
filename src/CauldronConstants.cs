/// <summary>
/// Shared cauldron constants: numbers for the default brew and the free potion, the free potion's
/// product id string, three cooldown request states (unset, request sent, response received), and
/// the asset names used for its background, witch, balloon, pouring, purchase confirmation, award
/// and summon visuals.
/// </summary>
public static class CauldronConstants
{
	public const uint DEFAULT_BREW = 1;
	public const uint FREE_POTION = 5;
	public const string FREE_POTION_PRODUCT_ID = "12600200";
	public const uint COOLDOWN_UNSET = 0;
	public const uint COOLDOWN_REQ_SENT = 1;
	public const uint COOLDOWN_RESPONSE_RECEIVED = 2;

	public const string ASSET_Background = "Background";
	public const string ASSET_Witch = "Witch";
	public const string ASSET_Balloon = "Balloon";
	public const string ASSET_Pouring = "Pouring";
	public const string ASSET_PaidPouring = "PaidPouring";
	public const string ASSET_PurchaseConfirmation = "PurchaseConfirmation";
	public const string ASSET_AwardSmoke = "AwardSmoke";
	public const string ASSET_AwardCoins = "AwardCoins";
	public const string ASSET_AwardContainer = "AwardContainer";
	public const string ASSET_AwardDailyMP = "MeritPointReward";
	public const string ASSET_MPAwardLabel = "MPAwardLabel";
	public const string ASSET_PreSummonDazzle = "PreSummonDazzle";
}
