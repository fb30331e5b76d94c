/// <summary>
/// Accepts any living target, the user included, unless the user has the VigilanteKilledTown tag.
/// </summary>
public class VigilanteTargetBehavior : TargetBehavior
{
	public override bool IsValidAbilityTarget(GameState gameState, Player player, Player target)
	{
		return base.IsValidAbilityTarget(gameState, player, target) && target.IsAlive && !player.Tags.IsSet(PlayerTag.VigilanteKilledTown);
	}
}
