/*
 * Any other living player outside one's faction.
 */
public class NonFactionAliveTargetBehavior : TargetBehavior
{
	public override bool IsValidAbilityTarget(GameState gameState, Player player, Player target)
	{
		return base.IsValidAbilityTarget(gameState, player, target) && target.IsAlive && target != player && !gameState.FactionMembers.Contains(target);
	}
}
