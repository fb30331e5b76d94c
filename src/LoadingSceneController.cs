/*
 * Shows asset preload progress on a loading screen. After logging device information, it waits for
 * the service locator instance, then subscribes to preload progress and shows each value as a
 * rounded percent and a bar fill.
 */
using System;
using System.Collections;
using UnityEngine;
using TMPro;

public class LoadingSceneController : UIController
{
    public TextMeshProUGUI Percent;
    public PreloadBar PreloadBar;
    public void Start()
    {
        Debug.LogFormat("Operating System Family: {0}", SystemInfo.operatingSystemFamily);
        Debug.LogFormat("Operating System: {0}", SystemInfo.operatingSystem);
        Debug.LogFormat("Device Model: {0}", SystemInfo.deviceModel);
        Debug.LogFormat("Device Type: {0}", SystemInfo.deviceType);
        
        StartCoroutine(Preload());
    }

    private void UpdatePercent(float percent)
    {
        if (Percent != null)
        {
            // Convert.ToInt32 rounds to the nearest integer, so 0.456 shows as 46%; the bar gets
            // the raw fraction out of 1.
            Percent.SetText(Convert.ToInt32(percent * 100) + "%");
        }

        if (PreloadBar != null)
        {
            PreloadBar.SetProgress(percent, 1f);
        }
    }

    IEnumerator Preload()
    {
        // The progress is raised while the services load their data, before they are marked initialized.
        yield return new WaitUntil(() => GlobalServiceLocator.Instance != null);
        // The subscription waits until the locator exists, and OnDestroy removes it.
        GlobalServiceLocator.ApplicationService.OnPreloadProgress += HandlePreloadProgress;
    }

    private void HandlePreloadProgress(string file, float progress)
    {
        UpdatePercent(progress);
        Debug.LogFormat("Preload Progress of {0} = {1}", file, progress);
    }

    void OnDestroy()
    {
        GlobalServiceLocator.ApplicationService.OnPreloadProgress -= HandlePreloadProgress;
    }    
}
