/*
 * Plays the game's sounds; it sits on the main camera, where UIController finds it. Clips are
 * loaded through the asset service and cached by name (a sound that fails to load is not asked
 * for again). Music and looping sounds started with PlayMusic each get their own AudioSource,
 * keyed by sound name: a new track on the Music channel replaces the one playing there, while
 * tracks on the Effect channel play alongside. Sound effects play once on a pooled source.
 * Volumes and mutes follow the user's settings.
 */
using System.Collections;
using System.Collections.Generic;
using RSG;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    public enum AudioChannel
    {
        Effect,
        Music
    }

    private class Track
    {
        public string Sound;
        public AudioChannel Channel;
        public AudioSource Source;
    }

    private Dictionary<string, AudioClip> clipCache_ = new Dictionary<string, AudioClip>();
    private Dictionary<string, Promise<AudioClip>> clipRequests_ = new Dictionary<string, Promise<AudioClip>>();
    private Dictionary<string, Track> tracks_ = new Dictionary<string, Track>();
    private List<AudioSource> effectSources_ = new List<AudioSource>();

    private bool listening_ = false;

    IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();

        IUserService userService = GlobalServiceLocator.UserService;
        userService.OnMusicVolumeSettingChanged += HandleOnAudioSettingChanged;
        userService.OnEffectsVolumeSettingChanged += HandleOnAudioSettingChanged;
        userService.OnMusicMutedSettingChanged += HandleOnAudioSettingChanged;
        userService.OnEffectsMutedSettingChanged += HandleOnAudioSettingChanged;
        userService.OnUserSettingsInformationReceived += ApplySettings;
        listening_ = true;

        ApplySettings();
    }

    void OnDestroy()
    {
        if (listening_ && GlobalServiceLocator.Instance != null)
        {
            IUserService userService = GlobalServiceLocator.UserService;
            userService.OnMusicVolumeSettingChanged -= HandleOnAudioSettingChanged;
            userService.OnEffectsVolumeSettingChanged -= HandleOnAudioSettingChanged;
            userService.OnMusicMutedSettingChanged -= HandleOnAudioSettingChanged;
            userService.OnEffectsMutedSettingChanged -= HandleOnAudioSettingChanged;
            userService.OnUserSettingsInformationReceived -= ApplySettings;
        }
    }

    public void CacheSound(string sound)
    {
        GetClip(sound);
    }

    public void PlaySoundEffect(string sound)
    {
        GetClip(sound).Then(clip =>
        {
            if (this == null || clip == null)
            {
                return;
            }

            AudioSource source = GetFreeEffectSource();
            source.clip = clip;
            source.loop = false;
            ApplySettings(source, AudioChannel.Effect);
            source.Play();
        });
    }

    public void PlayMusic(string sound, bool loop, AudioChannel channel)
    {
        if (IsMusicPlaying(sound))
        {
            // Already playing: only the loop flag may change.
            tracks_[sound].Source.loop = loop;
            return;
        }

        // A track that has ended starts again.
        StopTrack(sound);

        if (channel == AudioChannel.Music)
        {
            StopTracks(AudioChannel.Music);
        }

        Track track = new Track
        {
            Sound = sound,
            Channel = channel,
            Source = gameObject.AddComponent<AudioSource>()
        };
        track.Source.loop = loop;
        tracks_[sound] = track;

        GetClip(sound).Then(clip =>
        {
            // The track may have been stopped or replaced while its clip was loading.
            Track current;
            if (this == null || !tracks_.TryGetValue(sound, out current) || current != track)
            {
                return;
            }

            // A track without a clip is over at once.
            if (clip == null)
            {
                StopTrack(sound);
                return;
            }

            track.Source.clip = clip;
            ApplySettings(track.Source, channel);
            track.Source.Play();
        });
    }

    /// <summary>
    /// Stops the named track, or every Music channel track when no name is given.
    /// </summary>
    public void StopMusic(string sound)
    {
        if (string.IsNullOrEmpty(sound))
        {
            StopTracks(AudioChannel.Music);
        }
        else
        {
            StopTrack(sound);
        }
    }

    /// <summary>
    /// True from the request to play a track until it is stopped or, when it does not loop, ends.
    /// </summary>
    public bool IsMusicPlaying(string sound)
    {
        Track track;
        if (!tracks_.TryGetValue(sound, out track))
        {
            return false;
        }

        return track.Source.clip == null || track.Source.isPlaying;
    }

    public void StopEffects()
    {
        foreach (AudioSource source in effectSources_)
        {
            source.Stop();
        }

        StopTracks(AudioChannel.Effect);
    }

    private IPromise<AudioClip> GetClip(string sound)
    {
        AudioClip cached;
        if (clipCache_.TryGetValue(sound, out cached))
        {
            Promise<AudioClip> loaded = new Promise<AudioClip>();
            loaded.Resolve(cached);
            return loaded;
        }

        Promise<AudioClip> request;
        if (clipRequests_.TryGetValue(sound, out request))
        {
            return request;
        }

        request = new Promise<AudioClip>();
        clipRequests_[sound] = request;

        GlobalServiceLocator.AssetService.GetAudioClip(sound, this).Then(clip =>
        {
            clipRequests_.Remove(sound);
            clipCache_[sound] = clip;
            request.Resolve(clip);
        }).Catch(e =>
        {
            // A sound that can't be loaded is skipped, now and on later requests.
            Debug.LogWarningFormat("Unable to load sound {0}: {1}", sound, e.Message);
            clipRequests_.Remove(sound);
            clipCache_[sound] = null;
            request.Resolve(null);
        });

        return request;
    }

    private AudioSource GetFreeEffectSource()
    {
        foreach (AudioSource source in effectSources_)
        {
            if (!source.isPlaying)
            {
                return source;
            }
        }

        AudioSource newSource = gameObject.AddComponent<AudioSource>();
        effectSources_.Add(newSource);
        return newSource;
    }

    private void StopTracks(AudioChannel channel)
    {
        List<string> sounds = new List<string>();
        foreach (Track track in tracks_.Values)
        {
            if (track.Channel == channel)
            {
                sounds.Add(track.Sound);
            }
        }

        foreach (string sound in sounds)
        {
            StopTrack(sound);
        }
    }

    private void StopTrack(string sound)
    {
        Track track;
        if (tracks_.TryGetValue(sound, out track))
        {
            tracks_.Remove(sound);
            track.Source.Stop();
            Destroy(track.Source);
        }
    }

    private void HandleOnAudioSettingChanged(float value)
    {
        ApplySettings();
    }

    private void HandleOnAudioSettingChanged(bool value)
    {
        ApplySettings();
    }

    private void ApplySettings()
    {
        foreach (Track track in tracks_.Values)
        {
            ApplySettings(track.Source, track.Channel);
        }

        foreach (AudioSource source in effectSources_)
        {
            ApplySettings(source, AudioChannel.Effect);
        }
    }

    private void ApplySettings(AudioSource source, AudioChannel channel)
    {
        // Full volume until the user's settings are known.
        UserSettings settings = null;
        if (GlobalServiceLocator.Instance != null && GlobalServiceLocator.UserService != null)
        {
            settings = GlobalServiceLocator.UserService.Settings;
        }

        if (settings == null)
        {
            source.volume = 1f;
            source.mute = false;
        }
        else if (channel == AudioChannel.Music)
        {
            source.volume = settings.MusicVolume;
            source.mute = settings.MusicMuted;
        }
        else
        {
            source.volume = settings.SoundEffectsVolume;
            source.mute = settings.SoundEffectsMuted;
        }
    }
}
