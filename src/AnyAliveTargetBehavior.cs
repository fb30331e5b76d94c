/*
 * Any living player, oneself included, can be targeted.
 */
public class AnyAliveTargetBehavior : TargetBehavior
{
	public override bool IsValidAbilityTarget(GameState gameState, Player player, Player target)
	{
		return base.IsValidAbilityTarget(gameState, player, target) && target.IsAlive;
	}
}
