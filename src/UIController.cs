/*
 * Shared base for screen-level UI behaviours, bundling helpers that subclasses call instead of
 * reaching services directly. Asset loads go through the global asset service and return promises,
 * and new prefab, LWF and image objects are placed under a given RectTransform. Audio calls look
 * up an AudioController and skip quietly when none is usable, dialogs are built from a
 * DialogProvider on the same object, and text lookups fall back to the key or a default when no
 * localization service exists.
 */
using RSG;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// UI controllers have interactions with the UI at a page or sometimes high level.
/// (i.e. [ex 1] a chat window with a close button or [ex 2] a map screen with a list of icons and
/// interactions with those icons)
/// We try not to have game business logic inside this class, but it does sometimes need to know about the
/// actual game data.
/// ex: A map screen that lets you click on your houses needs to know what your houses are and how many.
/// </summary>
public class UIController : MonoBehaviour
{
    #region Assets

    /// <summary>
    /// Each asset getter forwards to the global asset service, passing this controller as the
    /// second argument, and returns the service's promise as is.
    /// </summary>
    public Promise<Texture2D> GetTexture2D(string filename)
    {
        return GlobalServiceLocator.AssetService.GetTexture2D(filename, this);
    }

    public Promise<byte[]> GetBytes(string filename)
    {
        return GlobalServiceLocator.AssetService.GetBytes(filename, this);
    }

    public Promise<string> GetText(string filename)
    {
        Promise<string> promise = GlobalServiceLocator.AssetService.GetText(filename, this);

        // The logging handler is hung on the service promise, yet that same promise is returned,
        // so callers still attach their own Then and Catch to it.
        promise.Catch((Exception e) =>
        {
            Debug.LogException(e);
        });

        return promise;
    }

    public Promise<AudioClip> GetAudioClip(string filename)
    {
        return GlobalServiceLocator.AssetService.GetAudioClip(filename, this);
    }

    public Promise<LWFData> GetLWFData(string lwfname)
    {
        return GlobalServiceLocator.AssetService.GetLWFData(lwfname, this);
    }

    #endregion


    public TPrefab CreatePrefab<TPrefab>(TPrefab prefab, RectTransform parent) where TPrefab : MonoBehaviour
    {
        // Instantiating a component clones its whole GameObject and hands back the matching
        // component on the copy.
        TPrefab go = Instantiate(prefab);

        // worldPositionStays false keeps the prefab's local position, rotation and scale under the
        // new parent; a prefab with no RectTransform throws here.
        go.GetComponent<RectTransform>().SetParent(parent, false);

        return go;
    }

    // Create canvas object from lwf asset
    public GameObject CreateCanvasSalemLWF(string lwfname, RectTransform parent, bool useStencilShader = false, bool isRaycastTarget = true)
    {
        GameObject go = new GameObject(lwfname);
        // Adding RectTransform to the fresh object replaces its plain Transform, so it can sit
        // inside a canvas layout before the loader runs.
        go.AddComponent<RectTransform>().SetParent(parent, false);
        LWFLoader lwf = go.AddComponent<LWFLoader>();
        lwf.Load(lwfname, LWFObject.RendererType.UGUI, useStencilShader, isRaycastTarget, true);
        return go;
    }

    // Create canvas object from png asset
    public GameObject CreateCanvasImage(string imageName, RectTransform parent)
    {
        GameObject go = new GameObject(imageName);
        go.AddComponent<RectTransform>().SetParent(parent, false);
        ImageLoader image = go.AddComponent<ImageLoader>();
        image.Load(imageName);
        return go;
    }


    // Create sprite for particle systems
    public Promise<Sprite> CreateSprite(string filename)
    {
        return CreateSprite(filename, new Vector2(0.5f, 0.5f));
    }

