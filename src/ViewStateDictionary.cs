/// <summary>
/// Serializable dictionary mapping home-scene views to their view controller states.
/// </summary>
[System.Serializable]
public class ViewStateDictionary : SerializableDictionary<HomeSceneController.View, HomeSceneController.ViewControllerState>
{
}
