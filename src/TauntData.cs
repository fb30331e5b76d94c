/*
 * One taunt: its id, name, the folder of its animations, the frame at which the taunted character
 * leaves the screen (0: never), and a position and scale per phase and seat. A taunt plays in the
 * day or the night when it has positions for that phase.
 */
using System.Collections.Generic;
using UnityEngine;

public class TauntData
{
	public class PositionInfo
	{
		public Vector3 Position;
		public Vector2 Scale;
	}

	public int Id;
	public string Name;
	public string Path;
	public int RemoveCharacterFrame;
	public Dictionary<TauntPhase, Dictionary<int, PositionInfo>> Positions = new Dictionary<TauntPhase, Dictionary<int, PositionInfo>>();

	public bool IsDayTaunt()
	{
		return Positions.ContainsKey(TauntPhase.Day);
	}

	public bool IsNightTaunt()
	{
		return Positions.ContainsKey(TauntPhase.Night);
	}
}
