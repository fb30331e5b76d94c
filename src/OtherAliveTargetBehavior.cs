/*
 * Any other living player.
 */
public class OtherAliveTargetBehavior : TargetBehavior
{
	public override bool IsValidAbilityTarget(GameState gameState, Player player, Player target)
	{
		// Adds to the base check: the target must be alive and not the acting player.
		return base.IsValidAbilityTarget(gameState, player, target) && target.IsAlive && target != player;
	}
}
