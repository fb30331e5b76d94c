/*
 * Loads the game's configuration from an XML document into one shared GameRules object and answers
 * lookups against it. GameRulesService.Load reads fixed XPath sections in a set order: rule sets,
 * roles, role lists, catalogs, timing profiles, modes, types, rating tiers, winning groups,
 * factions, killers and role conversions. The order matters because later sections resolve ids
 * against collections filled by earlier ones. Text names become enum values or target-behavior
 * types through tables built in the constructor, and the rating-tier queries scan the loaded
 * tiers. RoleListValidator checks a chosen set of roles against rule sets through three callbacks
 * and collects localized messages for broken limits.
 */
using System;
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class GameRulesService : IGameRulesService
{
  /// <summary>
  /// Created once in the constructor, filled by Load and returned as the same instance by
  /// GetGameRules, so callers holding it see later Load additions.
  /// </summary>
  private GameRules gameRules_;
  /// <summary>
  /// Used by Load's indexer lookup of each mode's LobbyType text, so a mode naming anything other
  /// than these keys (case-sensitive) throws instead of loading.
  /// </summary>
  private Dictionary<string, LobbyType> lobbyTypes;
  /// <summary>
  /// Keys are the exact tag text expected in the XML; note the key "RoleBlockImmune" maps to
  /// RoleTag.RoleblockImmune. Tag text not listed here is silently dropped.
  /// </summary>
  private Dictionary<string, RoleTag> roleTags;
  /// <summary>
  /// Player tag text not listed here is silently dropped by Load.
  /// </summary>
  private Dictionary<string, PlayerTag> playerTags;
  /// <summary>
  /// Fallback type built by GetTargetBehavior when a name is not in targetBehaviors.
  /// </summary>
  private Type defaultTargetBehavior;
  /// <summary>
  /// Stores types rather than instances so every lookup can build a fresh object; each type must
  /// have a public parameterless constructor for Activator.CreateInstance.
  /// </summary>
  private Dictionary<string, Type> targetBehaviors;

  public GameRulesService() {
    this.gameRules_ = new GameRules();

    this.lobbyTypes = new Dictionary<string, LobbyType>() {
      { "Classic", LobbyType.Classic },
      { "Custom", LobbyType.Custom },
      { "Ranked", LobbyType.Ranked }
    };

    this.roleTags = new Dictionary<string, RoleTag>() {
      { "DayAbility", RoleTag.DayAbility },
      { "NightAbility", RoleTag.NightAbility },
      { "Forgettable", RoleTag.Forgettable },
      { "RestfulDead", RoleTag.RestfulDead },
      { "GoalTargetIsFixedTarget", RoleTag.GoalTargetIsFixedTarget },
      { "IndependentWinCondition", RoleTag.IndependentWinCondition },
      { "RoleBlockImmune", RoleTag.RoleblockImmune },
      { "DeferredAbilityUse", RoleTag.DeferredAbilityUse }
    };

    this.playerTags = new Dictionary<string, PlayerTag>() {
      { "Cleaned", PlayerTag.Cleaned },
      { "Stoned", PlayerTag.Stoned },
      { "FullmoonAttack", PlayerTag.FullmoonAttack}
    };

    this.defaultTargetBehavior = typeof(TargetBehavior);

    this.targetBehaviors = new Dictionary<string, Type>() {
      { "AnyAlive", typeof(AnyAliveTargetBehavior) },
      { "DistinctAlive", typeof(DistinctAliveTargetBehavior) },
      { "Doctor", typeof(DoctorTargetBehavior) },
      { "Necromancer", typeof(NecromancerTargetBehavior) },
      { "NonFactionAlive", typeof(NonFactionAliveTargetBehavior) },
      { "OtherAlive", typeof(OtherAliveTargetBehavior) },
      { "Retributionist", typeof(RetributionistTargetBehavior) },
      { "Self", typeof(SelfTargetBehavior) },
      { "Jailor", typeof(JailorTargetBehavior) },
      { "Trapper", typeof(TrapperTargetBehavior) },
      { "GuardianAngel", typeof(GuardianAngelTargetBehavior) },
      { "Vigilante", typeof(VigilanteTargetBehavior) },
      { "DeadToAlive", typeof(DeadToAliveTargetBehavior) },
      { "AnyAliveLimitedSelf", typeof(AnyAliveLimitedSelfTargetBehavior) },
      { "NonForgettableDead", typeof(NonForgettableDeadTargetBehavior) },
      { "Convert", typeof(ConvertTargetBehavior) },
      { "Medusa", typeof(MedusaTargetBehavior) },
      { "Plaguebearer", typeof(PlaguebearerTargetBehavior) },
      { "Pirate", typeof(PirateTargetBehavior) },
      { "Jester", typeof(JesterTargetBehavior) },
    };
  }

  public override GameRules GetGameRules() {
    return this.gameRules_;
  }

  /// <summary>
  /// Builds a new instance on every call, so two roles naming the same behavior never share one
  /// object. Any unlisted or misspelled name yields a plain TargetBehavior rather than an error.
  /// </summary>
  public override TargetBehavior GetTargetBehavior(string targetBehaviorName) {
    if( this.targetBehaviors.ContainsKey(targetBehaviorName) ) {
      return (TargetBehavior)Activator.CreateInstance(this.targetBehaviors[targetBehaviorName]);
    } else {
      return (TargetBehavior)Activator.CreateInstance(this.defaultTargetBehavior);
    }
  }

  /// <summary>
  /// Linear scan returning the first tier whose inclusive range holds the rating. Example: tiers
  /// 0–999 and 1000–1999 put rating 1000 in the second. A rating in a gap or beyond every tier
  /// returns null; with overlapping ranges the pick depends on enumeration order.
  /// </summary>
  public override RatingTier GetRatingTierForRating(int rating)
  {
    foreach( RatingTier ratingTier in this.gameRules_.RatingTiers.Values ) {
      if ( rating >= ratingTier.MinimumRating &&
           rating <= ratingTier.MaximumRating )
      {
        return ratingTier;
      }
    }

    return null;
  }

  /// <summary>
  /// The next tier is found by current Id + 1, so tier ids must be consecutive. Example: a rating
  /// in tier 3 looks up key 4; null comes back when there is no current tier or the current one has
  /// no successor.
  /// </summary>
  public override RatingTier GetNextRankUpTierForRating(int rating)
  {
    RatingTier currentTier = GetRatingTierForRating(rating);
    if (currentTier != null)
    {
      int nextTierId = currentTier.Id + 1;

      if (this.gameRules_.RatingTiers.ContainsKey(nextTierId))
      {
        return this.gameRules_.RatingTiers[nextTierId];
      }
    }

    return null;
  }

  /// <summary>
  /// Uses Count - 1 as a key, so it assumes tier ids run 0 to Count - 1. Example: five tiers give
  /// key 4; ids starting at 1 would return the second-highest tier or fail the lookup.
  /// </summary>
  public override RatingTier GetHighestPossibleRatingTier()
  {
    int tierCount = this.gameRules_.RatingTiers.Count;

    return this.gameRules_.RatingTiers[tierCount - 1];
  }

  /// <summary>
  /// Sections run in dependency order: role lists, catalogs and conversions need Roles; modes need
  /// RuleSets, TimingProfiles, Catalogs and RoleLists; types need GameModes.
  /// </summary>
  public override void Load(XmlDocument xmlData) {
    // Only RuleSets is cleared here; every other collection is added to.
    this.gameRules_.RuleSets.Clear();
    var ruleSetNodes = xmlData.SelectNodes("/GameRules/RuleSets/RuleSet");
    var ruleSetLoader = new RuleSetXMLBuilder();
    foreach (XmlNode ruleSetNode in ruleSetNodes) {
      // Rule sets are keyed by their string id attribute, and one RuleSetXMLBuilder is reused to
      // parse each node.
      this.gameRules_.RuleSets.Add(ruleSetNode.Attributes["id"].Value, ruleSetLoader.FromXML(ruleSetNode));
    }

    var roleNodes = xmlData.SelectNodes("/GameRules/Roles/Role");
    foreach( XmlNode roleNode in roleNodes ) {
      var r = new Role();
      // The id, Name and Color elements are read unconditionally, so each Role node must carry
      // them.
      r.Id = int.Parse(roleNode.Attributes["id"].Value);
      r.Name = roleNode["Name"].InnerText;
      r.Color = new Color();
      // The boolean result of the colour parse is not checked.
      ColorUtility.TryParseHtmlString(roleNode["Color"].InnerText, out r.Color);
      
      // Each TargetBehavior node fills a 1-based slot given by its target attribute, defaulting to
      // slot 1.
      var targetBehaviors = roleNode.SelectNodes("TargetBehavior");
      foreach( XmlNode node in targetBehaviors ) {
        var targetIndex = 1;
        if( node.HasAttribute("target") ) {
          targetIndex = int.Parse(node.Attributes["target"].Value);
        }
        // Pads with nulls so the slot exists. Example: a single node with target="3" leaves [null,
        // null, behavior]; a second node for the same slot overwrites the first.
        while( targetIndex > r.TargetBehaviors.Count ) {
          r.TargetBehaviors.Add(null);
        }
        r.TargetBehaviors[targetIndex - 1] = this.GetTargetBehavior(node.InnerText);
      }
      
      // A DeathNote element makes the note available, restricted when with_necronomicon is exactly
      // "1". Without the element availability is Never and NoteType keeps its default.
      if( roleNode["DeathNote"] != null ) {
        if( roleNode["DeathNote"].HasAttribute("with_necronomicon") && roleNode["DeathNote"].Attributes["with_necronomicon"].Value == "1" ) {
          r.NoteAvailable = Role.MurderNoteAvailability.WithNecronomicon;
        } else {
          r.NoteAvailable = Role.MurderNoteAvailability.Always;
        }
        if( roleNode["DeathNote"].HasAttribute("type") && roleNode["DeathNote"].Attributes["type"].Value == "jailor"){
          r.NoteType = DeathNoteType.Jailor;
        } else{
          r.NoteType = DeathNoteType.Default;
        }
      } else {
        r.NoteAvailable = Role.MurderNoteAvailability.Never;
      }
      // Optional elements from here on leave the Role's defaults untouched when absent.
      if( roleNode["AuxAbilityMenu"] != null ) {
        r.AuxAbilityMenu = roleNode["AuxAbilityMenu"].InnerText;
      }

      if( roleNode["Faction"] != null ) {
        r.Faction = int.Parse(roleNode["Faction"].InnerText);
      }

      if( roleNode["Type"] != null ) {
        r.Type = roleNode["Type"].InnerText;
      }

      if( roleNode["Attack"] != null ) {
        // The integer is cast straight to the enum, so the XML must use the enum's numeric values.
        r.InitialAttackType = (AttackType)int.Parse(roleNode["Attack"].InnerText);
      }

      if( roleNode["Defense"] != null ) {
        r.InitialDefenseType = (DefenseType)int.Parse(roleNode["Defense"].InnerText);
      }

      if( roleNode["FullMoonNotice"] != null ) {
        r.FullMoonNotice = roleNode["FullMoonNotice"].InnerText;
      }

      // mode="instant" selects Instant and any other or missing value selects Toggle;
      // target="fixed" selects Fixed and anything else Self.
      if( roleNode["SingleTargetMenu"] != null ) {
        r.SingleTargetMenuEnabled = true;
        if( roleNode["SingleTargetMenu"].HasAttribute("mode") && roleNode["SingleTargetMenu"].Attributes["mode"].Value == "instant" ) {
          r.SingleTargetMode = Role.SingleTargetMenuMode.Instant;
        } else {
          r.SingleTargetMode = Role.SingleTargetMenuMode.Toggle;
        }
        if( roleNode["SingleTargetMenu"].HasAttribute("target") && roleNode["SingleTargetMenu"].Attributes["target"].Value == "fixed" ) {
          r.SingleTargetType = Role.SingleTargetMenuTarget.Fixed;
        } else {
          r.SingleTargetType = Role.SingleTargetMenuTarget.Self;
        }
      } else {
        r.SingleTargetMenuEnabled = false;
      }

      // Child element names are matched case-insensitively via ToLower, but the tag text must
      // match a roleTags key exactly.
      if(roleNode["Tags"] != null) {
        foreach(XmlNode tag in roleNode["Tags"].ChildNodes) {
          if(tag.Name.ToLower() == "tag") {
            var tagName = tag.InnerText;
            if(this.roleTags.ContainsKey(tagName)) {
              r.Tags.Set(this.roleTags[tagName]);
            }
          }
        }
      }

      // Same matching as role tags: the element name is case-insensitive, the text is an exact
      // playerTags key, and unknown text is skipped.
      if(roleNode["PlayerTags"] != null) 
      {
        foreach(XmlNode tag in roleNode["PlayerTags"].ChildNodes) 
        {
          if(tag.Name.ToLower() == "playertag") 
          {
            var tagName = tag.InnerText;
            if(this.playerTags.ContainsKey(tagName)) 
            {
                r.InitialPlayerTags.Add(this.playerTags[tagName]);
            }
          }
        }
      }

      // Icons are keyed by their id attribute. Any child that is not an icon element with an id,
      // including non-element nodes such as XML comments, logs an error and is skipped.
      if(roleNode["Icons"] != null) {
        foreach(XmlNode iconNode in roleNode["Icons"].ChildNodes) {
          if(iconNode.Name.ToLower() == "icon" && iconNode.HasAttribute("id")) {
            r.Icons.Add(iconNode.Attributes["id"].Value, iconNode.InnerText);
          } else {
            UnityEngine.Debug.LogErrorFormat("[GameRulesService] Invalid Icon Node for role (id attribute required) {0}", r.Id);
          }
        }
      }

      this.gameRules_.Roles.Add(r.Id, r);
    }

    // Each role id is resolved against the Roles just loaded, and unknown ids are logged and
    // skipped, so a list can come out shorter than its XML. Entries reference the shared Role
    // objects.
    var roleListNodes = xmlData.SelectNodes("/GameRules/RoleLists/RoleList");
    foreach( XmlNode listNode in roleListNodes ) {
      var listId = listNode.Attributes["id"].Value;

      var roleList = new List<Role>();
      foreach( XmlNode roleNode in listNode.SelectNodes("Role") ) {
        var roleId = int.Parse(roleNode.Attributes["id"].Value);
        if( this.gameRules_.Roles.ContainsKey(roleId) ) {
          roleList.Add(this.gameRules_.Roles[roleId]);
        } else {
          UnityEngine.Debug.LogErrorFormat("GameRules Data Error. Role List {0} references undefined role {1}", listId, roleId);
        }
      }
      gameRules_.RoleLists.Add(listId, roleList);
    }

    // Entries need id, label and color attributes. A role's limit attribute is optional and
    // becomes 0 when missing.
    var catalogNodes = xmlData.SelectNodes("/GameRules/Catalogs/Catalog");
    foreach( XmlNode catalogNode in catalogNodes ) {
      var catalog = new Catalog();
      catalog.Id = catalogNode.Attributes["id"].Value;
      
      foreach( XmlNode entryNode in catalogNode.SelectNodes("Entry") ) {
        var entry = new Catalog.Entry();
        entry.Id = int.Parse(entryNode.Attributes["id"].Value);
        entry.Label = entryNode.Attributes["label"].Value;
        ColorUtility.TryParseHtmlString(entryNode.Attributes["color"].Value, out entry.Color);
        
        foreach( XmlNode roleNode in entryNode.SelectNodes("Role") ) {
          var config = new RoleConfig();
          var roleId = int.Parse(roleNode.Attributes["id"].Value);
          config.Role = this.gameRules_.Roles.GetValue(roleId);
          config.Limit = roleNode.HasAttribute("limit") ? int.Parse(roleNode.Attributes["limit"].Value) : 0;

          entry.RoleConfigs.Add(config);
        }
      
        catalog.Entries.Add(entry);
      }
      
      gameRules_.Catalogs.Add(catalog.Id, catalog);
    }

    // Each profile maps a timing id to its integer value; a repeated timing id inside one profile
    // is a duplicate key.
    var timingProfileNodes = xmlData.SelectNodes("/GameRules/TimingProfiles/TimingProfile");
    foreach( XmlNode profileNode in timingProfileNodes) {
      var profileId = profileNode.Attributes["id"].Value;

      var profileTimings = new Dictionary<string,int>();
      foreach( XmlNode timingNode in profileNode.SelectNodes("Timing") ) {
        profileTimings.Add(timingNode.Attributes["id"].Value, int.Parse(timingNode.Attributes["value"].Value));
      }

      this.gameRules_.TimingProfiles.Add(profileId, profileTimings);
    }

    // Name, Label, Summary, PermissionLevel, LobbyType, MinimumPlayers and TimingProfile are read
    // unconditionally, so every mode must have them.
    var gameModeNodes = xmlData.SelectNodes("/GameRules/Modes/Mode");
    foreach( XmlNode modeNode in gameModeNodes ) {
      var gameMode = new GameMode();
      gameMode.Id = int.Parse(modeNode.Attributes["id"].Value);
      gameMode.Name = modeNode["Name"].InnerText;
      gameMode.Label = modeNode["Label"].InnerText;
      gameMode.Summary = modeNode["Summary"].InnerText;
      gameMode.PermissionLevel = (PermissionLevel)int.Parse(modeNode["PermissionLevel"].InnerText);
      gameMode.LobbyType = this.lobbyTypes[modeNode["LobbyType"].InnerText];
      // Floors the minimum at 2. Example: "1" becomes 2 and "4" stays 4.
      gameMode.MinimumPlayers = Math.Max(int.Parse(modeNode["MinimumPlayers"].InnerText), 2);
      // The profile is fetched by indexer from the profiles loaded above, and IsRapid is true when
      // that profile contains a "rapid" timing.
      gameMode.TimingProfile = this.gameRules_.TimingProfiles[modeNode["TimingProfile"].Attributes["id"].Value];
      gameMode.IsRapid = gameMode.TimingProfile.ContainsKey("rapid");

      if( modeNode["DefaultForBrand"] != null ) {
        gameMode.DefaultForBrand = int.Parse(modeNode["DefaultForBrand"].InnerText);
      }
      
      if( modeNode["MaximumPlayers"] != null ) {
        // Caps the maximum at 15, which is also the default. Example: "20" becomes 15 and "10"
        // stays 10.
        gameMode.MaximumPlayers = Math.Min(int.Parse(modeNode["MaximumPlayers"].InnerText), 15);
      } else {
        gameMode.MaximumPlayers = 15;
      }

      if( modeNode["RoleListRuleSets"] != null ) {
        gameMode.RoleListRuleSets = new List<Rules.RuleSet>();
        // Every child's text is taken as a rule set id and looked up by indexer, so each must
        // match a RuleSet id attribute.
        foreach( XmlNode ruleSetNode in (XmlNode)modeNode["RoleListRuleSets"] ) {
          gameMode.RoleListRuleSets.Add(this.gameRules_.RuleSets[ruleSetNode.InnerText]);
        }
      }
      
      // Unknown catalog and role list ids are logged and leave the field unset rather than
      // stopping the load.
      if( modeNode["Catalog"] != null ) {
        var catalogId = modeNode["Catalog"].Attributes["id"].Value;
        if( this.gameRules_.Catalogs.ContainsKey(catalogId) ) {
          gameMode.Catalog = this.gameRules_.Catalogs[catalogId];
        } else {
          UnityEngine.Debug.LogErrorFormat("[GameRulesService] Unknown Catalog {0}", catalogId);
        }
      }

      if( modeNode["RoleList"] != null ) {
        var roleListId = modeNode["RoleList"].Attributes["id"].Value;
        if( this.gameRules_.RoleLists.ContainsKey(roleListId) ) {
          gameMode.RoleList = this.gameRules_.RoleLists[roleListId];
        } else {
          UnityEngine.Debug.LogErrorFormat("[GameRulesService] Unknown RoleList {0}", roleListId);
        }
      }

      if( modeNode["Flags"] != null ) {
        gameMode.Flags = new List<string>();
        // Every child node's text becomes a flag, whatever the child's name.
        foreach(XmlNode flagNode in (XmlNode)modeNode["Flags"]) {
          gameMode.Flags.Add(flagNode.InnerText);
        }
      }

      if( modeNode["TrialCount"] != null ) {
        gameMode.TrialCount = int.Parse(modeNode["TrialCount"].InnerText);
      }

      gameRules_.GameModes.Add(gameMode.Id, gameMode);
    }

    var gameTypeNodes = xmlData.SelectNodes("/GameRules/Types/Type");
    foreach( XmlNode typeNode in gameTypeNodes ) {
      var gameType = new GameType();
      gameType.Name = typeNode["Name"].InnerText;
      gameType.Summary = typeNode["Summary"].InnerText;

      // Mode ids are resolved against GameModes loaded above; unknown ids are logged and skipped.
      foreach( XmlNode modeNode in typeNode.SelectNodes("Modes/Mode") ) {
        var modeId = int.Parse(modeNode.Attributes["id"].Value);
        if( this.gameRules_.GameModes.ContainsKey(modeId) ) {
          gameType.GameModes.Add(this.gameRules_.GameModes[modeId]);
        } else {
          UnityEngine.Debug.LogErrorFormat("[GameRulesService] Unknown GameMode {0}", modeId);
        }
      }

      this.gameRules_.GameTypes.Add(gameType);
    }

    // The id text is parsed to the int key used by the tier queries above. Colour fields are kept
    // as raw strings, not parsed.
    var ratingTierNodes = xmlData.SelectNodes("/GameRules/RatingTiers/RatingTier");
    foreach( XmlNode tierNode in ratingTierNodes ) {
      var tierId = tierNode.Attributes["id"].Value;

      var ratingTier = new RatingTier();
      ratingTier.Id = int.Parse(tierId);
      ratingTier.Name = tierNode["Name"].InnerText;
      ratingTier.Icon = tierNode["Icon"].InnerText;
      ratingTier.MinimumRating = int.Parse(tierNode["MinimumRating"].InnerText);
      ratingTier.MaximumRating = int.Parse(tierNode["MaximumRating"].InnerText);
      ratingTier.Color = tierNode["Color"].InnerText;
      ratingTier.GradientColorTL = tierNode["GradientColorTL"].InnerText;
      ratingTier.GradientColorTR = tierNode["GradientColorTR"].InnerText;
      ratingTier.GradientColorBL = tierNode["GradientColorBL"].InnerText;
      ratingTier.GradientColorBR = tierNode["GradientColorBR"].InnerText;
      gameRules_.RatingTiers.Add(ratingTier.Id, ratingTier);
    }

    var winningGroupNodes = xmlData.SelectNodes("/GameRules/WinningGroups/WinningGroup");
    foreach( XmlNode groupNode in winningGroupNodes ) {
      var groupId = groupNode.Attributes["id"].Value;

      var winningGroup = new WinningGroup();
      winningGroup.Id = int.Parse(groupId);
      winningGroup.Name = groupNode["Name"].InnerText;
      winningGroup.IsDraw = false;
      if (groupNode.HasAttribute("isDraw"))
      {
        // Convert.ToBoolean accepts "true" or "false" in any case; other text such as "1" throws
        // FormatException.
        winningGroup.IsDraw = System.Convert.ToBoolean(groupNode.Attributes["isDraw"].Value);
      }
      
      gameRules_.WinningGroups.Add(winningGroup);
    }

    // Factions are keyed by numeric id; Name and Icon are optional and stay null when missing.
    var factionNodes = xmlData.SelectNodes("/GameRules/Factions/Faction");
    foreach( XmlNode factionNode in factionNodes ) {
      var faction = new GameRules.Faction();
      var factionId = int.Parse(factionNode.Attributes["id"].Value);

      faction.Id = factionId;
      if( factionNode["Name"] != null ) {
        faction.Name = factionNode["Name"].InnerText;
      }
      if( factionNode["Icon"] != null ) {
        faction.Icon = factionNode["Icon"].InnerText;
      }
      
      gameRules_.Factions.Add(factionId, faction);
    }
    
    var killerNodes = xmlData.SelectNodes("/GameRules/Killers/Killer");
    foreach( XmlNode killerNode in killerNodes ) {
      var killerId = int.Parse(killerNode.Attributes["id"].Value);

      var killer = new Killer();
      // All killer fields are optional; the colour parse result is not checked.
      if( killerNode["Color"] != null ) {
        ColorUtility.TryParseHtmlString(killerNode["Color"].InnerText, out killer.NameColor);
      }
      if( killerNode["Name"] != null ) {
        killer.Name = killerNode["Name"].InnerText;
      }
      if( killerNode["Icon"] != null ) {
        killer.IconName = killerNode["Icon"].InnerText;
      }
      
      gameRules_.Killers.Add(killerId, killer);
    }

    var conversionNodes = xmlData.SelectNodes("/GameRules/RoleConversions/RoleConversion");
    foreach( XmlNode convNode in conversionNodes ) {
      // Maps a source role id to the target Role object. The target must already be in Roles
      // because it is fetched by indexer, while the source id is not checked.
      var fromId = int.Parse(convNode.Attributes["id"].Value);
      var toId = int.Parse(convNode.Attributes["to"].Value);

      gameRules_.RoleConversions.Add(fromId, gameRules_.Roles[toId]);
    }
  }

}
/// <summary>
/// Groups resolved GameMode objects under one name and summary, in XML order.
/// </summary>
public class GameType {
  public string Name;
  public string Summary;
  public List<GameMode> GameModes = new List<GameMode>();
}
/// <summary>
/// Abstract contract GameRulesService overrides; Load takes the XmlDocument to read.
/// </summary>
public abstract class IGameRulesService : ILoaded<XmlDocument> {

