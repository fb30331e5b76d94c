/// <summary>
/// Base test for whether a player may use an ability on a target; each subclass calls it first,
/// then adds its own target rules.
/// </summary>
public class TargetBehavior
{
	public virtual bool IsValidAbilityTarget(GameState gameState, Player player, Player target)
	{
		// The user must be alive, not role-blocked, hold any nonzero ability count, be past night
		// one if the role defers use, have a full moon if tagged FullmoonAttack, and be in a phase
		// matching the role's night or day tag.
		return !player.Tags.IsSet(PlayerTag.RoleBlocked) && player.IsAlive && (!player.CurrentRole.Tags.IsSet(RoleTag.DeferredAbilityUse) || gameState.NightNumber > 1) && (!player.Tags.IsSet(PlayerTag.FullmoonAttack) || gameState.Tags.IsSet(GameTag.FullMoon)) && player.AbilitiesRemaining != 0 && ((gameState.InNightAbilityPhase() && player.CurrentRole.Tags.IsSet(RoleTag.NightAbility)) || (gameState.InDayAbilityPhase() && player.CurrentRole.Tags.IsSet(RoleTag.DayAbility)));
	}
}
