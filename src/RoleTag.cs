/// <summary>
/// Properties a role can have, such as night or day abilities or roleblock immunity.
/// </summary>
public enum RoleTag
{
	NightAbility = 0,
	DayAbility = 1,
	Forgettable = 2,
	RestfulDead = 3,
	RoleblockImmune = 4,
	IndependentWinCondition = 5,
	GoalTargetIsFixedTarget = 6,
	DeferredAbilityUse = 7,
}
