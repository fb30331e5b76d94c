/*
 * Oneself while uses remain, or a living player outside one's faction.
 */
public class MedusaTargetBehavior : TargetBehavior
{
	public override bool IsValidAbilityTarget(GameState gameState, Player player, Player target)
	{
		return base.IsValidAbilityTarget(gameState, player, target) && target.IsAlive && (target == player ? player.AbilitiesRemaining > 0 : !gameState.FactionMembers.Contains(target));
	}
}
