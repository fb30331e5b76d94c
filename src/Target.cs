/// <summary>
/// Pairs a player, looked up by position in the game state, with that state, so a row can ask
/// whether the local player targets or votes for that player.
/// </summary>
public class Target
{
    public Player Player;
    public GameState GameState;

    public Target(GameState gameState, int Position)
    {
        GameState = gameState;
        Player = GameState.Players[Position];
    }

    public bool IsSelectedForAbility()
    {
        return GameState.Me.AbilityTargets.Contains(Player);
    }

    public bool IsSelectedForAbility(int targetId)
    {
        return GameState.Me.AbilityTargets.Count > targetId && GameState.Me.AbilityTargets[targetId] == Player;
    }

    public bool IsVotedAgainst()
    {
        return GameState.Me.VoteTarget == Player;
    }
}
