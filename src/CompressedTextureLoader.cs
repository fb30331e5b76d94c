/*
 * Turns raw DDS or KTX file bytes into Unity textures. ByteBlock holds the bytes with a read
 * cursor, each format class reads its header fields in file order from its constructor and uploads
 * the remaining bytes, and CompressedTextureBuilder picks the class from the file extension and
 * returns its texture. Because fields are read sequentially, the order of reads in the
 * constructors must match the file layout.
 */
using UnityEngine;

using System;

//! Used to new a byte array and have an internal idx for deconstructing.
//! I wanted to make the byte buffer hold an internal idx
//! and write functions to readUint, readChars, aria
class ByteBlock
{
	protected ByteBlock(){}	//privatize the default ctor

	public ByteBlock(byte[] bytes)
	{
		this.bytes = bytes;
	}

	/// <summary>
	/// BitConverter reads in the host's byte order, and an index within 4 bytes of the end throws
	/// rather than returning a partial value; each call advances the cursor by 4.
	/// </summary>
	protected uint readUint()
	{
		uint val = BitConverter.ToUInt32(bytes, readIdx);
		readIdx += 4;
		return val;
	}

	protected char[] readChars(int nChars)
	{
		char[] val = new char[nChars];
		// Each byte becomes one char, so four bytes give a four-character code such as DXT5.
		for(int i=0; i<nChars; i++) { val[i] = (char)bytes[readIdx++]; }
		return val;
	}

	//null uses all unprocessed bytes
	protected byte[] readBytes(int? nBytes = null)
	{
		// A null count takes everything from the cursor to the end; a count past the end makes
		// BlockCopy throw.
		if(nBytes == null) nBytes = bytes.Length - readIdx;
		byte[] val = new byte[nBytes.Value];
		System.Buffer.BlockCopy(bytes, readIdx, val, 0, nBytes.Value);
		readIdx += nBytes.Value;
		return val;
	}

	protected byte[] bytes;
	protected int readIdx;
}

class CompressedTextureBuilder
{
	private CompressedTextureBuilder(){}	//privatize the default ctor

	/// <summary>
	/// The extension is compared exactly, so it needs its leading dot and lower case; any other
	/// value returns null.
	/// </summary>
	public static Texture2D GetTexture2D(byte[] bytes, string ext)
	{
		Texture2D data = null;
		if(ext == ".pvr") data = new PVRTCTexture(bytes).texture;
		else if(ext == ".dds") data = new DDSTexture(bytes).texture;
		else if(ext == ".ktx") data = new KTXTexture(bytes).texture;

		return data;
	}
}


//This is for Directx textures (DXT)
class DDSTexture : ByteBlock
{
	private DDSTexture(){}	//privatize the default ctor

	/// <summary>
	/// Header layout consumed here: 4 bytes at offset 0, seven uints to offset 32, 44 reserved
	/// bytes to 76, the 32-byte pixel format to 108 and five caps values to 128, where TextureData
	/// begins.
	/// </summary>
	public DDSTexture(byte[] bytes) : base(bytes)
	{
		ddsHeaderHint = readUint();
		dwSize = readUint ();
		dwFlags = readUint ();
		dwHeight = readUint ();
		dwWidth = readUint ();
		dwPitchOrLinearSize = readUint ();
		dwDepth = readUint ();
		dwMipMapCount = readUint ();
		dwReserved1 = readBytes(44);

		pf_dwSize = readUint();
		pf_dwFlags = readUint();
		pf_fourCC = readChars(4);
		pf_dwRGBBitCount = readUint();
		pf_dwRBitMask = readUint();
		pf_dwGBitMask = readUint();
		pf_dwBBitMask = readUint();
		pf_dwABitMask = readUint();

		dwCaps = readUint();
		dwCaps2 = readUint();
		dwCaps3 = readUint();
		dwCaps4 = readUint();
		dwReserved2 =  readUint();

		TextureData = readBytes();

		// Only DXT1 and DXT5 produce a texture, created without mipmaps; any other code leaves
		// texture null, and the builder returns null.
		string fourCC = new string(pf_fourCC);
		if (fourCC == "DXT1") 
		{
			texture = new Texture2D((int)dwWidth, (int)dwHeight, TextureFormat.DXT1, false);
		} 
		else if (fourCC == "DXT5") 
		{
			texture = new Texture2D((int)dwWidth, (int)dwHeight, TextureFormat.DXT5, false);
		} 

		//Failure Check
		if(texture)
		{
			// The raw data is sized by format: a 256x256 DXT1 image is 64x64 blocks of 8 bytes,
			// 32768 bytes, while DXT5 uses 16-byte blocks, 65536 bytes.
			texture.LoadRawTextureData(TextureData);
			texture.Apply();
		}
	}

	//DDS_HEADER

	//hope this isnt platform specific
	public uint ddsHeaderHint;

	public uint dwSize;	//same as a D3DX struct value.. some functions use this
	public uint dwFlags;	//same as a D3DX struct value.. this one is not used
	public uint dwHeight;
	public uint dwWidth;
	public uint dwPitchOrLinearSize;	//what multiplies by how many rows
	public uint dwDepth;
	public uint dwMipMapCount;
	public byte[] dwReserved1;	//byte 11

