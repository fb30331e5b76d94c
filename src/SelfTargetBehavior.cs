/// <summary>
/// Restricts the ability to the acting player alone, on top of the base checks.
/// </summary>
public class SelfTargetBehavior : TargetBehavior
{
	public override bool IsValidAbilityTarget(GameState gameState, Player player, Player target)
	{
		return base.IsValidAbilityTarget(gameState, player, target) && target == player;
	}
}
