/*
 * An asset describing how a chat line looks: TextMeshPro font, size, colors, separator, bold and
 * italic, plus distance-field outline and underlay settings. BasicChatListItem reads the font,
 * color and separator fields directly. ActiveMaterial lazily builds a copy of Material with the
 * dilate, outline and underlay values written into TextMeshPro shader properties.
 */
using UnityEngine;
using TMPro;

[System.Serializable]
[CreateAssetMenu()]
public class ChatStyle : ScriptableObject {
    
    [Header("Font Face")]
    public int FontSize = 26;
    public TMP_FontAsset Font;
    public Material Material;
    
    public Color ForegroundColor = Color.white;
    public Color SenderColor = Color.white;
    /// <summary>
    /// The default is fully transparent, so the item background stays invisible unless a style
    /// gives it alpha.
    /// </summary>
    public Color BackgroundColor = new Color(0f, 0f, 0f, 0f);

    /// <summary>
    /// The separator sits between sender and text, inside the sender's color span.
    /// </summary>
    public string Separator = ": ";
    
    public bool Bold = false;
    public bool Italics;

    [Range(-1f, 1f)]
    public float Dialate;

    [Header("Outline")]
    public bool OutlineEnabled = false;
    public Color OutlineColor = Color.black;
    [Range(0f, 1f)]
    public float OutlineWidth;
    [Range(0f, 1f)]
    public float OutlineSoftness;

    [Header("Underlay")]
    public bool UnderlayEnabled = false;
    public Color UnderlayColor = new Color(0f, 0f, 0f, 0.5f);
    /// <summary>
    /// ActiveMaterial decides on underlay from UnderlayType alone; None leaves underlay off.
    /// </summary>
    public FontUnderlayType UnderlayType = FontUnderlayType.None;
    [Range(-1f, 1f)]
    public float UnderlayOffsetX;
    [Range(-1f, 1f)]
    public float UnderlayOffsetY;
    [Range(-1f, 1f)]
    public float UnderlayDialate;
    [Range(0f, 1f)]
    public float UnderlaySoftness;

    public enum FontUnderlayType {
        None,
        Normal,
        Inner
    }
    
    private Material activeMaterial_;
    public Material ActiveMaterial {
        get {
            // The material is built once on first access and cached, so later field edits do not
            // reach it. Material must be assigned, because it is the source of the copy.
            if (activeMaterial_ == null) {
                activeMaterial_ = new Material(Material);
                activeMaterial_.SetFloat("_FaceDilate", Dialate);
                // Outline values are written only when outline is enabled; otherwise the copy
                // keeps the source material's values.
                if (OutlineEnabled) {
                    activeMaterial_.EnableKeyword("OUTLINE_ON");
                    activeMaterial_.SetColor("_OutlineColor", OutlineColor);
                    activeMaterial_.SetFloat("_OutlineWidth", OutlineWidth);
                    activeMaterial_.SetFloat("_OutlineSoftness", OutlineSoftness);
                }
                if (UnderlayType != FontUnderlayType.None) {
                    // Normal and Inner enable different keywords but write the same color, offset,
                    // dilate and softness properties.
                    if (UnderlayType == FontUnderlayType.Normal) {
                        activeMaterial_.EnableKeyword("UNDERLAY_ON");
                    } 
                    else if (UnderlayType == FontUnderlayType.Inner) {
                        activeMaterial_.EnableKeyword("UNDERLAY_INNER");
                    }
                    activeMaterial_.SetColor("_UnderlayColor", UnderlayColor);
                    activeMaterial_.SetFloat("_UnderlayOffsetX", UnderlayOffsetX);
                    activeMaterial_.SetFloat("_UnderlayOffsetY", UnderlayOffsetY);
                    activeMaterial_.SetFloat("_UnderlayDilate", UnderlayDialate);
                    activeMaterial_.SetFloat("_UnderlaySoftness", UnderlaySoftness);
                }
            }
            return activeMaterial_;
        }
    }
}
