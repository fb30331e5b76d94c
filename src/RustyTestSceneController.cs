/*
 * Holds inspector settings for a test scene: a profile, an optional service locator type limited
 * to IServiceLocator implementers, and an asset source.
 */
using UnityEngine;

using Object = UnityEngine.Object;

using TypeReferences;

public class RustyTestSceneController : MonoBehaviour {
  public SharedInfoProfile Profile;

  [Tooltip("The Service Locatore this class will user.  Leave as None to use the global locator.")]
  [ClassExtends(typeof(IServiceLocator))]
  public ClassTypeReference CustomServiceLocator;
  public AssetServiceSource AssetSource = AssetServiceSource.LocalAssets;

  public virtual void Start() {
  }
}
