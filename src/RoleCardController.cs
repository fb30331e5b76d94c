/*
 * Fills a role card's text fields for a player from localized strings, wrapping attack, defense
 * and %GUI_ROLE_CARD_...% terms in TextMeshPro link tags whose ids end in _TOOLTIP. SetRoleDetails
 * builds the localization keys from the role id and an optional version. LinkText turns
 * placeholders inside the localized text into links through GetLinkMarkup.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RoleCardController : UIController {
  public TextMeshProUGUI AttackText;
  public TextMeshProUGUI DefenseText;
  public TextMeshProUGUI AlignmentText;
  public TextMeshProUGUI AbilitiesText;
  public TextMeshProUGUI AttributesText;
  public TextMeshProUGUI GoalText;

  public Color RoleTypeColor;

  Dictionary<AttackType, string> RoleAttackKeys = new Dictionary<AttackType, string> {
    { AttackType.None, "GUI_ROLE_CARD_NONE_ATTACK" },
    { AttackType.Basic, "GUI_ROLE_CARD_BASIC_ATTACK" },
    { AttackType.Powerful, "GUI_ROLE_CARD_POWERFUL_ATTACK" },
    { AttackType.Unstoppabled, "GUI_ROLE_CARD_UNSTOPPABLE_ATTACK" },
    { AttackType.Astral, "GUI_ROLE_CARD_ASTRAL_ATTACK" }
  };

  Dictionary<DefenseType, string> RoleDefenseKeys = new Dictionary<DefenseType, string> {
    { DefenseType.None, "GUI_ROLE_CARD_NONE_DEFENSE" },
    { DefenseType.Basic, "GUI_ROLE_CARD_BASIC_DEFENSE" },
    { DefenseType.Powerful, "GUI_ROLE_CARD_POWERFUL_DEFENSE" },
    { DefenseType.Invincible, "GUI_ROLE_CARD_INVINCIBLE_DEFENSE" }
  };

  public void SetRoleDetails(Player player, int? version = null) {
    var role = player.CurrentRole;
    // Attack or defense types missing from the maps leave the previous text in place.
    if (RoleAttackKeys.ContainsKey(player.AttackType)) {
      var attack = string.Format("<link=\"tooltip:{0}_TOOLTIP\">{1}</link>", RoleAttackKeys[player.AttackType], l10n(RoleAttackKeys[player.AttackType]));
      AttackText.SetText(attack);
    }
    if (RoleDefenseKeys.ContainsKey(player.DefenseType)) {
      var defense = string.Format("<link=\"tooltip:{0}_TOOLTIP\">{1}</link>", RoleDefenseKeys[player.DefenseType], l10n(RoleDefenseKeys[player.DefenseType]));
      DefenseText.SetText(defense);
    }
    // Shows the localized alignment name in the role's color, then role.Type in parentheses in
    // RoleTypeColor.
    var alignment = string.Format("<color=#{2}>{0} (<color=#{3}>{1}</color>)", l10n("GUI_ROLE_CARD_ALIGNMENT_" + role.Id), role.Type, ColorUtility.ToHtmlStringRGB(role.Color), ColorUtility.ToHtmlStringRGB(RoleTypeColor));
    // With a version, role 12 version 2 gives GUI_ROLE_CARD_ABILITY_12_2; without one, it gives
    // GUI_ROLE_CARD_ABILITY_12.
    var abilityKey = version.HasValue ? string.Format("GUI_ROLE_CARD_ABILITY_{0}_{1}", role.Id.ToString(), version.Value.ToString()) : string.Format("GUI_ROLE_CARD_ABILITY_{0}", role.Id.ToString());
    var attributeKey = version.HasValue ? string.Format("GUI_ROLE_CARD_ATTRIBUTE_{0}_{1}", role.Id.ToString(), version.Value.ToString()) : string.Format("GUI_ROLE_CARD_ATTRIBUTE_{0}", role.Id.ToString());
    AlignmentText.SetText(alignment);
    AbilitiesText.SetText(LinkText(l10n(abilityKey)));
    var attributes = l10n(attributeKey);
    // %name% is replaced before LinkText runs, and it stays as is when there is no goal target.
    if (player.GoalTarget != null) {
      attributes = attributes.Replace("%name%", player.GoalTarget.Name);
    }
    AttributesText.SetText(LinkText(attributes));
    GoalText.SetText(l10n("GUI_ROLE_CARD_GOAL_" + role.Id));
    // The text lengths change, so the card's layout is marked for rebuild.
    LayoutRebuilder.MarkLayoutForRebuild(GetComponent<RectTransform>());
  }

  // Replaces %KEY% placeholders with tooltip links
  public string LinkText(string text) {
    // Only capitals and underscores may follow the prefix, so a key containing digits does not
    // match.
    var regex = new Regex(@"%(GUI_ROLE_CARD_[A-Z_]+)%");
    
    var matches = regex.Matches(text);
    foreach(Match match in matches) {
      // Group 1 is the bare key, and Replace swaps every copy at once: %GUI_ROLE_CARD_FOO% becomes
      // a rolecardlink link to tooltip:GUI_ROLE_CARD_FOO_TOOLTIP whose text is the localized key.
      for (int i = 0; i < match.Groups.Count; i++) {
        var key = match.Groups[i].Value;
        text = text.Replace("%" + key + "%", GetLinkMarkup("tooltip", key + "_TOOLTIP", l10n(key)));
      }
    }

    return text;
  }
  // Just makes to string statmenent easier to write
  public string GetLinkMarkup(string type, string id, string data) {
    return string.Format("<style=\"rolecardlink\"><link=\"{0}:{1}\">{2}</link></style>", type, id, data);
  }


}
