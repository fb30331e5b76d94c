/*
 * Groups the scene objects that cauldron states share. The two Lwf properties search their
 * GameObject's children on each read, so Witch or PresummonDazzle must be set first. Because this
 * is a struct, assigning to a copy leaves the original unchanged.
 */
using UnityEngine;

public struct CauldronStateContext
{
	public RectTransform Background { get; set; }
	public CauldronXml.CauldronTiles Tiles { get; set; }

	public GameObject Witch { get; set; }
	public XmlAssetLoader XmlAssetLoaderWitch { get; set; }
	public SalemLWF WitchLwf { get { return Witch.GetComponentInChildren<SalemLWF>(); } }

	public GameObject PresummonDazzle { get; set; }
	public GameObject MPAwardLabel { get; set; }
	public XmlAssetLoader XmlAssetLoaderPresummonDazzle { get; set; }
	public SalemLWF PresummonDazzleLwf { get { return PresummonDazzle.GetComponentInChildren<SalemLWF>(); } }

	public CauldronAwardDisplayController AwardDisplayControllerClone { get; set; }
}
