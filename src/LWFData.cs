using UnityEngine;

/// <summary>
/// A texture paired with raw byte data for one LWF asset.
/// </summary>
public struct LWFData 
{
    public Texture2D Texture;
    public byte[] Data;
}
