/*
 * Abstract contract for loading character XML and turning a character id, slot and death choice,
 * or a Player, into CharacterData.
 */
using System.Xml;
using UnityEngine;

public abstract class ICharacterService : ILoaded<XmlDocument>
{

    public abstract void Load(XmlDocument xmlData);

    public abstract bool IsValidCharacter(int id);



    public abstract string GetCharacterGenderStringTableKey(int id);

    public abstract CharacterData GetCharacterData(int id, int position = 0, DeathAnimation deathAnimation = DeathAnimation.Hanging);
    public abstract CharacterData GetCharacterData(Player player);
}
