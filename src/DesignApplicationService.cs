using UnityEngine;

public class DesignApplicationService : ApplicationService
{
    public DesignApplicationService(SharedInfoProfile profile, IAssetService assetService, INetworkService networkService)
        : base(profile, assetService, networkService)
    {
    }

    /// <summary>
    /// Goes to a specific scene.
    /// </summary>
    /// <param name="scene">Enum representing the scene to go to</param>
    public override void ShowScene(Scene scene)
    {    
        base.ShowScene(scene);
    }
}