  public abstract void Load(XmlDocument xmlData);
	public abstract GameRules GetGameRules();

  public abstract TargetBehavior GetTargetBehavior(string targetBehaviorName);

  public abstract RatingTier GetRatingTierForRating(int rating);

  public abstract RatingTier GetNextRankUpTierForRating(int rating);

  public abstract RatingTier GetHighestPossibleRatingTier();
	
}
public class Killer {
  public string Name;
  public Color NameColor;
  public string IconName;
}
/// <summary>
/// Minimum and maximum are both inclusive in GetRatingTierForRating; colour fields hold unparsed
/// text from the XML.
/// </summary>
public class RatingTier {
  public int Id;
  public string Name;
  public string Icon;
  public int MinimumRating;
  public int MaximumRating;
  public string Color;
  public string GradientColorTL;
  public string GradientColorTR;
  public string GradientColorBL;
  public string GradientColorBR;
}
/// <summary>
/// Limit is 0 when a catalog entry gives no limit attribute; Load never sets RuleSet.
/// </summary>
public class RoleConfig {
  public Role Role;
  public int Limit;
  public Rules.RuleSet RuleSet;

  public RoleConfig() {}
  public RoleConfig(Role role, int limit) {
    this.Role = role;
    this.Limit = limit;
  }
}
/// <summary>
/// Checks a list of roles against rule sets by plugging its three methods in as the rule sets'
/// "role", "faction" and "limit" validators.
/// </summary>
public class RoleListValidator
{
  private List<Rules.RuleSet> ruleSets_;
  private List<Role> roles_;
  private ILocalizationService localizationService_;
  private GameRules gameRules_;

