/*
 * Wraps an XmlAssetLoader. Load replaces its load and fail events and starts loading an asset
 * list. It reveals the assets only after every item has loaded or failed, and applies XML sizing
 * and positioning if asked.
 */
using UnityEngine;
using System.Collections;


public class ShopXmlAssetLoader : UIController
{
    public XmlAssetLoader loader;

    IEnumerator Start()
    {
        yield return new WaitForServiceInitialization();
    }

    /// <summary>
    /// removes this loader from whatever parent it's in
    /// </summary>
    public void Remove()
    {
        Destroy(transform.gameObject);
    }

    public void Load(XmlAsset.AssetList assetList, bool applyXmlSizeAndPositioning)
    {
        // New event objects drop listeners left by an earlier Load call.
        loader.OnLoad = new XmlAssetLoader.AssetEvent();
        loader.OnFail = new XmlAssetLoader.AssetEvent();

        UnityEngine.Events.UnityAction<XmlAssetLoader.XmlAssetEventData> showWhenAllDone = (XmlAssetLoader.XmlAssetEventData data) =>
        {
            // Success and failure both call this, so the last event of either kind triggers the
            // reveal; for example, 3 loaded plus 1 failed of 4 shows all.
            if ((loader.LoadedCount + loader.FailedCount) == loader.TotalCount)
            {
                loader.ShowAllAssets();

                if(applyXmlSizeAndPositioning)
                {
                    loader.ScaleAndPositionElements();
                }
            }
        };
        loader.OnLoad.AddListener(showWhenAllDone);

        loader.OnFail.AddListener((XmlAssetLoader.XmlAssetEventData data) =>
        {
            Debug.LogFormat("loaded {0}, failed {1}, total {2}", loader.LoadedCount, loader.FailedCount, loader.TotalCount);

            showWhenAllDone(data);
        });

        loader.Load(assetList);
    }
}
