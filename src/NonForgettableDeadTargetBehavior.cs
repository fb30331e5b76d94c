/*
 * A dead player whose role is known and can be remembered (not Forgettable).
 */
public class NonForgettableDeadTargetBehavior : TargetBehavior
{
	public override bool IsValidAbilityTarget(GameState gameState, Player player, Player target)
	{
		return base.IsValidAbilityTarget(gameState, player, target) && !target.IsAlive && target.IsRoleKnown && !target.CurrentRole.Tags.IsSet(RoleTag.Forgettable);
	}
}
