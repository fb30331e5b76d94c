using System.Xml;

public abstract class ICharacterService : ILoaded<XmlDocument>
{
    public abstract void Load(XmlDocument xmlData);

    public abstract CharacterData GetCharacterData(int id, int position, DeathAnimation deathAnimation);
    
    public abstract CharacterData GetCharacterData(Player player);
	
    public abstract bool IsValidCharacter(int id);
    public abstract string GetCharacterGenderStringTableKey(int id);
}
