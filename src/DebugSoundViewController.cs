/*
 * Tests audio on top of UIController. Four properties keep mute and volume values locally and
 * forward every change to the user service. Buttons play music on the music or effect channel, or
 * stop it. A coroutine plays a repeating four-click water-wheel pattern. Start waits for services,
 * then preloads the click sounds that the coroutine plays.
 */
using System.Collections;
using UnityEngine;

public class DebugSoundViewController : UIController
{
    /// <summary>
    /// These start unmuted at zero volume and are never read back from the user service, so the
    /// getters report only what was last set here.
    /// </summary>
    private bool musicMuted_ = false;
    private float musicVolume_ = 0f;

    private bool effectsMuted_ = false;
    private float effectsVolume_ = 0;

    public bool MuteMusic
    {
        get { return musicMuted_; }
        set { musicMuted_ = value; GlobalServiceLocator.UserService.SetMusicMuted(value); }
    }

    public float MusicVolume
    {
        get { return musicVolume_; }
        set { musicVolume_ = value; GlobalServiceLocator.UserService.SetMusicVolume(value); }
    }

    public bool MuteEffects
    {
        get { return effectsMuted_; }
        set { effectsMuted_ = value; GlobalServiceLocator.UserService.SetSoundEffectsMuted(value); }
    }

    public float EffectsVolume
    {
        get { return effectsVolume_; }
        set { effectsVolume_ = value; GlobalServiceLocator.UserService.SetSoundEffectsVolume(value); }
    }

    IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();

        // Cache the WaterWheel sounds
        string[] waterWheelSounds = {  "Sound/WaterWheel/Click1", 
                                       "Sound/WaterWheel/Click2", 
                                       "Sound/WaterWheel/Click3", 
                                       "Sound/WaterWheel/Click4" };
        PreloadSounds(waterWheelSounds);
    }

    public void HandlePlayMusicButtonClick(string sound)
    {
        // The two play handlers differ only in the channel they pass.
        PlayMusic(sound, true, AudioController.AudioChannel.Music);
    }

    public void HandleStopMusicButtonClick(string sound)
    {
        StopMusic(sound);
    }

    public void HandlePlayMusicEffects(string sound)
    {
        PlayMusic(sound, true, AudioController.AudioChannel.Effect);
    }

    public void HandleWaterWheelButtonClick()
    {
        // Each click starts its own coroutine, so repeated clicks play overlapping patterns.
        StartCoroutine(WaterTicks());
    }

    IEnumerator WaterTicks()
    {
        // 10 rounds of 4 clicks, each followed by a 0.1 s wait, gives 40 clicks over about 4
        // seconds.
        for (int i = 0; i < 10; ++i)
        {
            PlaySound("Sound/WaterWheel/Click1");
            yield return new WaitForSeconds(0.1f);

            PlaySound("Sound/WaterWheel/Click2");
            yield return new WaitForSeconds(0.1f);

            PlaySound("Sound/WaterWheel/Click3");
            yield return new WaitForSeconds(0.1f);

            PlaySound("Sound/WaterWheel/Click4");
            yield return new WaitForSeconds(0.1f);
        }
    }
}
