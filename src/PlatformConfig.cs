/*
 * Holds per-platform settings: the store, asset cache and local asset directories, a
 * local-assets-only flag, native texture extension, audio type and platform.
 */
using UnityEngine;

public class PlatformConfig
{
    public IStore Store;
    public bool LocalAssetsOnly;
    public string AssetCacheDirectory;
    public string LocalAssetDirectory;
    public string NativeTextureExtension;
    public AudioType AudioType;
    public Client.Platform Platform;
}
