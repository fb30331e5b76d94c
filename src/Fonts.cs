/*
 * Maps short font names to resource paths and loads TextMeshPro font assets from them, falling
 * back to the Arial path for any unknown name.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/****************************
 * How to Add a New SDF Font
 * 
 * 1) Use the Unity3DFontAssetImporterV3 package and add the new TTF and necessary textures to Unity by using the Utilities -> Font Asset Creator
 * 2) Follow the Font Asset Creator package guide to create an SDF font asset
 * 3) Once you have saved your new SDF font asset, drag it in to the Unity project folder in Managed -> Addressables -> SDF Fonts -> MobileSDF
 * NOTE: It must be in the MobileSDF folder to make sure that it uses a material that supports doing things like drop-shadows on the font
 * 4) Add your new font with its key to the _Names dictionary located below
 * ****************************/

public class Fonts
{
    public const string Runcible = "Fonts/Runcible SDF";
    public const string Arial = "Fonts/arial SDF";
    private static readonly Dictionary<string, string> _Names = new Dictionary<string, string>()
    {
        { "Runcible", Runcible},
        { "Arial", Arial}
    };

    /// <summary>
    /// Lookup is case-sensitive: Runcible gives the Runcible path, while runcible gives the Arial
    /// path.
    /// </summary>
    public static string GetPath(string name) => _Names.ContainsKey(name) ? _Names[name] : Arial;

    /// <summary>
    /// Resources.Load returns null when no TMP_FontAsset exists at the path inside a Resources
    /// folder.
    /// </summary>
    public static TMP_FontAsset Load(string path) => Resources.Load<TMP_FontAsset>(path);
    public static TMP_FontAsset LoadByName(string name) => Load(GetPath(name));
}