    public Promise<Sprite> CreateSprite(string filename, Vector2 pivot)
    {
        // A separate promise is returned so the texture result can be turned into a sprite, or
        // null, before callers see it.
        Promise<Sprite> promise = new Promise<Sprite>();

        Promise<Texture2D> p = GetTexture2D(filename);
        p.Then((Texture2D texture) =>
        {
            if (texture != null)
            {
                // The sprite covers the whole texture at 100 pixels per unit, so a 256 by 128
                // texture spans 2.56 by 1.28 world units.
                Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), pivot, 100);
                sprite.name = filename;
                promise.Resolve(sprite);
            }
            else
            {
                // A null texture resolves rather than rejects, so callers must check for a null
                // sprite.
                promise.Resolve(null);
            }
        }).Catch((Exception ex) =>
        {
            // Load errors are logged and passed on as a rejection of the returned promise.
            Debug.LogException(ex);
            promise.Reject(ex);
        });

        return promise;
    }


    #region Audio helpers

    AudioController audioController_ = null;
    /// <summary>
    /// Looks up the controller lazily and caches it only when one is found, so every access repeats
    /// the search while none is cached.
    /// </summary>
    protected AudioController AudioController
    {
        get
        {
            if (audioController_ == null)
            {
                if (Camera.main == null)
                {
                    Debug.Log("Camera.main is null.");
                    // With no main camera nothing is cached, and the next access tries again.
                    return null;
                }

                // Case 1: AudioController is attached to main camera
                if (Camera.main.gameObject.GetComponent<AudioController>() == null)
                {
                    // Case 2: AudioController is not attached to main camera, so resort to FindObjectsOfType
                    AudioController[] ACs = FindObjectsOfType(typeof(AudioController)) as AudioController[];

                    // Case 3: No AudioControllers exist
                    if (ACs.Length == 0)
                    {
                        Debug.LogWarning("Attempting to play audio with no AudioController. Did you forget to add it to the camera?");
                    }
                    // Case 4: Single AudioController exists, but is not attached to main camera
                    else if (ACs.Length == 1)
                    {
                        // A lone controller elsewhere in the scene is used and cached, with a
                        // warning.
                        audioController_ = ACs[0];
                        Debug.LogWarning("AudioController should be added to main camera.");
                    }
                    // Case 5: Multiple AudioControllers are detected. This should never happen.
                    else if (ACs.Length > 1)
                    {
                        // With several controllers none is picked, so the property stays null and
                        // the audio helpers do nothing.
                        Debug.LogError("More than one AudioController found in scene!");
                    }
                }
                else
                {
                    audioController_ = Camera.main.gameObject.GetComponent<AudioController>();
                }
            }

            return audioController_;
        }
    }

    public void PreloadSounds(string[] sounds)
    {
        foreach (string sound in sounds)
        {
            // Every audio helper checks for a null controller, so a missing one silently skips the
            // sound instead of throwing.
            if (AudioController != null) AudioController.CacheSound(sound);
        }
    }

    public void StopEffects()
    {
        if (AudioController != null) AudioController.StopEffects();
    }

    public void PlaySound(string sound)
    {
        if (!string.IsNullOrEmpty(sound) && AudioController != null)
            AudioController.PlaySoundEffect(sound);
    }

    public void StopMusic(string sound = null)
    {
        if (AudioController != null)
            AudioController.StopMusic(sound);
    }

    public void PlayMusic(string sound, bool loop = true, AudioController.AudioChannel channel = global::AudioController.AudioChannel.Music)
    {
        if (AudioController != null)
            AudioController.PlayMusic(sound, loop, channel);
    }

    public bool IsMusicPlaying(string sound)
    {
        if (AudioController != null)
            return AudioController.IsMusicPlaying(sound);

        return false;
    }
    #endregion


    public DialogController ShowDialog(DialogDetails details)
    {
        DialogController dc = null;
        // Needs a DialogProvider on this same GameObject; the result is null when it is missing or
        // its Prefab is unset.
        DialogProvider dp = GetComponent<DialogProvider>();
        if (dp != null)
        {
            DialogController dialogPrefab = dp.Prefab;
            if (dialogPrefab != null)
            {
                // Instantiate with no parent puts the dialog copy at the scene root, not under
                // this controller.
                GameObject go = Instantiate(dialogPrefab.gameObject);
                dc = go.GetComponent<DialogController>();
                dc.Show(details);
            }
        }
        else
        {
            Debug.LogWarning("UIControllers that call ShowDialog() must add a DialogProvider component to the game object.");
        }

        return dc;
    }


    public DialogController ShowDialog(string title, string message, Sprite icon, DialogDetails.Preset preset = DialogDetails.Preset.OK)
    {
        DialogDetails dd = DialogDetails.Presets[preset];
        dd.title = title;
        dd.message = message;
        // The icon image is only overwritten when a sprite is given, so null keeps what the preset
        // entry already holds.
        if (icon != null) dd.iconImage = icon;
        return ShowDialog(dd);
    }


    public DialogController ShowDialog(string title, string message, DialogDetails.IconType icon, DialogDetails.Preset preset = DialogDetails.Preset.OK)
    {
        DialogDetails dd = DialogDetails.Presets[preset];
        dd.title = title;
        dd.message = message;
        dd.iconType = icon;
        return ShowDialog(dd);
    }


    public DialogController ShowDialog(string message, DialogDetails.IconType icon, DialogDetails.Preset preset = DialogDetails.Preset.OK)
    {
        return ShowDialog(string.Empty, message, icon, preset);
    }


    public DialogController ShowDialog(string title, string message, DialogDetails.Preset preset = DialogDetails.Preset.OK)
    {
        // The cast sends null to the Sprite overload, which then leaves the preset's icon image
        // alone.
        return ShowDialog(title, message, (Sprite)null, preset);
    }


    public DialogController ShowDialog(string message, DialogDetails.Preset preset = DialogDetails.Preset.OK)
    {
        return ShowDialog(string.Empty, message, (Sprite)null, preset);
    }


    /// <summary>
    /// Returns the localized string at the given key.  
    ///  use {stringKey} to do replacement tokens.  
    ///  english.lang.txt may have a translation like: "SettingsPoints": "Points Remaining: {points}
    ///
    ///  Call this function for it with:
    ///  l10n("SettingsPoints").replace("{points}", StringUtils.ToStringWithCommas(pointsRemaining);
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public string l10n(string key)
    {
        if (GlobalServiceLocator.LocalizationService != null)
        {
            return GlobalServiceLocator.LocalizationService.GetLocalizedString(key);
        }
        else
        {
            // Without a localization service the key itself is returned, so untranslated keys show
            // as raw text.
            return key;
        }
    }
    public string l10n(string key, object formatArg1)
    {
        // The looked-up text is a string.Format pattern, so with the translation "Cost: {0}" and 5
        // the result is "Cost: 5"; a named token such as {points} makes string.Format throw
        // FormatException.
        return string.Format(l10n(key), formatArg1);
    }
    public string l10n(string key, object formatArg1, object formatArg2)
    {
        return string.Format(l10n(key), formatArg1, formatArg2);
    }


    public string l10nItem(string productType, int itemId)
    {
        if (GlobalServiceLocator.LocalizationService != null)
        {
            // ITEM_{PRODUCT_TYPE}_{ID}
            string tagString = string.Format("ITEM_{0}_{1}", productType, itemId);
            // With productType "FOOD" and itemId 12 the key is "ITEM_FOOD_12".
            return GlobalServiceLocator.LocalizationService.GetLocalizedString(tagString);
        }
        else
        {
            return "[Item]";
        }
    }

    public string l10nStyle(string id, string defaultStyle = "")
    {
        // defaultStyle is both the fallback without a service and the default handed to the
        // service.
        if (GlobalServiceLocator.LocalizationService == null) return defaultStyle;
        return GlobalServiceLocator.LocalizationService.GetLocalizedStyle(id, defaultStyle);
    }
}
