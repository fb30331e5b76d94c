/// <summary>
/// Accepts a connected target in the acting player's faction whose tags pass Matches with Dead in
/// the first list and Cleaned and Stoned in the third, after the base checks.
/// </summary>
public class RetributionistTargetBehavior : TargetBehavior
{
	public override bool IsValidAbilityTarget(GameState gameState, Player player, Player target)
	{
		return base.IsValidAbilityTarget(gameState, player, target) && target.Tags.Matches(new PlayerTag[]
		{
			PlayerTag.Dead
		}, null, new PlayerTag[]
		{
			PlayerTag.Cleaned,
			PlayerTag.Stoned
		}) && target.CurrentRole.Faction == player.CurrentRole.Faction && target.IsConnected;
	}
}
