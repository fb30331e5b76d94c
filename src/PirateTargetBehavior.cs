/*
 * Any other living player who has not just been dueled.
 */
public class PirateTargetBehavior : TargetBehavior
{
	public override bool IsValidAbilityTarget(GameState gameState, Player player, Player target)
	{
		return base.IsValidAbilityTarget(gameState, player, target) && target.IsAlive && target != player && !target.Tags.IsSet(PlayerTag.RecentlyDueled);
	}
}
