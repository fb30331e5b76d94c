/*
 * The first target is a dead player, the second another living player.
 */
public class DeadToAliveTargetBehavior : TargetBehavior
{
	public override bool IsValidAbilityTarget(GameState gameState, Player player, Player target)
	{
		return base.IsValidAbilityTarget(gameState, player, target) && (player.AbilityTargets.Count == 0 ? !target.IsAlive : target.IsAlive && target != player);
	}
}
