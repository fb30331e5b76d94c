/*
 * Any living player who has not revealed; oneself only while counted uses remain.
 */
public class DoctorTargetBehavior : TargetBehavior
{
	public override bool IsValidAbilityTarget(GameState gameState, Player player, Player target)
	{
		return base.IsValidAbilityTarget(gameState, player, target) && target.IsAlive && !target.Tags.IsSet(PlayerTag.Revealed) && (target != player || player.AbilitiesRemaining > 0);
	}
}
