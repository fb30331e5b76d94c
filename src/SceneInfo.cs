/*
 * Pairs an asset bundle name with the name of a scene inside it.
 */
using UnityEngine;

public struct SceneInfo
{
    public SceneInfo(string bundleName, string sceneName)
    {
        this.BundleName = bundleName;
        this.SceneName = sceneName;
    }

    public string BundleName;

    public string SceneName;
}
