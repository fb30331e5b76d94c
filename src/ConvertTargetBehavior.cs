/*
 * A player allowed to convert targets another living player outside their faction.
 */
public class ConvertTargetBehavior : TargetBehavior
{
	public override bool IsValidAbilityTarget(GameState gameState, Player player, Player target)
	{
		return base.IsValidAbilityTarget(gameState, player, target) && player.Tags.IsSet(PlayerTag.CanConvert) && target.IsAlive && target != player && !gameState.FactionMembers.Contains(target);
	}
}
