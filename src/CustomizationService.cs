/*
 * Builds an in-memory catalogue of cosmetic items from an XML document and answers lookups by item
 * type and id. Load parses the document with CustomizationXML, empties commonData_ and then fills
 * one inner dictionary per UserItemType. Each inner dictionary is keyed by the XML id and holds a
 * type-specific data object whose file paths are derived from the XML fields. The getters clamp
 * most negative ids to 0 but keep a few specific negative ids. GetDeathAnimationData combines an
 * animation entry with a character's folder at call time. Load must run before any getter or
 * GetCount, since the inner dictionaries exist only afterwards.
 */
using System.Collections.Generic;
using System.Xml;

public class CustomizationService : ICustomizationService
{
  /// <summary>
  /// Values are stored as ICustomizationData and cast back by each getter, so a getter's cast must
  /// match the class its Load method stores for that category.
  /// </summary>
  private Dictionary<UserItemType, Dictionary<int, ICustomizationData>> commonData_ = new Dictionary<UserItemType, Dictionary<int, ICustomizationData>>();
  public CustomizationService()
  {
  }

  public override void Load(XmlDocument doc)
  {
    var customizations = CustomizationXML.Load(doc);
    // Clearing first lets Load run again, since each Load*Data method calls Add for its category
    // key and Add throws ArgumentException for a key already present.
    commonData_.Clear();

    // Every section array is enumerated directly, so each must be non-null. A duplicate id within
    // a section makes the inner Add throw partway through loading.
    LoadCharacterData(customizations.customizationCharacters.character);
    LoadPetData(customizations.customizationPets.pet);
    LoadBackgroundData(customizations.customizationBackgrounds.background);
    LoadHouseData(customizations.customizationHouses.house);
    LoadDeathAnimationData(customizations.customizationDeathAnimations.deathAnimation);
    LoadLobbyIconData(customizations.customizationLobbyIcons.lobbyicon);
    LoadScrollData(customizations.customizationScrolls.scroll);
  }

  private void LoadCharacterData(CustomizationXML.Character[] characters)
  {
    commonData_.Add(UserItemType.Character, new Dictionary<int, ICustomizationData>());
    foreach (var character in characters)
    {
      var customizationData = new CustomizationCharacterData();
      // Characters, pets and death animations use Lwf previews; backgrounds, houses, lobby icons
      // and scrolls use Image.
      customizationData.previewType = PreviewType.Lwf;
      customizationData.id = character.id;
      customizationData.Name = character.Name;
      customizationData.File = character.File;
      // A File of "A" yields "A/TopIdle" for both tile and preview, and "A/Dead" for the death
      // pose. File itself is also kept because GetDeathAnimationData builds paths from it.
      customizationData.TileFile = character.File + "/TopIdle";
      customizationData.PreviewFile = character.File + "/TopIdle";
      customizationData.DeathPoseFile = character.File + "/Dead";
      customizationData.PreviewOffsetX = character.PreviewOffsetX;
      customizationData.PreviewOffsetY = character.PreviewOffsetY;
      customizationData.ScaleX = character.ScaleX;
      customizationData.ScaleY = character.ScaleY;
      commonData_[UserItemType.Character].Add(customizationData.id, customizationData);
    }
  }
  private void LoadPetData(CustomizationXML.Pet[] pets)
  {
    commonData_.Add(UserItemType.Pet, new Dictionary<int, ICustomizationData>());
    foreach (var pet in pets)
    {
      var customizationData = new CustomizationPetData();
      customizationData.previewType = PreviewType.Lwf;
      customizationData.id = pet.id;
      customizationData.Name = pet.Name;
      // Pets use the same folder scheme but keep only the derived paths: "P" gives "P/TopIdle" and
      // a mourning pose of "P/Hanging".
      customizationData.TileFile = pet.File + "/TopIdle";
      customizationData.PreviewFile = pet.File + "/TopIdle";
      customizationData.MourningPoseFile = pet.File + "/Hanging";
      customizationData.UseEndGameMourningPose = pet.UseEndGameMourningPose;
      customizationData.PreviewOffsetX = pet.PreviewOffsetX;
      customizationData.PreviewOffsetY = pet.PreviewOffsetY;
      customizationData.ScaleX = pet.ScaleX;
      customizationData.ScaleY = pet.ScaleY;
      commonData_[UserItemType.Pet].Add(customizationData.id, customizationData);
    }
  }
  private void LoadBackgroundData(CustomizationXML.Background[] backgrounds)
  {
    commonData_.Add(UserItemType.Background, new Dictionary<int, ICustomizationData>());
    foreach (var background in backgrounds)
    {
      var customizationData = new CustomizationBackgroundData();
      customizationData.previewType = PreviewType.Image;
      customizationData.id = background.id;
      customizationData.Name = background.Name;
      // The day file is the tile and the night file is the toggle, with a separate preview image.
      // Houses use the same layout and add offsets and scale.
      customizationData.TileFile = background.DayFile;
      customizationData.TileToggleFile = background.NightFile;
      customizationData.PreviewFile = background.PreviewFile;
      commonData_[UserItemType.Background].Add(customizationData.id, customizationData);
    }
  }
  private void LoadHouseData(CustomizationXML.House[] houses)
  {
    commonData_.Add(UserItemType.House, new Dictionary<int, ICustomizationData>());
    foreach (var house in houses)
    {
      var customizationData = new CustomizationHouseData();
      customizationData.previewType = PreviewType.Image;
      customizationData.id = house.id;
      customizationData.Name = house.Name;
      customizationData.PreviewOffsetX = house.PreviewOffsetX;
      customizationData.PreviewOffsetY = house.PreviewOffsetY;
      customizationData.ScaleX = house.ScaleX;
      customizationData.ScaleY = house.ScaleY;
      customizationData.TileFile = house.DayFile;
      customizationData.TileToggleFile = house.NightFile;
      customizationData.PreviewFile = house.PreviewFile;
      commonData_[UserItemType.House].Add(customizationData.id, customizationData);
    }
  }
  private void LoadDeathAnimationData(CustomizationXML.DeathAnimation[] deathAnimations)
  {
    commonData_.Add(UserItemType.DeathAnimation, new Dictionary<int, ICustomizationData>());
    foreach (var deathAnimation in deathAnimations)
    {
      var customizationData = new CustomizationDeathAnimationData();
      customizationData.previewType = PreviewType.Lwf;
      customizationData.id = deathAnimation.id;
      customizationData.Name = deathAnimation.Name;
      // Only the animation name is stored. The full path depends on a character and is filled in
      // by GetDeathAnimationData.
      customizationData.DeathAnimationName = deathAnimation.DeathAnimationName;
      customizationData.ScaleX = deathAnimation.ScaleX;
      customizationData.ScaleY = deathAnimation.ScaleY;
      commonData_[UserItemType.DeathAnimation].Add(customizationData.id, customizationData);
    }
  }
  private void LoadLobbyIconData(CustomizationXML.LobbyIcon[] lobbyIcons)
  {
    commonData_.Add(UserItemType.LobbyIcon, new Dictionary<int, ICustomizationData>());
    foreach (var lobbyIcon in lobbyIcons)
    {
      var customizationData = new CustomizationLobbyIconData();
      customizationData.previewType = PreviewType.Image;
      customizationData.id = lobbyIcon.id;
      customizationData.Name = lobbyIcon.Name;
      // One file serves as both tile and preview.
      customizationData.TileFile = customizationData.PreviewFile = lobbyIcon.File;
      commonData_[UserItemType.LobbyIcon].Add(customizationData.id, customizationData);
    }
  }
  private void LoadScrollData(CustomizationXML.Scroll[] scrolls)
  {
    commonData_.Add(UserItemType.Scroll, new Dictionary<int, ICustomizationData>());
    foreach (var scroll in scrolls)
    {
      var customizationData = new CustomizationScrollData();
      customizationData.previewType = PreviewType.Image;
      customizationData.id = scroll.id;
      customizationData.Name = scroll.Name;
      customizationData.Role = scroll.Role;
      customizationData.Odds = scroll.Odds;
      customizationData.TileFile = scroll.File;
      customizationData.PreviewFile = scroll.File;
      commonData_[UserItemType.Scroll].Add(customizationData.id, customizationData);
    }
  }

