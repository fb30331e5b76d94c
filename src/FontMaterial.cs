/*
 * Wraps the material of a TextMeshPro UI text so callers can switch shader keywords and read or
 * write shader properties by name. The base class only captures the material; the subclass maps
 * keywords and underscore-prefixed properties, each getter and setter going straight to the
 * material with nothing cached, so a change takes effect on the next render of that text.
 */
using UnityEngine;
using TMPro;

public class FontMaterial
{
    /// <summary>
    /// Shared by every accessor in subclasses; it is captured once, so a material assigned to the
    /// text afterwards is not seen here.
    /// </summary>
    protected Material material_;

    public FontMaterial(TextMeshProUGUI materialGui)
    {
        // fontMaterial gives this text its own material instance, so edits here affect only this
        // text and not others sharing the font's material.
        material_ = materialGui.fontMaterial;
    }
}

/// <summary>
/// Each property name must match the shader's property or keyword name exactly; the accessors add
/// no checks or conversions.
/// </summary>
public class SdfMobileFontMaterial : FontMaterial
{
    public SdfMobileFontMaterial(TextMeshProUGUI materialGui) : base(materialGui)
    {

    }

    /// <summary>
    /// Enabling a keyword switches the shader variant used by this material instance.
    /// </summary>
    public bool OUTLINE_ON
    {
        get
        {
            // Keyword state lives on the material, so this reads what the setter last wrote or
            // what the material already had.
            return material_.IsKeywordEnabled("OUTLINE_ON");
        }

        set
        {
            if (value)
                material_.EnableKeyword("OUTLINE_ON");
            else
                material_.DisableKeyword("OUTLINE_ON");
        }
    }

    public bool UNDERLAY_ON
    {
        get
        {
            return material_.IsKeywordEnabled("UNDERLAY_ON");
        }

        set
        {
            // UNDERLAY_ON and UNDERLAY_INNER are kept exclusive: turning one on turns the other
            // off, while turning one off leaves the other alone, so both may end up off. Setting
            // UNDERLAY_ON true after UNDERLAY_INNER true leaves only UNDERLAY_ON.
            if (value)
            {
                material_.DisableKeyword("UNDERLAY_INNER");
                material_.EnableKeyword("UNDERLAY_ON");
            }
            else
                material_.DisableKeyword("UNDERLAY_ON");
        }
    }

    public bool UNDERLAY_INNER
    {
        get
        {
            return material_.IsKeywordEnabled("UNDERLAY_INNER");
        }

        set
        {
            // Mirror of UNDERLAY_ON's setter, with the two keywords swapped.
            if (value)
            {
                material_.DisableKeyword("UNDERLAY_ON");
                material_.EnableKeyword("UNDERLAY_INNER");
            }
            else
                material_.DisableKeyword("UNDERLAY_INNER");
        }
    }

    /// <summary>
    /// Reading returns the color currently stored on this instance, not the font asset's original.
    /// </summary>
    public Color FaceColor
    {
        get
        {
            return material_.GetColor("_FaceColor");
        }

        set
        {
            material_.SetColor("_FaceColor", value);
        }
    }

    public float FaceDilate
    {
        get
        {
            return material_.GetFloat("_FaceDilate");
        }

        set
        {
            material_.SetFloat("_FaceDilate", value);
        }
    }

    public Color OutlineColor
    {
        get { return material_.GetColor("_OutlineColor"); }
        set { material_.SetColor("_OutlineColor", value); }
    }

    public float OutlineWidth
    {
        get { return material_.GetFloat("_OutlineWidth"); }
        set { material_.SetFloat("_OutlineWidth", value); }
    }

    public float OutlineSoftness
    {
        get
        {
            return material_.GetFloat("_OutlineSoftness");
        }

        set
        {
            material_.SetFloat("_OutlineSoftness", value);
        }
    }

    public Color UnderlayColor
    {
        get { return material_.GetColor("_UnderlayColor"); }
        set { material_.SetColor("_UnderlayColor", value); }
    }

    /// <summary>
    /// Underlay offsets are separate floats per axis, so moving the shadow diagonally takes two
    /// writes.
    /// </summary>
    public float UnderlayOffsetX
    {
        get { return material_.GetFloat("_UnderlayOffsetX"); ; }
        set { material_.SetFloat("_UnderlayOffsetX", value); }
    }

    public float UnderlayOffsetY
    {
        get { return material_.GetFloat("_UnderlayOffsetY"); ; }
        set { material_.SetFloat("_UnderlayOffsetY", value); }
    }

    public float UnderlayDilate
    {
        get { return material_.GetFloat("_UnderlayDilate"); }
        set { material_.SetFloat("_UnderlayDilate", value); }
    }

    public float UnderlaySoftness
    {
        get { return material_.GetFloat("_UnderlaySoftness"); }

        set
        {
            material_.SetFloat("_UnderlaySoftness", value);
        }
    }

    public float WeightNormal
    {
        get { return material_.GetFloat("_WeightNormal"); }
        set { material_.SetFloat("_WeightNormal", value); }
    }

