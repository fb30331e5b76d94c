/*
 * Loads the taunts from the taunts data file:
 *   <Taunts><Taunt id="1" name="..." path="..." removeCharacterFrame="0">
 *     <Phase type="Day|Night|Dead"><Position seat="0" x="0" y="0" scaleX="100" scaleY="100"/>...</Phase>
 *   </Taunt>...</Taunts>
 * Positions are in design coordinates (3000 x 1600, y down), as the character and background data
 * give theirs, and scales in percent. The service hands the taunts out by id.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class TauntService : ITauntService
{
	private BMG.IServiceLogger Logger;
	/// <summary>
	/// Taunts by id; a later Taunt element with an id already loaded replaces the earlier one.
	/// </summary>
	private Dictionary<int, TauntData> taunts_ = new Dictionary<int, TauntData>();
	/// <summary>
	/// Design-space size; the center (1500, 800) maps to the world origin.
	/// </summary>
	private Vector2 designResolution_ = new Vector2(3000f, 1600f);

	public TauntService(BMG.IServiceLogger logger)
	{
		Logger = logger;
	}

	/// <summary>
	/// Clear runs first, so each call replaces the whole set. A missing or non-numeric id or seat,
	/// or a phase type that is not a TauntPhase name, throws out of the loop.
	/// </summary>
	public override void Load(XmlDocument xmlDoc)
	{
		taunts_.Clear();
		foreach (XmlElement tauntNode in xmlDoc.SelectNodes("/Taunts/Taunt"))
		{
			TauntData taunt = new TauntData();
			taunt.Id = int.Parse(tauntNode.GetAttribute("id"));
			taunt.Name = tauntNode.GetAttribute("name");
			taunt.Path = tauntNode.GetAttribute("path");
			// Without the attribute the taunt keeps 0, meaning the character is never removed.
			if (tauntNode.HasAttribute("removeCharacterFrame"))
			{
				taunt.RemoveCharacterFrame = int.Parse(tauntNode.GetAttribute("removeCharacterFrame"));
			}
			foreach (XmlElement phaseNode in tauntNode.SelectNodes("Phase"))
			{
				// Enum.Parse is case-sensitive here, and a repeated phase type replaces the seats
				// read for it before.
				TauntPhase phase = (TauntPhase)Enum.Parse(typeof(TauntPhase), phaseNode.GetAttribute("type"));
				Dictionary<int, TauntData.PositionInfo> seats = new Dictionary<int, TauntData.PositionInfo>();
				foreach (XmlElement positionNode in phaseNode.SelectNodes("Position"))
				{
					TauntData.PositionInfo info = new TauntData.PositionInfo();
					info.Position = WorldVectorFromDesignCoordinates(ParseFloat(positionNode, "x", 0f), ParseFloat(positionNode, "y", 0f));
					info.Scale = new Vector2(ParseFloat(positionNode, "scaleX", 100f), ParseFloat(positionNode, "scaleY", 100f));
					// A repeated seat number within a phase keeps the last Position.
					seats[int.Parse(positionNode.GetAttribute("seat"))] = info;
				}
				taunt.Positions[phase] = seats;
			}
			taunts_[taunt.Id] = taunt;
		}
		Logger.LogFormat("Loaded {0} taunts", taunts_.Count);
	}

	public override List<TauntData> GetTauntData()
	{
		return new List<TauntData>(taunts_.Values);
	}

	public override TauntData GetTauntData(int id)
	{
		TauntData taunt;
		// An unknown id logs a warning and returns null, so callers must check the result.
		if (!taunts_.TryGetValue(id, out taunt))
		{
			Logger.LogWarningFormat("Unknown taunt {0}", id);
		}
		return taunt;
	}

	private Vector3 WorldVectorFromDesignCoordinates(float x, float y)
	{
		// The code divides by 100 design units per world unit and flips y to point up. For
		// example, (3000, 0) gives ((3000-1500)/100, (1600-0-800)/100) = (15, 8), and (1500, 800)
		// gives (0, 0).
		return new Vector3((x - designResolution_.x / 2f) / 100f, (designResolution_.y - y - designResolution_.y / 2f) / 100f, 0f);
	}

	private static float ParseFloat(XmlElement node, string name, float defaultValue)
	{
		// The invariant culture makes "1.5" parse the same on any device locale; a missing
		// attribute yields the default.
		return node.HasAttribute(name) ? float.Parse(node.GetAttribute(name), System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
	}
}
