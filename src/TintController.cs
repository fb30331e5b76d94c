/*
 * Holds two brand color sets parsed from hex strings in Awake. UpdateTintColors picks a brand,
 * taking the argument or the user service's current brand when it is Unspecified, chooses a main,
 * paper, transparent and reverse color, and applies them by tag to Image and RawImage components,
 * either under a given parent or across the scene. GetBrandTextColor returns a brand text color or
 * white. The color fields hold their defaults until Awake has run, so tinting before then applies
 * those defaults.
 */
using UnityEngine;
using UnityEngine.UI;

public class TintController : MonoBehaviour {

  /// <summary>
  /// Set once in Awake and read by the tinting and text color methods.
  /// </summary>
  private Color TINT_CLASSIC_WOOD;
  private Color TINT_COVEN_WOOD;
  private Color TINT_CLASSIC_PAPER;
  private Color TINT_COVEN_PAPER;
  private Color TINT_CLASSIC_WOOD_TRANSPARENT;
  private Color TINT_COVEN_WOOD_TRANSPARENT;

  private Color DEFAULT_CLASSIC_TEXT_COLOR;
  private Color DEFAULT_COVEN_TEXT_COLOR;

  /// <summary>
  /// Last colors chosen by UpdateTintColors; they are only read inside that call.
  /// </summary>
  private Color brandImageColor            = new Color();
  private Color brandImagePaperColor       = new Color();
  private Color brandImageTransparentColor = new Color();
  private Color brandReverseImageColor     = new Color();

  //-----------------------------------------------------------------------------
  void Awake() {

    TINT_CLASSIC_WOOD = "#FF8800FF".ParseColor();
    TINT_COVEN_WOOD   = "#75FFB3FF".ParseColor();

    TINT_CLASSIC_PAPER = "#DD852CFF".ParseColor();
    TINT_COVEN_PAPER   = "#3F8788FF".ParseColor();

    TINT_CLASSIC_WOOD_TRANSPARENT = "#FF880044".ParseColor();
    TINT_COVEN_WOOD_TRANSPARENT   = "#75FFB344".ParseColor();

    DEFAULT_CLASSIC_TEXT_COLOR = "#FDBF2DFF".ParseColor();
    DEFAULT_COVEN_TEXT_COLOR   = "#35FD91FF".ParseColor();
  }

  //-----------------------------------------------------------------------------
  public void UpdateTintColors(PermissionLevel brand = PermissionLevel.Unspecified, GameObject parent = null) {
    // Unspecified, the parameter default, means "use the user service's current brand".
    PermissionLevel currentBrand = brand == PermissionLevel.Unspecified ? GlobalServiceLocator.UserService.CurrentBrand : brand;

    // Calculate image and text colors
    switch (currentBrand) {
    case PermissionLevel.Classic:
      brandImageColor            = TINT_CLASSIC_WOOD;
      brandImagePaperColor       = TINT_CLASSIC_PAPER;
      brandImageTransparentColor = TINT_CLASSIC_WOOD_TRANSPARENT;
      // The reverse tint is always the other brand's wood color.
      brandReverseImageColor     = TINT_COVEN_WOOD;
      break;
    case PermissionLevel.Coven:
      brandImageColor            = TINT_COVEN_WOOD;
      brandImagePaperColor       = TINT_COVEN_PAPER;
      brandImageTransparentColor = TINT_COVEN_WOOD_TRANSPARENT;
      brandReverseImageColor     = TINT_CLASSIC_WOOD;
      break;
    // Any other brand logs a warning and returns before any tinting, so no tagged image changes.
    default:
      Debug.LogWarningFormat("Current PermissionLevel (Brand) is invalid: {0}", currentBrand);
      return;
    }

    TintImages("GameModeTint", brandImageColor, parent);
    TintImages("GameModePaperTint", brandImagePaperColor, parent);
    TintImages("GameModeReverseTint", brandReverseImageColor, parent);
    // Temp-tagged images get the main brand color; ResetTempTintColors later sets them back to the
    // classic wood color.
    TintImages("GameModeTempTint", brandImageColor, parent);
    TintImages("GameModeSemiTransparentTint", brandImageTransparentColor, parent);
  }

  public void TintImages(string tintTag, Color color, GameObject parent = null) {
    // With a parent, GetComponentsInChildren searches the parent and its active descendants, so
    // inactive children keep their old color.
    if (parent != null) {
      Image[] allImages = parent.GetComponentsInChildren<Image>();
      foreach (Image image in allImages) {
        Image peice = image.GetComponent<Image>();
        if (peice != null && peice.tag == tintTag) {
          peice.color = color;
        }
      }

      RawImage[] allRawImages = parent.GetComponentsInChildren<RawImage>();
      foreach (RawImage image in allRawImages) {
        RawImage peice = image.GetComponent<RawImage>();
        if (peice != null && peice.tag == tintTag) {
          peice.color = color;
        }
      }
    } else {
      // Without a parent, FindGameObjectsWithTag searches the whole scene and returns only active
      // objects.
      GameObject[] allTaggedGameObjects = GameObject.FindGameObjectsWithTag(tintTag);
      if (allTaggedGameObjects != null) {
        foreach (GameObject taggedObject in allTaggedGameObjects) {
          Image peice = taggedObject.GetComponent<Image>();
          // An object that has an Image is not also checked for a RawImage.
          if (peice != null) {
            peice.color = color;
            continue;
          }

          RawImage rawPeice = taggedObject.GetComponent<RawImage>();
          if (rawPeice != null) {
            rawPeice.color = color;
          }
        }
      }
    }
  }

  //-----------------------------------------------------------------------------
  public void ResetTempTintColors(GameObject parent = null) {
    // Resets to the classic wood color whatever the current brand is.
    TintImages("GameModeTempTint", TINT_CLASSIC_WOOD, parent);
  }

  //-----------------------------------------------------------------------------
  public Color GetBrandTextColor(bool overrideDefaultToWhite = false) {
    // An Unspecified brand logs a warning and falls back to Classic.
    PermissionLevel brand = GlobalServiceLocator.UserService.CurrentBrand;
    if (brand == PermissionLevel.Unspecified) {
      Debug.LogWarningFormat("Current PermissionLevel (Brand) is invalid: {0}", GlobalServiceLocator.UserService.CurrentBrand);
      brand = PermissionLevel.Classic;
    }
    return GetBrandTextColor(brand, overrideDefaultToWhite);
  }

  public Color GetBrandTextColor(PermissionLevel brand, bool overrideDefaultToWhite = false) {
    // With the override set, white is returned for every brand.
    Color color = overrideDefaultToWhite ? Color.white : DEFAULT_CLASSIC_TEXT_COLOR;

    // Calculate image and text colors
    switch (brand) {
    case PermissionLevel.Classic:
      break;
    case PermissionLevel.Coven:
      color = overrideDefaultToWhite ? Color.white : DEFAULT_COVEN_TEXT_COLOR;
      break;
    // Any other brand logs a warning and keeps the classic default or white.
    default: {
        Debug.LogWarningFormat("Current PermissionLevel (Brand) is invalid: {0}", GlobalServiceLocator.UserService.CurrentBrand);
        break;
      }
    }

    return color;
  }
}
