/*
 * The design-mode user's selections and owned items, kept as an asset that the design user
 * service loads in place of the server's data.
 */
using System.Collections.Generic;
using UnityEngine;

public class DesignModeUserAttributes : ScriptableObject
{
	public int selectedCharacter;
	public int selectedPet;
	public int selectedHouse;
	public int selectedDeathAnimation;
	public int selectedLobbyIcon;
	public int selectedBackground;
	public List<int> charactersOwned = new List<int>();
	public List<int> petsOwned = new List<int>();
	public List<int> housesOwned = new List<int>();
	public List<int> deathAnimationsOwned = new List<int>();
	public List<int> lobbyIconsOwned = new List<int>();
	public List<int> backgroundsOwned = new List<int>();
}
