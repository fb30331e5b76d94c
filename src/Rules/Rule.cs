/*
 * Plain data node for a rule tree: a name, match type and count, nested child rules, and
 * conditions stored as name-to-attribute-map pairs.
 */
using System;
using System.Collections.Generic;

namespace Rules
{
	public class Rule
	{
		public string			Name;
		public MatchType	Type;
		public int				Count;
		public List<Rule>	Rules = new List<Rule>();
		public List<KeyValuePair<string,Dictionary<string,string>>> Conditions = new List<KeyValuePair<string,Dictionary<string,string>>>();
	};
}
