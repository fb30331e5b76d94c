/*
 * Extends ActorData with a gender, an SWF string and a special-death flag.
 */
using UnityEngine;

public class CharacterData : ActorData
{
    public CharacterGender Gender;
    public string SWF;
    public bool SpecialDeath;
}
