/// <summary>
/// Chooses where assets are read from; Auto is 0, so an unset value of this type means automatic
/// selection.
/// </summary>
public enum AssetServiceSource
{
	/// <summary>
	/// Determine the appropriate source automatically.
	/// </summary>
	Auto = 0x00,

	/// <summary>
	/// Get assets from LoadedAssets scriptable object.
	/// </summary>
	LocalAssets = 0x01,

	/// <summary>
	/// Get assets from the StreamingAssets folder.
	/// </summary>
	StreamingAssets = 0x02,

	/// <summary>
	/// Get assets from the remote server.
	/// </summary>
	Remote = 0x03
}