    public float WeightBold
    {
        get { return material_.GetFloat("_WeightBold"); }
        set { material_.SetFloat("_WeightBold", value); }
    }

    public float ShaderFlags
    {
        get
        {
            return material_.GetFloat("_ShaderFlags");
        }

        set
        {
            material_.SetFloat("_ShaderFlags", value);
        }
    }

    public float ScaleRatioA
    {
        get
        {
            return material_.GetFloat("_ScaleRatioA");
        }

        set
        {
            material_.SetFloat("_ScaleRatioA", value);
        }
    }

    public float ScaleRatioB
    {
        get
        {
            return material_.GetFloat("_ScaleRatioB");
        }

        set
        {
            material_.SetFloat("_ScaleRatioB", value);
        }
    }

    public float ScaleRatioC
    {
        get
        {
            return material_.GetFloat("_ScaleRatioC");
        }

        set
        {
            material_.SetFloat("_ScaleRatioC", value);
        }
    }

    public float MainTex
    {
        get
        {
            return material_.GetFloat("_MainTex");
        }

        set
        {
            material_.SetFloat("_MainTex", value);
        }
    }

    public float TextureWidth
    {
        get { return material_.GetFloat("_TextureWidth"); }
        set { material_.SetFloat("_TextureWidth", value); }
    }

    public float TextureHeight
    {
        get { return material_.GetFloat("_TextureHeight"); }
        set { material_.SetFloat("_TextureHeight", value); }
    }

    public float GradientScale
    {
        get { return material_.GetFloat("_GradientScale"); }
        set { material_.SetFloat("_GradientScale", value); }
    }

    public float ScaleX
    {
        get { return material_.GetFloat("_ScaleX"); }
        set { material_.SetFloat("_ScaleX", value); }
    }

    public float ScaleY
    {
        get { return material_.GetFloat("_ScaleY"); }
        set { material_.SetFloat("_ScaleY", value); }
    }

    public float PerspectiveFilter
    {
        get { return material_.GetFloat("_PerspectiveFilter"); }
        set { material_.SetFloat("_PerspectiveFilter", value); }
    }

    public float VertexOffsetX
    {
        get { return material_.GetFloat("_VertexOffsetX"); }
        set { material_.SetFloat("_VertexOffsetX", value); }
    }

    public float VertexOffsetY
    {
        get { return material_.GetFloat("_VertexOffsetY"); }
        set
        {
            material_.SetFloat("_VertexOffsetY", value);
        }
    }

    public float[] ClipRect
    {
        get { Vector4 v = material_.GetVector("_ClipRect"); return new float[] { v.x, v.y, v.z, v.w }; }
        set { material_.SetVector("_ClipRect", new Vector4(value[0], value[1], value[2], value[3])); }
    }

    /// <summary>
    /// Mask softness is split by axis as well, each a single float on the material.
    /// </summary>
    public float MaskSoftnessX
    {
        get { return material_.GetFloat("_MaskSoftnessX"); }
        set { material_.SetFloat("_MaskSoftnessX", value); }
    }

    public float MaskSoftnessY
    {
        get { return material_.GetFloat("_MaskSoftnessY"); }
        set { material_.SetFloat("_MaskSoftnessY", value); }
    }

    /// <summary>
    /// Stencil settings are stored as floats holding Unity rendering enum values; for example 8 is
    /// CompareFunction.Always.
    /// </summary>
    public float StencilComp
    {
        get
        {
            return material_.GetFloat("_StencilComp");
        }

        set
        {
            material_.SetFloat("_StencilComp", value);
        }
    }

    /// <summary>
    /// The stencil reference value, compared against the buffer using the StencilComp function and
    /// masked by StencilReadMask.
    /// </summary>
    public float Stencil
    {
        get
        {
            return material_.GetFloat("_Stencil");
        }

        set
        {
            material_.SetFloat("_Stencil", value);
        }
    }

    /// <summary>
    /// Holds a StencilOp value as a float; 0 is Keep.
    /// </summary>
    public float StencilOp
    {
        get { return material_.GetFloat("_StencilOp"); }
        set { material_.SetFloat("_StencilOp", value); }
    }

    /// <summary>
    /// Masks are bit patterns from 0 to 255 stored as floats; 255 affects every stencil bit.
    /// </summary>
    public float StencilWriteMask
    {
        get { return material_.GetFloat("_StencilWriteMask"); }
        set { material_.SetFloat("_StencilWriteMask", value); }
    }

    public float StencilReadMask
    {
        get { return material_.GetFloat("_StencilReadMask"); }
        set { material_.SetFloat("_StencilReadMask", value); }
    }

    /// <summary>
    /// A ColorWriteMask as a float: 15 writes red, green, blue and alpha, and 0 writes none.
    /// </summary>
    public float ColorMask
    {
        get { return material_.GetFloat("_ColorMask"); }
        set { material_.SetFloat("_ColorMask", value); }
    }
}