  /// <summary>
  /// Messages accumulate across Validate calls, since nothing here clears them.
  /// </summary>
  public List<string> BrokenRules = new List<string>();

  public RoleListValidator(List<Rules.RuleSet> ruleSets, ILocalizationService localizationService, GameRules gameRules)
  {
    this.ruleSets_ = ruleSets;
    this.localizationService_ = localizationService;
    this.gameRules_ = gameRules;
  }

  /// <summary>
  /// Validate is called before the &amp;&amp;, so every rule set is evaluated even after a failure
  /// and BrokenRules collects messages from all of them. The roles are stored in a field because
  /// the callbacks read them.
  /// </summary>
  public bool Validate(List<Role> roles)
  {
    bool result = true;

    foreach (Rules.RuleSet ruleSet in this.ruleSets_)
    {
      this.roles_ = roles;
      ruleSet.SetValidator("role", this.ValidateRole);
      ruleSet.SetValidator("faction", this.ValidateFaction);
      ruleSet.SetValidator("limit", this.ValidateLimit);
      result = ruleSet.Validate() && result;
    }

    return result;
  }

  /// <summary>
  /// True when the roles contain one with the given id. A missing or non-numeric "id" is logged and
  /// gives false.
  /// </summary>
  private bool ValidateRole(Dictionary<string, string> attribs)
  {
    try 
    {
      int roleId = Int32.Parse(attribs["id"]);
      Role role = this.roles_.Find(r => r.Id == roleId);
      return (role != null);
    } 
    catch (Exception e)
    {
      UnityEngine.Debug.LogException(e);
    }

    return false;
  }

