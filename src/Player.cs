/*
 * Holds one seat's game state: its role history, the tags that mark it dead, disconnected and
 * other conditions, its votes and ability targets, and per-player counters. Roles are only ever
 * appended, so the first is the original role and the last is the current one. Assigning a role
 * also copies its attack, defense and starting tags onto the player. Targeting and voting checks
 * read these tags together with the current role's target behaviors.
 */
using System;
using System.Collections.Generic;

public class Player
{
    public Player(int position)
    {
        this.Position = position;
    }

    public Role OriginalRole
    {
        get
        {
            // Returns the first role ever assigned, or null before any role is set.
            return (this.roles_.Count <= 0) ? null : this.roles_[0];
        }
    }

    public bool IsRoleKnown
    {
        get
        {
            // False while no role is assigned, or once the Cleaned or Stoned tag is on the player.
            return this.CurrentRole != null && !this.Tags.IsSet(PlayerTag.Cleaned) && !this.Tags.IsSet(PlayerTag.Stoned);
        }
    }

    public Role CurrentRole
    {
        get
        {
            return (this.roles_.Count <= 0) ? null : this.roles_[this.roles_.Count - 1];
        }
        // Setting appends to the history instead of replacing, then overwrites attack and defense
        // with the new role's initial values. The new role's initial tags are added, and tags set
        // earlier are not unset here. The value must not be null.
        set
        {
            this.roles_.Add(value);
            this.AttackType = value.InitialAttackType;
            this.DefenseType = value.InitialDefenseType;
            foreach (PlayerTag tagMask in value.InitialPlayerTags)
            {
                this.Tags.Set(tagMask);
            }
        }
    }

    public bool IsAlive
    {
        get
        {
            // Alive means the Dead tag is absent, so the setter just sets or clears that one tag.
            return !this.Tags.IsSet(PlayerTag.Dead);
        }
        set
        {
            if (value)
            {
                this.Tags.Unset(PlayerTag.Dead);
            }
            else
            {
                this.Tags.Set(PlayerTag.Dead);
            }
        }
    }

    public bool IsConnected
    {
        get
        {
            return !this.Tags.IsSet(PlayerTag.Disconnected);
        }
        set
        {
            if (value)
            {
                this.Tags.Unset(PlayerTag.Disconnected);
            }
            else
            {
                this.Tags.Set(PlayerTag.Disconnected);
            }
        }
    }

    /// <summary>
    /// Chooses the target behavior by how many targets are already picked. With two behaviors, 0
    /// targets checks behavior 0, 1 target checks behavior 1, and 2 or more falls back to behavior
    /// 0. A role with no behaviors can target no one, and CurrentRole must be non-null.
    /// </summary>
    public bool CanTarget(GameState gameState, Player player)
    {
        bool result = false;
        if (this.CurrentRole.TargetBehaviors.Count > 0)
        {
            if (this.AbilityTargets.Count < this.CurrentRole.TargetBehaviors.Count)
            {
                result = this.CurrentRole.TargetBehaviors[this.AbilityTargets.Count].IsValidAbilityTarget(gameState, this, player);
            }
            else
            {
                result = this.CurrentRole.TargetBehaviors[0].IsValidAbilityTarget(gameState, this, player);
            }
        }
        return result;
    }

    public bool CanVoteFor(GameState gameState, Player player)
    {
        // Refuses dead players, players tagged GuardianAngelProtection and oneself; the voter's
        // own state is not checked.
        return !player.Tags.IsSet(PlayerTag.GuardianAngelProtection) && !player.Tags.IsSet(PlayerTag.Dead) && player != this;
    }

    public string Name;

    public int Position;

    public int CharacterId;

    public int HouseId;

    public DeathAnimation DeathAnimation;

    public DeathNoteType DeathNoteType;

    public bool WasLynched;

    public Player VoteTarget;

    public Player GoalTarget;

    public Player FixedTarget;

    public int VoteCount;

    public AttackType AttackType;

    public DefenseType DefenseType;

    public bool Ignored;

    public int PetId = -2;

    public int AbilitiesRemaining = -1;

    public string LastWill = string.Empty;

    public string DeathNote = string.Empty;

    public string MurderNote = string.Empty;

    public TagSet<PlayerTag> Tags = new TagSet<PlayerTag>();

    public List<Player> AbilityTargets = new List<Player>();

    public int HealPotionCooldown = 3;

    public int AttackPotionCooldown = 3;

    public int InvestigatePotionCooldown = 3;

    public List<int> NonInnocentVoters = new List<int>();

    /// <summary>
    /// Role history in assignment order. It is read through OriginalRole and CurrentRole and grows
    /// only through the CurrentRole setter.
    /// </summary>
    private List<Role> roles_ = new List<Role>();
}
