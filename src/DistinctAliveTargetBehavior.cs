/*
 * Any living player not already chosen as a target this turn.
 */
public class DistinctAliveTargetBehavior : TargetBehavior
{
	public override bool IsValidAbilityTarget(GameState gameState, Player player, Player target)
	{
		return base.IsValidAbilityTarget(gameState, player, target) && target.IsAlive && !player.AbilityTargets.Contains(target);
	}
}
