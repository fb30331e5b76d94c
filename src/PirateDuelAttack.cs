/*
 * Attack choices in a pirate duel: rapier, scimitar or pistol.
 */
using UnityEngine;

public enum PirateDuelAttack
{
	Rapier = 1,
	Scimitar = 2,
	Pistol = 3,
}
