/*
 * Any living player can be targeted; oneself only while counted uses of the ability remain.
 */
public class AnyAliveLimitedSelfTargetBehavior : TargetBehavior
{
	public override bool IsValidAbilityTarget(GameState gameState, Player player, Player target)
	{
		return base.IsValidAbilityTarget(gameState, player, target) && target.IsAlive && (target != player || player.AbilitiesRemaining > 0);
	}
}