  private bool ValidateFaction(Dictionary<string, string> attribs)
  {
    bool result = false;
    try 
    {
      // The id is parsed inside the predicate, so with an empty role list a bad id never gets
      // parsed and simply yields false.
      Role role = this.roles_.Find(r => r.Faction == Int32.Parse(attribs["id"]));
      result = (role != null);
    } 
    catch (Exception e)
    {
      UnityEngine.Debug.LogException(e);
    }

    return result;
  }

  /// <summary>
  /// Counts matching roles by role id or by faction and checks them against optional min and max.
  /// With neither role nor faction, or neither bound, the result is false. Parsing here is not
  /// inside a try block, so a bad value reaches the caller.
  /// </summary>
  private bool ValidateLimit(Dictionary<string, string> attribs)
  {
    bool result = false;
    string roleName = string.Empty;
    int? max = null;
    int? min = null;

    if ( attribs.ContainsKey("max") ) {
      max = Convert.ToInt32(attribs["max"]);
    }
    if ( attribs.ContainsKey("min") ) {
      min = Convert.ToInt32(attribs["min"]);
    }
    if ( attribs.ContainsKey("role") ) {
      int roleId = Int32.Parse(attribs["role"]);
      roleName = this.gameRules_.Roles[roleId].Name;
      List<Role> roles = this.roles_.FindAll(r => r.Id == roleId);
      if(max.HasValue) result = (roles.Count <= max.Value);
      // Both bounds must hold when both are given. Example: max 2, min 1 gives false for count 3,
      // true for 1, and false for 0.
      if(min.HasValue) result = (!max.HasValue || result) && (roles.Count >= min.Value);
    } else if ( attribs.ContainsKey("faction") ) {
      int factionId = Int32.Parse(attribs["faction"]);
      List<Role> roles = this.roles_.FindAll(r => r.Faction == factionId);
      if(max.HasValue) result = (roles.Count <= max.Value);
      if(min.HasValue) result = (!max.HasValue || result) && (roles.Count >= min.Value);
    }

    // The description is a localization key. %role% gets the role name (empty for faction rules),
    // and %max% and %min% get their bounds when present.
    if ( result == false && attribs.ContainsKey("description") ) {
      string localizedString = this.localizationService_.GetLocalizedString(attribs["description"])
                                                        .Replace("%role%", roleName);

      if ( max.HasValue ) localizedString = localizedString.Replace("%max%", max.Value.ToString());
      if ( min.HasValue ) localizedString = localizedString.Replace("%min%", min.Value.ToString());

      this.BrokenRules.Add(localizedString);
    }

    return result;
  }
}
public class WinningGroup
{
  public int Id;
  public string Name;
  public bool IsDraw;
}
public class FactionTargetInfo {
	/// <summary>
	/// Role and AdditionalInfo start at -1, while the other ints start at 0.
	/// </summary>
	public int Role = -1;
	public int Position;
	public int Target;
	public int TargetBehavior;
	public int Info;
	public int AdditionalInfo = -1;

	public enum Medium
	{
		Heal,
		Attack,
		Investigate
	}

	public enum Behavior
	{
		New,
		New_DifferentMessage,
		New_SecondaryMessage,
		NewNoTarget,
		CancelledNoSecondary,
		New_DifferentMessage_SecondaryMessage,
		New_WorldText,
		New_DifferentMessage_WorldText,
		New_SecondaryMessage_WorldText,
		New_DifferentMessage_SecondaryMessage_WorldText,
		KillerZombie_Ghoul,
		KillerZombie_InsteadGhoul
	}
}
