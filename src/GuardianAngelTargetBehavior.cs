/*
 * Only the living player the guardian angel must protect.
 */
public class GuardianAngelTargetBehavior : TargetBehavior
{
	public override bool IsValidAbilityTarget(GameState gameState, Player player, Player target)
	{
		return base.IsValidAbilityTarget(gameState, player, target) && target.IsAlive && target == player.GoalTarget;
	}
}