  public override int GetCount(UserItemType type)
  {
    if (commonData_[type] != null)
    {
      return commonData_[type].Count;
    }
    return 0;
  }

  public override CustomizationCharacterData GetCharacterData(int id)
  {
    // Negative ids become 0 except -3, which is looked up unchanged: -1 gives entry 0, while -3
    // stays -3.
    if (id != -3 && id < 0)
    {
      id = 0;
    }

    return (CustomizationCharacterData)commonData_[UserItemType.Character].GetValue(id);
  }

  public override CustomizationBackgroundData GetBackgroundData(int id)
  {
    // Every negative id falls back to entry 0, with no exceptions.
    if (id < 0)
    {
      id = 0;
    }
    return (CustomizationBackgroundData)commonData_[UserItemType.Background].GetValue(id);
  }

  public override CustomizationHouseData GetHouseData(int id)
  {
    if (id != -3 && id < 0)
    {
      id = 0;
    }

    return (CustomizationHouseData)commonData_[UserItemType.House].GetValue(id);
  }

  public override CustomizationPetData GetPetData(int id)
  {

    // Pets keep both -3 and -2; any other negative id, such as -1, becomes 0.
    if (id != -3 && id != -2 && id < 0)
    {
      id = 0;
    }
    return (CustomizationPetData)commonData_[UserItemType.Pet].GetValue(id);
  }

  public override CustomizationDeathAnimationData GetDeathAnimationData(int animId, int characterId)
  {
    // Unlike GetCharacterData, this clamps a characterId of -3 to 0, so the path then uses the
    // folder of character entry 0.
    if (animId < 0)
    {
      animId = 0;
    }

    if (characterId < 0)
    {
      characterId = 0;
    }

    var deathAnimationData = (CustomizationDeathAnimationData)commonData_[UserItemType.DeathAnimation].GetValue(animId);

    // If the animation lookup gives null, null is returned. If only the character lookup gives
    // null, the animation's paths are left as they were.
    if (deathAnimationData != null)
    {
      // if animation is valid, apply specifc character's folder prefix
      var characterData = (CustomizationCharacterData)commonData_[UserItemType.Character].GetValue(characterId);

      if (characterData != null)
      {
        // A character File of "A" and an animation name of "Hang" give "A/Hang" for both tile and
        // preview.
        deathAnimationData.TileFile = deathAnimationData.PreviewFile = characterData.File + "/" + deathAnimationData.DeathAnimationName;
      }
    }

    return deathAnimationData;
  }

  public override CustomizationLobbyIconData GetLobbyIconData(int id)
  {
    if (id < 0)
    {
      id = 0;
    }
    return (CustomizationLobbyIconData)commonData_[UserItemType.LobbyIcon].GetValue(id);
  }

  public override CustomizationScrollData GetScrollData(int id)
  {
    // Scrolls keep -2 but, unlike characters and houses, not -3, so -3 becomes 0.
    if (id < 0 && id != -2)
    {
      id = 0;
    }
    return (CustomizationScrollData)commonData_[UserItemType.Scroll].GetValue(id);
  }
}
