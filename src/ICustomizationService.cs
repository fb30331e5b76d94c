/*
 * Declares the data records for customization items and the abstract service that loads them from
 * XML and returns them by id. Each record extends ICustomizationData, which holds the id, name,
 * preview type and the preview and tile files. Each subclass adds fields for its own kind, such as
 * preview offsets and scale, day and night art, death or mourning pose files, or a scroll's role
 * and odds. GetDeathAnimationData takes a character id as well as the animation id, and GetCount
 * takes a UserItemType.
 */
using System.Xml;

public abstract class ICustomizationData
    {
        public PreviewType previewType{get;set;}
        public int id{get;set;}
        public string Name{get;set;}
        public string PreviewFile{get;set;}
		
    public string TileFile { get; set; }
    public string TileToggleFile { get; set; }
}

public class CustomizationHouseData : ICustomizationData
{
	public float PreviewOffsetX;
	public float PreviewOffsetY;
	public float ScaleX;
	public float ScaleY;
}

public class CustomizationCharacterData : ICustomizationData
{
	public string File;
    public string DeathPoseFile;
	public float PreviewOffsetX;
	public float PreviewOffsetY;
	public float ScaleX;
	public float ScaleY;
}

public class CustomizationBackgroundData : ICustomizationData
{
	public string DayFile;
	public string NightFile;
    public bool IsMapPack;
}

public class CustomizationPetData : ICustomizationData
{
	public string MourningPoseFile;
	public bool UseEndGameMourningPose;
	public float PreviewOffsetX;
	public float PreviewOffsetY;
	public float ScaleX;
	public float ScaleY;
}

public class CustomizationDeathAnimationData : ICustomizationData
{
    public string DeathAnimationName;

    public float PreviewOffsetX;
	public float PreviewOffsetY;
	public float ScaleX;
	public float ScaleY;
}

/// <summary>
/// Adds no fields of its own, so a lobby icon is described entirely by the shared base properties.
/// </summary>
public class CustomizationLobbyIconData : ICustomizationData
{
}

/// <summary>
/// Role and Odds are plain ints, and no range is enforced on them here.
/// </summary>
public class CustomizationScrollData : ICustomizationData
{
    public int Role;
    public int Odds;
}

public abstract class ICustomizationService : ILoaded<XmlDocument>
{
	public abstract void Load(XmlDocument doc);
	
    public abstract int GetCount(UserItemType type);
    public abstract CustomizationHouseData GetHouseData(int id);
    public abstract CustomizationCharacterData GetCharacterData(int id);
    public abstract CustomizationBackgroundData GetBackgroundData(int id);
    public abstract CustomizationPetData GetPetData(int id);
    public abstract CustomizationDeathAnimationData GetDeathAnimationData(int animId, int characterId);
    public abstract CustomizationLobbyIconData GetLobbyIconData(int id);
    public abstract CustomizationScrollData GetScrollData(int id);
}
