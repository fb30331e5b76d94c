/*
 * Evaluates a tree of rules against caller-supplied validators keyed by condition tag. Validators
 * must be registered with SetValidator before Validate runs. Validate checks each top-level rule
 * through the recursive ValidateRule, then applies the set's own match type to how many passed.
 * Each rule counts its passing subrules and conditions together and decides pass or fail with the
 * same EvaluateMatchType test.
 */
using System;
using System.Collections.Generic;
using BMG;

namespace Rules
{
    public class RuleSet
    {
        public string Id;
        public string Name;
        public MatchType Type;
        public int Count;

        public List<Rule> Rules = new List<Rule>();
        /// <summary>
        /// Holds the set's Name after a failed Validate; cleared at the start of each call.
        /// </summary>
        public List<string> BrokenRules = new List<string>();

        private readonly Dictionary<string, Func<Dictionary<string, string>, bool>> nodeValidators_ =
            new Dictionary<string, Func<Dictionary<string, string>, bool>>();

        private IServiceLogger Logger = new ServiceLogger("Rules");

        public RuleSet()
        {
            // Logging is off for each new set until IsEnabled is turned back on.
            Logger.IsEnabled = false;
        }

        public void SetValidator(string nodeName, Func<Dictionary<string, string>, bool> validator)
        {
            // A second registration for the same tag replaces the first.
            nodeValidators_[nodeName] = validator;
        }

        public bool Validate()
        {
            BrokenRules.Clear();
            var charsValidated = 0;

            Logger.LogFormat("Validating RuleSet ({0})", Name);
            foreach (var rule in Rules)
            {
                Logger.LogFormat("Validating Rule ({0})", rule.Name);
                if (ValidateRule(rule))
                {
                    Logger.LogFormat("[Rule][{0}] Valid", rule.Name);
                    ++charsValidated;
                }
                else
                {
                    Logger.LogFormat("[Rule][{0}] Invalid", rule.Name);
                }
            }

            var actual = EvaluateMatchType(Type, Rules.Count, charsValidated, Count);
            // An unnamed set can fail without adding anything to BrokenRules.
            if (!actual && !String.IsNullOrEmpty(Name))
            {
                BrokenRules.Add(Name);
            }

            return actual;
        }

        public bool ValidateRule(Rule rule)
        {
            var validated = 0;
            var subRuleCount = 0;
            foreach (var subRule in rule.Rules)
            {
                ++subRuleCount;
                if (ValidateRule(subRule))
                {
                    ++validated;
                }
            }

            foreach (var condition in rule.Conditions)
            {
                Logger.LogFormat("[Condition][{0}] Evaluating", condition.Key);
                // A condition with no registered validator still counts as a candidate but never
                // as passed, so it makes an All rule fail.
                if (nodeValidators_.ContainsKey(condition.Key))
                {
                    if (nodeValidators_[condition.Key](condition.Value))
                    {
                        Logger.LogFormat("[Condition][{0}] Valid", condition.Key);
                        ++validated;
                    }
                    else
                    {
                        Logger.LogFormat("[Condition][{0}] Invalid", condition.Key);
                    }
                }
                else
                {
                    Logger.LogWarningFormat("No RuleSet validator set for tag {0}", condition.Key);
                }
            }

            return EvaluateMatchType(rule.Type, rule.Conditions.Count + subRuleCount, validated, rule.Count);
        }

        private bool EvaluateMatchType(MatchType type, int candidateCount, int actualCount, int expectedCount)
        {
            Logger.LogFormat(
                "Evaluating Match Type {0}. Candidate Count: {1}, ActualCount: {2}, expectedCount: {3}", type,
                candidateCount, actualCount, expectedCount);
            // Examples: All with 3 candidates and 2 passed is false; All with 0 candidates is
            // true; Some with expected 2 and 2 passed is true; Any with 0 passed is false; any
            // other type value is false.
            return type == MatchType.All && actualCount == candidateCount ||
                   type == MatchType.Any && actualCount > 0 ||
                   type == MatchType.Some && actualCount >= expectedCount ||
                   type == MatchType.None && actualCount == 0;
        }
    }
}
