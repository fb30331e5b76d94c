/*
 * Describes one game role: its identity and display data, faction, note and menu settings. It also
 * holds the attack, defense and tags a player takes on when the role is assigned through
 * Player.CurrentRole.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Role
{
    public Role()
    {
    }

    public Role(int roleId, string name, Color color)
    {
        this.Id = roleId;
        this.Name = name;
        this.Color = color;
    }

    public int Id;

    public Color Color;

    public string Name;

    public int Faction;

    public string FactionIcon;

    public string AuxAbilityMenu;

    public Role.MurderNoteAvailability NoteAvailable;

    public DeathNoteType NoteType;

    public AttackType InitialAttackType;

    public DefenseType InitialDefenseType;

    public string Type;

    public string FullMoonNotice;

    public bool SingleTargetMenuEnabled;

    public Role.SingleTargetMenuTarget SingleTargetType;

    /// <summary>
    /// Defaults to Toggle, while the other enum fields default to their first member, Always and
    /// Self.
    /// </summary>
    public Role.SingleTargetMenuMode SingleTargetMode = Role.SingleTargetMenuMode.Toggle;

    public TagSet<RoleTag> Tags = new TagSet<RoleTag>();

    /// <summary>
    /// These are set on the player, one by one, whenever this role becomes its current role.
    /// </summary>
    public List<PlayerTag> InitialPlayerTags = new List<PlayerTag>();

    /// <summary>
    /// Order matters, because Player.CanTarget uses the entry matching the number of targets
    /// already chosen.
    /// </summary>
    public List<TargetBehavior> TargetBehaviors = new List<TargetBehavior>();

    public Dictionary<string, string> Icons = new Dictionary<string, string>();

    public enum MurderNoteAvailability
    {
        Always,
        Never,
        WithNecronomicon
    }

    public enum SingleTargetMenuMode
    {
        Instant,
        Toggle,
        Constant
    }

    public enum SingleTargetMenuTarget
    {
        Self,
        Fixed
    }
}
