/*
 * Reads a PVR header, optional metadata and texture bytes from a byte array through its ByteBlock
 * base. It then builds a Texture2D from the texture bytes in the PVRTC format chosen by
 * PixelFormat1. All the work happens in the constructor, so the fields and the texture are set
 * once it returns.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Convenience class to read into and display a PVR texture. PVR textures are used in branch, non-standard image format for
/// iOS puzzle images. They are packed in groups of four to a file, and are unpacked into four separate Texture2D objects
/// that can then be converted into their proper puzzle square sprites.
/// </summary>
internal class PVRTCTexture : ByteBlock
{
	/// <summary>
	/// Keys 0 to 3 choose 2 or 4 bits per pixel, without or with alpha; the constructor looks up
	/// PixelFormat1 here.
	/// </summary>
	public readonly Dictionary<uint, TextureFormat> PVRTCFormatMap = new Dictionary<uint, TextureFormat>
	{
		{0, TextureFormat.PVRTC_RGB2},
		{1, TextureFormat.PVRTC_RGBA2},
		{2, TextureFormat.PVRTC_RGB4},
		{3, TextureFormat.PVRTC_RGBA4}
	};
	
	/// <summary>
	///     Unsigned int - Version, must be 3
	/// </summary>
	public uint Version;

	/// <summary>
	///     Unsigned int - Flags (reserved)
	/// </summary>
	public uint Flags;

	/// <summary>
	///     Unsigned int - Pixel format (PVRTexturePixelFormat enum) - High bits
	/// </summary>
	public uint PixelFormat1;

	/// <summary>
	///     Unsigned int - Pixel format (PVRTexturePixelFormat enum) - Low bits
	/// </summary>
	public uint PixelFormat2;

	/// <summary>
	///     Unsigned int - Colorspace
	/// </summary>
	public uint ColourSpace;

	/// <summary>
	///     Unsigned int - Channel types (PVRTextureChannelType enum)
	/// </summary>
	public uint ChannelType;

	/// <summary>
	///     Unsigned int - Height of the texture
	/// </summary>
	public uint Height;

	/// <summary>
	///     Unsigned int - Width of the texture
	/// </summary>
	public uint Width;

	/// <summary>
	///     Unsigned int - Depth of the texture - not sure if this is depth, or number of pixels back
	/// </summary>
	public uint Depth;

	/// <summary>
	///     Unsigned int - Number of surfaces references
	/// </summary>
	public uint NumSurfaces;

	/// <summary>
	///     Unsigned int - Number of faces in the texture
	/// </summary>
	public uint NumFaces;

	/// <summary>
	///     Unsigned int - Number of MIP maps defined
	/// </summary>
	public uint MIPMapCount;

	/// <summary>
	///     Unsigned int - Size in bytes of the metadata section
	/// </summary>
	public uint MetaDataSize;

	/// <summary>
	///     metadata
	/// </summary>
	public byte[] MetaData;

	/// <summary>
	///     texture data
	/// </summary>
	public byte[] TextureData;

	public Texture2D texture;

	/// <summary>
	/// Constructor
	/// </summary>
	private PVRTCTexture() { }
	
	public PVRTCTexture(byte[] bytes)
		: base(bytes)
	{
		// The order of these reads must match the header layout, since each field takes the next
		// value from the byte block.
		this.Version = readUint();
		this.Flags = readUint();
		PixelFormat1 = readUint();
		PixelFormat2 = readUint();
		this.ColourSpace = readUint();
		this.ChannelType = readUint();
		this.Height = readUint();
		this.Width = readUint();
		this.Depth = readUint();
		this.NumSurfaces = readUint();
		this.NumFaces = readUint();
		this.MIPMapCount = readUint();
		this.MetaDataSize = readUint();
		// With a metadata size of 0 nothing is read here and MetaData stays null, so TextureData
		// is read straight after the header fields.
		if (this.MetaDataSize > 0)
		{
			this.MetaData = readBytes ((int) MetaDataSize);
		}
		TextureData = readBytes ();

		TextureFormat? format = PVRTCFormatMap.GetValue (PixelFormat1, default(TextureFormat));
		if (format != null)
		{
			// No mipmaps are created, and LoadRawTextureData needs TextureData to hold the bytes
			// that Width, Height and the format call for. Apply then uploads the result to the
			// GPU.
			texture = new Texture2D ((int) Width, (int) Height, format.Value, false);
			texture.LoadRawTextureData (TextureData);
			texture.Apply ();
		}
	}
}