	//DDS_PIXELFORMAT is the second 32 byte structure
	public uint pf_dwSize;
	public uint pf_dwFlags;
	public char[] pf_fourCC;	//bytes 20
	public uint pf_dwRGBBitCount;
	public uint pf_dwRBitMask;
	public uint pf_dwGBitMask;
	public uint pf_dwBBitMask;
	public uint pf_dwABitMask;

	//caps
	public uint dwCaps;
	public uint dwCaps2;
	public uint dwCaps3;
	public uint dwCaps4;
	public uint dwReserved2;

	public byte[] TextureData;

	public Texture2D texture;
}

//This class creates an output that will be used by OpenGL.
//It can be confirmed with komodo by using glTexParameteri(target, GL_GENERATE_MIPMAP, GL_TRUE); or (target, GL_GENERATE_MIPMAP_HINT, GL_TRUE);
class KTXTexture : ByteBlock
{
	private KTXTexture(){}	//privatize the default ctor

	/// <summary>
	/// Header layout consumed here: a 12-byte identifier, thirteen uints ending at offset 64, then
	/// bytesOfKeyValueData bytes of metadata, one imageSize uint and the remaining bytes as
	/// TextureData; with 32 bytes of metadata, imageSize sits at 96 and the data starts at 100.
	/// </summary>
	public KTXTexture(byte[] bytes) : base(bytes)
	{
		//Heading
		FileIdentifier = readBytes(12);

		//KTX_HEADER
		// Ignore the ABGR / RGBA priority of the data since 0x04030201 and KTX_ENDIAN are unequal - verify if you are using the wrong value
		endianness = readUint();
        glType = readUint();
        glTypeSize = readUint();
        glFormat = readUint();
        glInternalFormat = readUint();
        glBaseInternalFormat = readUint();
        pixelWidth = readUint();
        pixelHeight = readUint();
        pixelDepth = readUint();
        numberOfArrayElements = readUint();
        numberOfFaces = readUint();
        numberOfMipmapLevels = readUint();
        bytesOfKeyValueData = readUint();

		// The length must not exceed the bytes left after the header, or the copy in readBytes
		// throws.
		MetaData = readBytes((int)bytesOfKeyValueData);

        imageSize = readUint();
		// imageSize is read to move the cursor past it; TextureData is every byte that follows.
		TextureData = readBytes();

		// The format is always ETC2_RGB with no mipmaps, regardless of glInternalFormat; a 256x256
		// image takes 64x64 blocks of 8 bytes, 32768 bytes.
		var texture = new Texture2D((int)pixelWidth, (int)pixelHeight, TextureFormat.ETC2_RGB, false);
		texture.LoadRawTextureData(TextureData);

		texture.Apply();

		this.texture = texture;
	}

	//Texture2D data
	public Texture2D texture;

    // The values in the 12-byte identifier are chosen so that they are unlikely to occur in the file name of any commonly used file type, since the identifier is used to support file typing. This has the following benefits:
    //     It makes it easy for common file system utilities that display the first few bytes of a file to identify the file type.
    //     It makes it easy for viewers in text editors to identify the type correctly.
    //     It makes it unlikely that the file type check will indicate the wrong file type.
    //
    // Changes between the file type of version number 11 and version number 12 were made to improve the effectiveness of the identifier.
    //
    // Note
    // 
    // Applications should use both UTF-8 and non-UTF-8 tests to determine if a file is in KTX format.
    // non-UTF-8 test for KTX file format
    // Note
    // 
    // Each person reading the bytes of the header must make their own check of the endianness value to determine the endianness.
	public byte[] FileIdentifier;	//byte 12

    // KTX files need to specify the endianness of their data for the same reasons other binary formats need to. They must specify the endianness by having the first four bytes of the header always be ABGR (in the byte ordering of the machine writing the file). When reading the file, the reader checks the endianness value.
    //
    // If the endianness check fails, either the file is not a KTX file or the reader's implementation is flawed.
    //
    // If the check succeeds, then there are two possible cases.
    //
    // If they have the value 04030201, the endianness of the file and the reader match.
    //
    // If the value is 01020304, the endianness do not match and the reader must endian convert all the UInt32s of the header except for the identifier field above.
	public uint endianness;	//byte 16


	//The entire texture will have this type - a texture can have multiple types, but openGl can only handle one texture type at a time
	//A reasonable standard is uint, but this can be an enum cast to uint or even a cast from another standard type format where the type standard is predefined	//KTX_HEADER starts
    public uint glType;	//byte 20
    public uint glTypeSize;
    public uint glFormat;
    public uint glInternalFormat;	//byte 32
    public uint glBaseInternalFormat;

    public uint pixelWidth;
    public uint pixelHeight;
    public uint pixelDepth;	//byte 48
    public uint numberOfArrayElements;
    public uint numberOfFaces;	//cubemaps = 6
    public uint numberOfMipmapLevels;
    public uint bytesOfKeyValueData;	//byte 64


	//meta data is arbitrary - can be readBytes here, must ADD this size - it is stating that we go up to X meta data
	public byte[] MetaData;

    public uint imageSize;
	public byte[] TextureData;	//last element
}
