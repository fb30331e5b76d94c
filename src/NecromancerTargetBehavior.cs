/*
 * The first target is a dead player whose body is not yet used (rotten), the second a living player.
 */
public class NecromancerTargetBehavior : TargetBehavior
{
	public override bool IsValidAbilityTarget(GameState gameState, Player player, Player target)
	{
		return base.IsValidAbilityTarget(gameState, player, target) && (player.AbilityTargets.Count == 0 ? !target.IsAlive && !target.Tags.IsSet(PlayerTag.Rotten) : target.IsAlive);
	}
}
