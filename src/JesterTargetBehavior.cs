/*
 * A lynched jester's haunt: a living player who voted against the jester.
 */
public class JesterTargetBehavior : TargetBehavior
{
	// A lynched jester haunts, the night after, one living player who did not vote innocent.
	public override bool IsValidAbilityTarget(GameState gameState, Player player, Player target)
	{
		return player.WasLynched && gameState.InNightAbilityPhase() && target.IsAlive && player.NonInnocentVoters.Contains(target.Position);
	}
}
