/*
 * A catalog of the roles a custom game's host can add, in labelled, coloured entries of role
 * configurations.
 */
using System.Collections.Generic;
using UnityEngine;

public class Catalog
{
	public class Entry
	{
		public int Id;
		public string Label;
		public Color Color;
		public List<RoleConfig> RoleConfigs = new List<RoleConfig>();
	}

	public string Id;
	public List<Entry> Entries = new List<Entry>();
}
