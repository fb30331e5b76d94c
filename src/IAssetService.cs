using System;
using System.Collections;
using RSG;
using UnityEngine;

public abstract class IAssetService
{
    public bool isReady { get; set; }
    
    /// <summary>
    /// Dispatched when the service is initalized.
    /// </summary>
    public event System.Action OnInitialized = () => { };

    /// <summary>
    /// Dispatched when an AssetBundle quque as begun downloading an asset.
    /// </summary>
    public event System.Action<string, float> OnAssetBundleDownloadProgress = (a,b) => { };

    /// <summary>
    /// Dispatched when an AssetBundle quque has finished downloading an asset.
    /// </summary>
    public event System.Action<string> OnAssetBundleDownloadCompleted  = (a) => { };
    
    /// <summary>
    /// Dispatched when all the AssetBundle queues have finished downloading.
    /// </summary>
    public event System.Action OnAssetBundleQueueCompleted = () => { };

    public abstract IEnumerator Initialize();

#region From the old IAssetManager
    public abstract Promise<Texture2D> GetTexture2D(string filename, MonoBehaviour context);
    public abstract Promise<Texture2D> GetNativeTexture2D(string filename, MonoBehaviour context);
    public abstract Promise<byte[]> GetBytes(string filename, MonoBehaviour context);
    public abstract Promise<string> GetText(string filename, MonoBehaviour context);
    public abstract Promise<AudioClip> GetAudioClip(string filename, MonoBehaviour context);
    public abstract Promise<LWFData> GetLWFData(string lwfname, MonoBehaviour context);
    public abstract void PurgeTextureCache();
	
    /// <summary>
    /// Called when [initialized]
    /// </summary>
    protected void RaiseOnInitialized()
    {
        OnInitialized();
    }

    /// <summary>
    /// Called when an AssetBundle quque as begun downloading an asset.
    /// </summary>
    protected void RaiseOnAssetBundleDownloadProgress(string bundleName, float progress)
    {
        OnAssetBundleDownloadProgress(bundleName, progress);
    }

    /// <summary>
    /// Called when an AssetBundle quque has finished downloading an asset.
    /// </summary>
    protected void RaiseOnAssetBundleDownloadCompleted(string bundleName)
    {
        OnAssetBundleDownloadCompleted(bundleName);
    }

    /// <summary>
    /// Called when all the AssetBundle queues have finished downloading.
    /// </summary>
    protected void RaiseOnAssetBundleQueueCompleted()
    {
        OnAssetBundleQueueCompleted();
    }
#endregion

}
