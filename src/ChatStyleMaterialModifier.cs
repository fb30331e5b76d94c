/*
 * Gives UI graphics on this object a material copy tinted with a ChatStyle's foreground and
 * outline settings. SetStyle must run before the first GetModifiedMaterial call, which creates and
 * caches the copy. The copy is destroyed together with the component.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatStyleMaterialModifier : MonoBehaviour, IMaterialModifier {
    
    private ChatStyle style_;
    private Material material;

    public void SetStyle(ChatStyle style) {
        style_ = style;
    }
    
    public Material GetModifiedMaterial(Material baseMaterial) {
        if (material == null) {
            material = new Material(baseMaterial);
            material.SetColor("_FaceColor", style_.ForegroundColor);
            if (style_.OutlineEnabled) {
                material.EnableKeyword("OUTLINE_ON");
            }
            material.SetColor("_OutlineColor", style_.OutlineColor);
            material.SetFloat("_OutlineWidth", style_.OutlineWidth);
            material.SetFloat("_OutlineSoftness", style_.OutlineSoftness);
        }
        return material;
    }
    
    private void OnDestroy() {
        Destroy(material);
    }
}
