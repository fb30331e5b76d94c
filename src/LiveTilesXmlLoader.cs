/*
 * Wraps an XmlAssetLoader to display one tile. LoadLiveTile finds the tile by definition id and
 * index, starts loading its assets, and shows and lays them out once every asset has loaded or
 * failed; Remove destroys the wrapper.
 */
using System.Collections;
using UnityEngine;

public class LiveTilesXmlLoader : UIController
{
    public XmlAssetLoader loader;
    
    IEnumerator Start () 
    {
        yield return new WaitForServiceInitialization();
    }

    public void Remove()
    {
        Destroy (transform.gameObject);
    }
    
    public LiveTile LoadLiveTile(LiveTilesData liveTilesData, string liveTileDefinitionId, int liveTileIndex)
    {
        Debug.LogFormat("Loading Live Tile: {0}", liveTileIndex);
        // Fresh events drop listeners from any earlier load, so showWhenAllDone runs only for this
        // tile.
        loader.OnLoad = new XmlAssetLoader.AssetEvent();
        loader.OnFail = new XmlAssetLoader.AssetEvent();
        UnityEngine.Events.UnityAction<XmlAssetLoader.XmlAssetEventData> showWhenAllDone =
            data => {
                // Failures count as finished, so one failed asset still lets the rest be shown;
                // for example, 4 loaded plus 1 failed equals a total of 5.
                if (loader.LoadedCount + loader.FailedCount == loader.TotalCount)
                {
                    loader.ShowAllAssets();
                    loader.ScaleAndPositionElements(1);
                }
            };
        loader.OnLoad.AddListener(showWhenAllDone);
        loader.OnFail.AddListener(showWhenAllDone);

        LiveTileDefinition def = liveTilesData.liveTileDefinitions.FindLast (
			(LiveTileDefinition f) => {
				return f.id == liveTileDefinitionId;
			});

        if (def != null)
        {
            LiveTile tile = def.liveTiles[liveTileIndex];
            if (tile != null)
            {
                loader.Load(tile);
	            return tile;
            }
            else
            {
                Debug.LogWarningFormat("Unable to retrieve Live Tile Id: {0}", liveTileIndex);
            }
        }
        else
        {
            Debug.LogWarningFormat("Unable to retrieve Live Tile Definition for Id: {0}", liveTileDefinitionId);
        }

        // Returns null when the definition is missing or the tile is null, and nothing is loaded
        // then.
        return null;
    }
}
