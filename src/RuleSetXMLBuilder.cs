/*
 * Builds a RuleSet tree from XML, where the element names any, all, some and none mark rule groups
 * and their match type. FromXML reads the set's name, id and top-level groups under a Rules child.
 * GetRule recurses through nested groups and turns every other child element into a condition
 * named by its lowercased tag, together with its attributes.
 */
using System.Collections.Generic;
using System.Xml;
using Rules;

public class RuleSetXMLBuilder
{
    private const string MATCH_ANY = "any";
    private const string MATCH_ALL = "all";
    private const string MATCH_SOME = "some";
    private const string MATCH_NONE = "none";
    private const string NODE_NAME = "Name";
    private const string ATTRIB_MATCH = "match";
    private const string ATTRIB_COUNT = "count";
    private const string ATTRIB_ID = "id";
    private const string ATTRIB_NAME = "name";

    /// <summary>
    /// Keys are lowercased tag names; GetMatchType looks node names up here.
    /// </summary>
    private Dictionary<string, MatchType> matchTypes;

    public RuleSetXMLBuilder()
    {
        matchTypes = new Dictionary<string, MatchType>
        {
            {MATCH_ALL, MatchType.All},
            {MATCH_ANY, MatchType.Any},
            {MATCH_SOME, MatchType.Some},
            {MATCH_NONE, MatchType.None}
        };
    }

    public RuleSet FromXML(XmlNode xml)
    {
        var ruleSet = new RuleSet();
        // The set's own match type comes from the root element's name, so a root not named any,
        // all, some or none is treated as All.
        ruleSet.Type = GetMatchType(xml);

        if (xml[NODE_NAME] != null)
        {
            ruleSet.Name = xml[NODE_NAME].InnerText;
        }

        if (xml.HasAttribute(ATTRIB_ID))
        {
            ruleSet.Id = xml.Attributes[ATTRIB_ID].Value;
        }

        var ruleNodes = xml["Rules"];
        if (ruleNodes != null)
        {
            foreach (XmlNode ruleNode in ruleNodes.ChildNodes)
            {
                // Text, comments and other non-group children under Rules are skipped, because
                // their names match no group tag.
                var ruleName = ruleNode.Name.ToLower();
                if (ruleName == MATCH_ANY || ruleName == MATCH_ALL || ruleName == MATCH_SOME || ruleName == MATCH_NONE)
                {
                    ruleSet.Rules.Add(GetRule(ruleNode));
                }
            }
        }

        return ruleSet;
    }

    private Rule GetRule(XmlNode node)
    {
        var rule = new Rule();
        if (node.HasAttribute(ATTRIB_NAME))
        {
            rule.Name = node.Attributes[ATTRIB_NAME].Value;
        }

        rule.Type = GetMatchType(node);
        rule.Count = GetMatchCount(node);

        // E.g. a some element with count 2, holding an item element with attribute a=1 and an
        // empty any element, gives Type Some, Count 2, one condition (item, {a: 1}) and one
        // subrule.
        foreach (XmlNode childNode in node.ChildNodes)
        {
            if (childNode.NodeType == XmlNodeType.Element)
            {
                var tagName = childNode.Name.ToLower();
                if (tagName == MATCH_ANY || tagName == MATCH_ALL || tagName == MATCH_SOME || tagName == MATCH_NONE)
                {
                    rule.Rules.Add(GetRule(childNode));
                }
                else
                {
                    var attributes = new Dictionary<string, string>();
                    foreach (XmlAttribute attribute in childNode.Attributes)
                        attributes.Add(attribute.Name, attribute.Value);

                    // Tag names are lowercased here, so validators registered through
                    // RuleSet.SetValidator need lowercase keys to match.
                    rule.Conditions.Add(new KeyValuePair<string, Dictionary<string, string>>(tagName, attributes));
                }
            }
        }

        return rule;
    }

    private bool IsRuleNode(XmlNode node)
    {
        return matchTypes.ContainsKey(node.Name.ToLower());
    }

    private MatchType GetMatchType(XmlNode node)
    {
        var type = MatchType.All;
        var matchAttribute = string.Empty;
        matchAttribute = node.Name.ToLower();

        if (matchTypes.ContainsKey(matchAttribute))
        {
            type = matchTypes[matchAttribute];
        }

        return type;
    }

    private int GetMatchCount(XmlNode node)
    {
        var count = 0;
        if (node.HasAttribute(ATTRIB_COUNT))
        {
            // A missing or unparsable count leaves 0, since TryParse sets its out value to 0 on
            // failure.
            int.TryParse(node.Attributes[ATTRIB_COUNT].Value, out count);
        }

        return count;
    }
}
