/*
 * Defines the customization categories and maps each one to the localization key for its GUI
 * heading, with an empty string for categories that have no key.
 */
namespace Customization
{
  public enum CustomizationType : int
  {
    Character = 0,
    Pet = 1,
    House = 2,
    Background = 3,
    LobbyIcon = 4,
    DeathAnimation = 5,
    /// <summary>
    /// Scroll and Name have no explicit values, so they take 6 and 7, following DeathAnimation.
    /// </summary>
    Scroll,
    Name,
  }

  public static class Extensions
  {
    public static string GuiTag(this Customization.CustomizationType customizationType)
    {
      switch (customizationType)
      {
      case CustomizationType.Character:
        return "GUI_CUSTOMIZATION_CHARACTERS";
      case CustomizationType.Pet:
        return "GUI_CUSTOMIZATION_PETS";
      case CustomizationType.House:
        return "GUI_CUSTOMIZATION_HOUSES";
      case CustomizationType.Background:
        return "GUI_CUSTOMIZATION_MAPS";
      case CustomizationType.LobbyIcon:
        return "GUI_CUSTOMIZATION_LOBBY_ICONS";
      case CustomizationType.DeathAnimation:
        return "GUI_CUSTOMIZATION_DEATH";
      }
      return string.Empty;
    }
  }
}
