/*
 * Fetches game assets from a remote root URL, keeps an on-disk cache keyed by content hash, and
 * returns results as promises. Initialize must run first: it compares the local and remote
 * manifest-info hashes, downloads the manifest again when they differ or either is missing, then
 * loads the manifest and the local cache index into two dictionaries. Each Get method creates a
 * promise and starts GetFile as a coroutine on the caller's MonoBehaviour. GetFile reads from a
 * local asset folder, from the cache when the cached hash matches the manifest, or from the web,
 * and it saves web downloads and updates the cache index. Textures and byte arrays are also held
 * in weak in-memory caches, and concurrent requests for one name share a queue of waiting
 * promises.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using RSG;
using UnityEngine;
using UnityEngine.Networking;

public class AssetService : IAssetService
{
    private BMG.IServiceLogger Logger;
    private SharedInfoProfile profile_;
    private PlatformConfig platformConfig_;
    /// <summary>
    /// Remote base URL. The constructor normalizes it to end in exactly one slash, so filenames can
    /// be appended directly.
    /// </summary>
    private string assetRoot_;

    private const string MANIFEST_DATA_FILE = "AssetManifest.dat";
    private const string MANIFEST_INFO_FILE = "AssetManifest.info";
    private const string CACHE_DATA_FILE = "AssetCache.dat";

    /// <summary>
    /// Maps each filename to its entry from the latest downloaded manifest. An entry's hash is what
    /// a cached copy must match to count as fresh, and only files listed here are written to the
    /// disk cache.
    /// </summary>
    private Dictionary<string, ManifestEntry> remoteManifestData_ = new Dictionary<string, ManifestEntry>();
    /// <summary>
    /// Maps each filename to the hash of the copy already written to the cache directory. It is
    /// loaded from the cache index file and rewritten by SetCacheData.
    /// </summary>
    private Dictionary<string, ManifestEntry> localCacheData_ = new Dictionary<string, ManifestEntry>();

    /// <summary>
    /// Each processor turns a finished download handler into the requested type. The texture and
    /// audio processors cast to a concrete handler, so they must be paired with a
    /// DownloadHandlerTexture or a DownloadHandlerAudioClip; any other handler makes the cast throw
    /// InvalidCastException.
    /// </summary>
    private Func<DownloadHandler, Texture2D> Texture2DProcessor = handler => ((DownloadHandlerTexture)handler).texture;
    private Func<DownloadHandler, byte[]> BytesProcessor = handler => handler.data;
    private Func<DownloadHandler, string> TextProcessor = handler => handler.text;
    private Func<DownloadHandler, AudioClip> AudioClipProcessor = handler => ((DownloadHandlerAudioClip)handler).audioClip;

    /// <summary>
    /// Weak references let loaded textures be collected when nothing else holds them. A collected
    /// or destroyed entry reads as a miss in IsTextureCached and is replaced on the next load.
    /// </summary>
    private Dictionary<string, WeakReference> textureCache_ = new Dictionary<string, WeakReference>();
    /// <summary>
    /// Holds the promises waiting on a texture load, keyed by cache key. A key is present only
    /// while a load is in flight, and its list is resolved or rejected as a whole and then removed.
    /// </summary>
    private Dictionary<string, List<Promise<Texture2D>>> textureQueue_ = new Dictionary<string, List<Promise<Texture2D>>>();
    private Dictionary<string, WeakReference> dataCache_ = new Dictionary<string, WeakReference>();
    /// <summary>
    /// Uses the same weak cache and waiting-promise scheme as the texture fields, for the raw byte
    /// arrays returned by GetBytes.
    /// </summary>
    private Dictionary<string, List<Promise<byte[]>>> dataQueue_ = new Dictionary<string, List<Promise<byte[]>>>();

    public AssetService(SharedInfoProfile profile, PlatformConfig platformConfig, BMG.IServiceLogger logger)
    {
        Logger = logger;
        profile_ = profile;
        platformConfig_ = platformConfig;
        // For example, "cdn/assets" and "cdn/assets/" both become "cdn/assets/".
        assetRoot_ = profile.AssetURL.TrimEnd('/') + '/';
        // The profile's debug flag switches logging for this service on or off.
        logger.IsEnabled = profile.AssetDebugEnabled;
    }

    /// <summary>
    /// Coroutine that must complete before any Get call relies on cache freshness, because
    /// IsFreshlyCached reads both dictionaries it fills. Each load step invokes its callback only
    /// on success, so a failed load leaves its variables null or its dictionary empty rather than
    /// throwing. The dictionary Add calls throw if a manifest lists one filename twice.
    /// </summary>
    public override IEnumerator Initialize()
    {
        string remoteInfoHash = null;
        string remoteInfoText = null;
        string localInfoHash = null;
        string localManifestInfoFile = Path.Combine(platformConfig_.AssetCacheDirectory, MANIFEST_INFO_FILE);
        string localManifestInfoURL = "file://" + platformConfig_.AssetCacheDirectory.TrimEnd('/', '\\') + '/' + MANIFEST_INFO_FILE;
        string remoteManifestInfoURL = assetRoot_.TrimEnd('/') + '/' + MANIFEST_INFO_FILE;
        string localManifestFile = Path.Combine(platformConfig_.AssetCacheDirectory, MANIFEST_DATA_FILE);
        string localManifestURL = "file://" + platformConfig_.AssetCacheDirectory.TrimEnd('/', '\\') + '/' + MANIFEST_DATA_FILE;
        string remoteManifestURL = assetRoot_.TrimEnd('/') + '/' + MANIFEST_DATA_FILE;
        string localCacheFile = Path.Combine(platformConfig_.AssetCacheDirectory, CACHE_DATA_FILE);
        string localCacheURL = "file://" + localCacheFile;

        // The local info hash stays null when this file is absent or empty, which forces a
        // manifest download below.
        if (File.Exists(localManifestInfoFile))
        {
            yield return LoadTextFile(localManifestInfoURL, text =>
            {
                if (!string.IsNullOrEmpty(text))
                {
                    ManifestInfo info = JsonUtility.FromJson<ManifestInfo>(text);
                    localInfoHash = info.hash;
                    Logger.LogFormat("Local {0} Loaded from {1}. Hash = {2} .", new object[] { MANIFEST_INFO_FILE, localManifestInfoURL, localInfoHash });
                }
            });
        }
        else
        {
            Logger.LogFormat("Local {0} does not exist.", new object[] { MANIFEST_INFO_FILE });
        }

        // The raw remote text is kept so that it can be written to disk only after the manifest it
        // describes has been saved.
        yield return LoadTextFile(remoteManifestInfoURL, text =>
        {
            if (!string.IsNullOrEmpty(text))
            {
                remoteInfoText = text;
                ManifestInfo info = JsonUtility.FromJson<ManifestInfo>(text);
                remoteInfoHash = info.hash;
                Logger.LogFormat("Remote {0} Loaded from <b>{1}</b>. Hash = <b>{2}</b>.", new object[] { MANIFEST_INFO_FILE, remoteManifestInfoURL, remoteInfoHash });
            }
            else
            {
                Logger.LogFormat("<color=red>Failed</color> to load {0} from <b>{1}</b>.", new object[] { MANIFEST_INFO_FILE, remoteManifestInfoURL });
            }
        });

        // Downloads when the remote hash is unknown because its request failed, when there is no
        // local hash, or when the two differ. When both hashes are non-empty and equal, the
        // existing local manifest is reused.
        if (string.IsNullOrEmpty(remoteInfoHash) || string.IsNullOrEmpty(localInfoHash) || localInfoHash != remoteInfoHash)
        {
            // The info file is written in the onSaved callback, after the manifest bytes. If the
            // manifest download fails, nothing is saved and the old local hash stays, so the next
            // run sees a mismatch and retries. Writing the info file first would mark a stale
            // manifest as current.
            yield return DownloadFile(remoteManifestURL, localManifestFile, () =>
            {
                if (remoteInfoText != null)
                {
                    SaveFile(localManifestInfoFile, Encoding.UTF8.GetBytes(remoteInfoText));
                }
            });
            Logger.LogFormat("Manifest download required. Downloaded <b>{0}</b>", new object[] { remoteManifestURL });
        }

        // The manifest is always read from the local copy, whether fresh or reused. If that copy
        // is missing or empty, remoteManifestData_ stays empty, so no file counts as freshly
        // cached and none is written to the cache.
        yield return LoadTextFile(localManifestURL, text =>
        {
            if (!string.IsNullOrEmpty(text))
            {
                Logger.LogFormat("Loaded AssetManifest from <b>{0}</b>", new object[] { localManifestURL });
                Manifest manifest = JsonUtility.FromJson<Manifest>(text);
                foreach (ManifestEntry entry in manifest.files)
                {
                    remoteManifestData_.Add(entry.filename, entry);
                }
            }
            else
            {
                Logger.LogFormat("<color=red>Failed</color> to load AssetManifest from <b>{0}</b>", new object[] { localManifestURL });
            }
        });

        // Without a cache index, every file is treated as uncached and fetched from the web.
        if (File.Exists(localCacheFile))
        {
            yield return LoadTextFile(localCacheURL, text =>
            {
                Logger.LogFormat("Loaded AssetCache data from <b>{0}</b>", new object[] { localCacheURL });
                Manifest manifest = JsonUtility.FromJson<Manifest>(text);
                foreach (ManifestEntry entry in manifest.files)
                {
                    localCacheData_.Add(entry.filename, entry);
                }
            });
        }
        else
        {
            Logger.LogFormat("No local {0} file found in {1}. Starting fresh", new object[] { CACHE_DATA_FILE, localCacheFile });
        }
    }

    /// <summary>
    /// Returns a promise for a texture by name. A live weak-cache entry resolves it at once.
    /// Otherwise the promise joins the filename's waiting list and a download coroutine starts with
    /// a texture handler. The first download to finish resolves, or on failure rejects, every
    /// promise in that list and then removes the list. A null or empty name rejects with
    /// ArgumentNullException. The context only hosts the coroutine.
    /// </summary>
    public override Promise<Texture2D> GetTexture2D(string filename, MonoBehaviour context)
    {
        Promise<Texture2D> result = new Promise<Texture2D>();
        // The download promise is internal. Callers see only result, which is settled through the
        // waiting list.
        Promise<Texture2D> download = new Promise<Texture2D>();
        download.Then(tex =>
        {
            // A live existing entry is kept rather than overwritten, so earlier callers and later
            // cache hits share one texture object.
            if (!textureCache_.ContainsKey(filename))
            {
                textureCache_.Add(filename, new WeakReference(tex));
            }
            else if (!textureCache_[filename].IsAlive)
            {
                textureCache_[filename] = new WeakReference(tex);
            }
            if (textureQueue_.ContainsKey(filename))
            {
                foreach (Promise<Texture2D> waiting in textureQueue_[filename])
                {
                    waiting.Resolve(tex);
                }
                textureQueue_.Remove(filename);
            }
        }).Catch(e =>
        {
            if (textureQueue_.ContainsKey(filename))
            {
                foreach (Promise<Texture2D> waiting in textureQueue_[filename])
                {
                    waiting.Reject(new Exception(string.Format("Failed to load texture {0} ({1})", filename, e.Message)));
                }
                textureQueue_.Remove(filename);
            }
        });

        if (!string.IsNullOrEmpty(filename))
        {
            if (IsTextureCached(filename))
            {
                Logger.LogFormat("Cache hit! {0}", new object[] { filename });
                result.Resolve((Texture2D)textureCache_[filename].Target);
            }
            else
            {
                if (textureQueue_.ContainsKey(filename))
                {
                    textureQueue_[filename].Add(result);
                }
                else
                {
                    textureQueue_.Add(filename, new List<Promise<Texture2D>>());
                    textureQueue_[filename].Add(result);
                }
                context.StartCoroutine(GetFile(filename, download, new DownloadHandlerTexture(), Texture2DProcessor));
            }
        }
        else
        {
            result.Reject(new ArgumentNullException("filename", "Filename cannot be empty"));
        }
        return result;
    }

    /// <summary>
    /// Loads a platform-specific pre-encoded texture in place of the named file, or falls back to
    /// GetTexture2D when no native extension is configured. The file is fetched as raw bytes and
    /// turned into a texture by CompressedTextureBuilder. Unlike GetTexture2D, only the first
    /// request for a name starts a download; later requests just join the waiting list.
    /// </summary>
    public override Promise<Texture2D> GetNativeTexture2D(string filename, MonoBehaviour context)
    {
        if (string.IsNullOrEmpty(platformConfig_.NativeTextureExtension))
        {
            return GetTexture2D(filename, context);
        }

        // Everything from the last dot onward is replaced by the native extension, which carries
        // its own dot. For example, with ".ext" configured, "ui/icon.png" becomes "ui/icon.ext". A
        // name with no dot is used unchanged. The renamed file is the cache and queue key, so
        // native and regular textures made from one source are cached separately.
        int extensionIndex = filename.LastIndexOf('.');
        if (extensionIndex >= 0)
        {
            filename = filename.Substring(0, extensionIndex) + platformConfig_.NativeTextureExtension;
        }

        Promise<Texture2D> result = new Promise<Texture2D>();
        Promise<byte[]> download = new Promise<byte[]>();
        download.Then(bytes =>
        {
            Texture2D texture = CompressedTextureBuilder.GetTexture2D(bytes, platformConfig_.NativeTextureExtension);
            if (!textureCache_.ContainsKey(filename))
            {
                textureCache_.Add(filename, new WeakReference(texture));
            }
            else if (!textureCache_[filename].IsAlive)
            {
                textureCache_[filename] = new WeakReference(texture);
            }
            if (textureQueue_.ContainsKey(filename))
            {
                foreach (Promise<Texture2D> waiting in textureQueue_[filename])
                {
                    waiting.Resolve(texture);
                }
                textureQueue_.Remove(filename);
            }
        }).Catch(e =>
        {
            if (textureQueue_.ContainsKey(filename))
            {
                foreach (Promise<Texture2D> waiting in textureQueue_[filename])
                {
                    waiting.Reject(new Exception(string.Format("Failed to load native texture {0} ({1})", filename, e.Message)));
                }
                textureQueue_.Remove(filename);
            }
        });

        if (!string.IsNullOrEmpty(filename))
        {
            if (IsTextureCached(filename))
            {
                Logger.LogFormat("Cache hit! {0}", new object[] { filename });
                result.Resolve((Texture2D)textureCache_[filename].Target);
            }
            else if (textureQueue_.ContainsKey(filename))
            {
                textureQueue_[filename].Add(result);
            }
            else
            {
                textureQueue_.Add(filename, new List<Promise<Texture2D>>());
                textureQueue_[filename].Add(result);
                context.StartCoroutine(GetFile(filename, download, new DownloadHandlerBuffer(), BytesProcessor));
            }
        }
        else
        {
            result.Reject(new ArgumentNullException("filename", "Filename cannot be empty"));
        }
        return result;
    }

    /// <summary>
    /// Returns a promise for a file's raw bytes. It uses the weak data cache and shares one
    /// download per name among concurrent callers. A null or empty name rejects with
    /// ArgumentNullException.
    /// </summary>
    public override Promise<byte[]> GetBytes(string filename, MonoBehaviour context)
    {
        Promise<byte[]> result = new Promise<byte[]>();
        Promise<byte[]> download = new Promise<byte[]>();
        download.Then(data =>
        {
            if (!dataCache_.ContainsKey(filename))
            {
                dataCache_.Add(filename, new WeakReference(data));
            }
            else if (!dataCache_[filename].IsAlive)
            {
                dataCache_[filename] = new WeakReference(data);
            }
            if (dataQueue_.ContainsKey(filename))
            {
                foreach (Promise<byte[]> waiting in dataQueue_[filename])
                {
                    waiting.Resolve(data);
                }
                dataQueue_.Remove(filename);
            }
        }).Catch(e =>
        {
            if (dataQueue_.ContainsKey(filename))
            {
                foreach (Promise<byte[]> waiting in dataQueue_[filename])
                {
                    waiting.Reject(new Exception(string.Format("Failed to load bytes {0} ({1})", filename, e.Message)));
                }
                dataQueue_.Remove(filename);
            }
        });

        if (!string.IsNullOrEmpty(filename))
        {
            if (IsDataCached(filename))
            {
                Logger.LogFormat("Cache hit! {0}", new object[] { filename });
                result.Resolve((byte[])dataCache_[filename].Target);
            }
            else if (dataQueue_.ContainsKey(filename))
            {
                dataQueue_[filename].Add(result);
            }
            else
            {
                dataQueue_.Add(filename, new List<Promise<byte[]>>());
                dataQueue_[filename].Add(result);
                context.StartCoroutine(GetFile(filename, download, new DownloadHandlerBuffer(), BytesProcessor));
            }
        }
        else
        {
            result.Reject(new ArgumentNullException("filename", "Filename cannot be empty"));
        }
        return result;
    }

    /// <summary>
    /// Fetches a file as text with no in-memory cache and no request sharing. Each call starts its
    /// own GetFile coroutine, which still uses the disk cache.
    /// </summary>
    public override Promise<string> GetText(string filename, MonoBehaviour context)
    {
        Promise<string> result = new Promise<string>();
        context.StartCoroutine(GetFile(filename, result, new DownloadHandlerBuffer(), TextProcessor));
        return result;
    }

    /// <summary>
    /// The platform's audio type chooses the extension: WAV adds ".wav", MPEG adds ".mp3", and any
    /// other type is logged and the bare name is used. The extended name is also the disk cache
    /// key. The handler is built with the matching URL and type so the clip decodes in that format.
    /// </summary>
    public override Promise<AudioClip> GetAudioClip(string filename, MonoBehaviour context)
    {
        Promise<AudioClip> result = new Promise<AudioClip>();
        string url = assetRoot_ + filename;
        string extension = string.Empty;
        switch (platformConfig_.AudioType)
        {
            case AudioType.WAV:
                extension += ".wav";
                break;
            case AudioType.MPEG:
                extension += ".mp3";
                break;
            default:
                Logger.LogFormat("Unsupported AudioType : {0}", new object[] { platformConfig_.AudioType });
                break;
        }
        context.StartCoroutine(GetFile(filename + extension, result, new DownloadHandlerAudioClip(url + extension, platformConfig_.AudioType), AudioClipProcessor));
        return result;
    }

    /// <summary>
    /// An LWF asset is a texture plus a data file that share one base name, so "intro" loads
    /// "intro.png" and "intro.bytes".
    /// </summary>
    public override Promise<LWFData> GetLWFData(string lwfname, MonoBehaviour context)
    {
        Promise<LWFData> result = new Promise<LWFData>();
        DownloadLWFData(lwfname + ".png", lwfname + ".bytes", result, context);
        return result;
    }

    /// <summary>
    /// Checks both that the weak reference is alive and that its target is not null. Texture2D uses
    /// Unity's null comparison, so a destroyed texture also reads as not cached.
    /// </summary>
    public bool IsTextureCached(string filename)
    {
        if (textureCache_.ContainsKey(filename) && textureCache_[filename].IsAlive)
        {
            Texture2D texture = (Texture2D)textureCache_[filename].Target;
            return texture != null;
        }
        return false;
    }

    public bool IsDataCached(string filename)
    {
        if (dataCache_.ContainsKey(filename) && dataCache_[filename].IsAlive)
        {
            byte[] data = (byte[])dataCache_[filename].Target;
            return data != null;
        }
        return false;
    }

    /// <summary>
    /// Drops only the weak reference. The texture object itself is not destroyed, and any pending
    /// load keeps its waiting list.
    /// </summary>
    public void RemoveFromTextureCache(string filename)
    {
        if (textureCache_.ContainsKey(filename))
        {
            textureCache_.Remove(filename);
        }
    }

    /// <summary>
    /// Clears the weak texture cache and the waiting lists, so every later texture request starts a
    /// new load.
    /// </summary>
    public override void PurgeTextureCache()
    {
        textureCache_.Clear();
        textureQueue_.Clear();
    }

    /// <summary>
    /// Loads the texture first and requests the data file only after the texture succeeds. Both
    /// results fill one captured LWFData, and promise is resolved with it once both have arrived.
    /// Any rejection along the chain rejects promise with a "File not found" error that names the
    /// texture URL.
    /// </summary>
    protected void DownloadLWFData(string textureUrl, string dataUrl, Promise<LWFData> promise, MonoBehaviour context)
    {
        LWFData lwfData = default(LWFData);
        GetTexture2D(textureUrl, context).Then<byte[]>(texture =>
        {
            lwfData.Texture = texture;
            return GetBytes(dataUrl, context);
        }).Then(data =>
        {
            lwfData.Data = data;
            promise.Resolve(lwfData);
        }).Catch(e =>
        {
            promise.Reject(new Exception(string.Format("File not found: {0}", textureUrl)));
        });
    }

    /// <summary>
    /// A cached file is fresh only when all of these hold: caching is enabled in the profile, both
    /// the cache index and the manifest list the file, their hashes match, and the file exists on
    /// disk. If any condition fails, GetFile goes to the web.
    /// </summary>
    protected bool IsFreshlyCached(string filename)
    {
        string path = Path.Combine(platformConfig_.AssetCacheDirectory, filename);
        return profile_.AssetCacheEnabled
            && localCacheData_.ContainsKey(filename)
            && remoteManifestData_.ContainsKey(filename)
            && localCacheData_[filename].hash == remoteManifestData_[filename].hash
            && File.Exists(path);
    }

    /// <summary>
    /// Resolves promise with the file converted by processor, taking it from one source. That
    /// source is the local asset directory when LocalAssetsOnly is set, the disk cache when
    /// IsFreshlyCached holds, and otherwise the web. The handler is attached to whichever request
    /// runs, so each call needs a new handler.
    /// </summary>
    protected IEnumerator GetFile<TType>(string filename, Promise<TType> promise, DownloadHandler handler, Func<DownloadHandler, TType> processor)
    {
        string webUrl = assetRoot_ + filename;
        string absolutePath = Path.Combine(platformConfig_.AssetCacheDirectory, filename);
        string absoluteURL = "file://" + platformConfig_.AssetCacheDirectory.TrimEnd('/', '\\') + '/' + filename;

        // In local-only mode neither the cache nor the web is consulted, and a missing file
        // rejects immediately.
        if (platformConfig_.LocalAssetsOnly)
        {
            string absoluteLocalAssetsURL = "file://" + platformConfig_.LocalAssetDirectory.TrimEnd('/', '\\') + '/' + filename;
            if (File.Exists(Path.Combine(platformConfig_.LocalAssetDirectory, filename)))
            {
                yield return LoadFile(absoluteLocalAssetsURL, handler, processor, obj => promise.Resolve(obj));
            }
            else
            {
                promise.Reject(new Exception(string.Format("File not found: {0}", absoluteLocalAssetsURL)));
            }
        }
        else if (IsFreshlyCached(filename))
        {
            Logger.LogFormat("[<color=olive>Cache</color>] <b>{0}</b>", new object[] { absoluteURL });
            yield return LoadFile(absoluteURL, handler, processor, obj => promise.Resolve(obj));
        }
        else
        {
            using (UnityWebRequest www = UnityWebRequest.Get(webUrl))
            {
                www.downloadHandler = handler;
                yield return www.SendWebRequest();

                // Network failures reject with the request error. HTTP failures fall through to
                // the non-200 branch below.
                if (www.isNetworkError)
                {
                    promise.Reject(new Exception(string.Format("Network Error: \"{0}\" while trying to download {1}", www.error, www.url)));
                }
                else if (www.responseCode == 200L)
                {
                    Logger.LogFormat("[<color=green>Web</color>]<b>{0}</b> (Caching as <b>{1}</b>)", new object[] { webUrl, absolutePath });
                    // Only files listed in the manifest are written to disk, because a cache entry
                    // needs the manifest hash to be judged fresh later. The raw handler bytes are
                    // saved before processing, and the cache index is rewritten with the hash.
                    if (remoteManifestData_.ContainsKey(filename))
                    {
                        SaveFile(absolutePath, handler.data);
                        SetCacheData(filename, remoteManifestData_[filename].hash);
                    }
                    // Settling is guarded so that an already settled promise is not resolved
                    // again. If the processor throws, for example on an undecodable payload, the
                    // promise is rejected with the URL and response code.
                    if (promise.CurState == PromiseState.Pending)
                    {
                        try
                        {
                            promise.Resolve(processor(www.downloadHandler));
                        }
                        catch
                        {
                            promise.Reject(new Exception(string.Format("[Download <color=red>Failed</color>] <b>{0}</b> (Code <b>{1}</b>)", www.url, www.responseCode)));
                        }
                    }
                }
                else
                {
                    promise.Reject(new Exception(string.Format("[Download <color=red>Failed</color>] <b>{0}</b> (Code <b>{1}</b>)", www.url, www.responseCode)));
                }
            }
        }
    }

    /// <summary>
    /// Runs one GET with the given handler and passes the processed result to callback. Network and
    /// HTTP errors are only logged and callback is not called, which is why Initialize is left with
    /// null values after a failed load.
    /// </summary>
    protected IEnumerator LoadFile<TType>(string url, DownloadHandler handler, Func<DownloadHandler, TType> processor, Action<TType> callback)
    {
        using (UnityWebRequest www = UnityWebRequest.Get(url))
        {
            www.downloadHandler = handler;
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Logger.LogFormat("{0} error attempting to downlaod {1}", new object[] { www.error, url });
            }
            else
            {
                callback(processor(www.downloadHandler));
            }
        }
    }

    protected IEnumerator LoadTextFile(string fileUrl, Action<string> callback)
    {
        yield return LoadFile(fileUrl, new DownloadHandlerBuffer(), TextProcessor, callback);
    }

    /// <summary>
    /// Fetches bytes and writes them to localFilename. onSaved runs only after a successful write
    /// and never after a failed download.
    /// </summary>
    protected IEnumerator DownloadFile(string remoteURL, string localFilename, Action onSaved = null)
    {
        yield return LoadFile(remoteURL, new DownloadHandlerBuffer(), BytesProcessor, data =>
        {
            SaveFile(localFilename, data);
            if (onSaved != null)
            {
                onSaved();
            }
        });
    }

    /// <summary>
    /// Records the file's hash in the cache index, then rewrites the whole index file as JSON from
    /// every entry. After each web download, the file on disk therefore matches localCacheData_.
    /// </summary>
    protected void SetCacheData(string filename, string hash)
    {
        if (localCacheData_.ContainsKey(filename))
        {
            localCacheData_[filename].hash = hash;
        }
        else
        {
            localCacheData_.Add(filename, new ManifestEntry(filename, hash));
        }

        Manifest manifest = new Manifest();
        foreach (ManifestEntry entry in localCacheData_.Values)
        {
            manifest.files.Add(entry);
        }
        SaveFile(Path.Combine(platformConfig_.AssetCacheDirectory, CACHE_DATA_FILE), Encoding.UTF8.GetBytes(JsonUtility.ToJson(manifest)));
    }

    protected uint GetUnixtime()
    {
        return (uint)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
    }

    /// <summary>
    /// Creates the parent directory when needed and replaces any existing file.
    /// </summary>
    protected void SaveFile(string filename, byte[] data)
    {
        string directory = Path.GetDirectoryName(filename);
        if (!Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory);
        }
        File.WriteAllBytes(filename, data);
    }

    /// <summary>
    /// JsonUtility maps the public fields of these serializable classes. The info file holds only
    /// the manifest hash.
    /// </summary>
    [Serializable]
    public class ManifestInfo
    {
        public string hash;
    }

    [Serializable]
    public class Manifest
    {
        /// <summary>
        /// Initialized so that an empty manifest still has a list to iterate and for SetCacheData
        /// to fill.
        /// </summary>
        public List<ManifestEntry> files = new List<ManifestEntry>();
    }

    [Serializable]
    public class ManifestEntry
    {
        public string filename;
        public string hash;

        public ManifestEntry(string filename, string hash)
        {
            this.filename = filename;
            this.hash = hash;
        }
    }
}
