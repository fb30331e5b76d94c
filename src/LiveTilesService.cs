/*
 * Turns a live tile XML document into plain data objects. LiveTilesService.Load deserializes the
 * document into the nested LiveTilesXML classes, then copies each non-null definition and each
 * non-null tile into the top-level LiveTileDefinition and LiveTile types, collected in one
 * LiveTilesData. GetLiveTilesData hands back that result, so Load has to run first.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

public class LiveTileDefinition
{
	public string id;
	public List<LiveTile> liveTiles;
}

public class LiveTile : XmlAsset.AssetList
{
	public string id;
	public string Type;
	public string Filter;
	public float Duration;
	public string Maintain;
	public string ExternalBackground;

}

public class LiveTilesData
{
	public List<LiveTileDefinition> liveTileDefinitions;
}

public abstract class ILiveTilesService : ILoaded<XmlDocument>
{
	public abstract void Load(XmlDocument xmlDoc);

	public abstract LiveTilesData GetLiveTilesData();
}

public class LiveTilesService : ILiveTilesService
{
	private LiveTilesXML.LiveTiles liveTilesXml_;
	/// <summary>
	/// Stays null until Load runs, and each Load call replaces it with a fresh object instead of
	/// merging.
	/// </summary>
	private LiveTilesData liveTilesData_;

	public LiveTilesService()
	{
	}

	public override void Load(XmlDocument xmlDoc)
	{
		liveTilesXml_ = xmlDoc.Deserialize<LiveTilesXML.LiveTiles>();

		liveTilesData_ = new LiveTilesData();
		liveTilesData_.liveTileDefinitions = new List<LiveTileDefinition>();

		List<LiveTileDefinition> liveTileDefinitions = liveTilesData_.liveTileDefinitions;

		// Null definitions are skipped, so the output can hold fewer definitions than the XML
		// list.
		foreach(LiveTilesXML.LiveTileDefinition liveTileDefinitionXml in liveTilesXml_.LiveTileDefinitions)
		{
			if(liveTileDefinitionXml != null)
			{
				LiveTileDefinition liveTileDefintion = new LiveTileDefinition();

				liveTileDefintion.id = liveTileDefinitionXml.Id;

				// A definition is still added when all its tiles are null or absent, with an empty
				// tile list.
				liveTileDefintion.liveTiles = new List<LiveTile>();

				List<LiveTile> liveTiles = liveTileDefintion.liveTiles;

				foreach(LiveTilesXML.LiveTile liveTileXml in liveTileDefinitionXml.LiveTiles)
				{
					if(liveTileXml != null)
					{
						LiveTile liveTile = new LiveTile();

						liveTile.id = liveTileXml.id;
						liveTile.Type = liveTileXml.Type;
						liveTile.Filter = liveTileXml.Filter;
						liveTile.Duration = liveTileXml.Duration;
						liveTile.Maintain = liveTileXml.Maintain;
						liveTile.ExternalBackground = liveTileXml.ExternalBackground;
						// Assets comes from the XmlAsset.AssetList base class, so it is carried
						// over along with the tile's own fields.
						liveTile.Assets = liveTileXml.Assets;

						liveTiles.Add(liveTile);
					}
				}

				liveTileDefinitions.Add(liveTileDefintion);
			}
		}
	}

	public override LiveTilesData GetLiveTilesData()
	{
		return liveTilesData_;
	}

}

public class LiveTilesXML
{
	[XmlRootAttribute(ElementName = "LiveTile")]
	public class LiveTile : XmlAsset.AssetList
	{
		[XmlAttributeAttribute(AttributeName = "id")]
		public string id;

		[XmlElementAttribute(ElementName = "Type")]
		public string Type;

		[XmlElementAttribute(ElementName = "Filter")]
		public string Filter;

		/// <summary>
		/// Duration is parsed as a float, so a non-numeric Duration element makes deserialization
		/// fail.
		/// </summary>
		[XmlElementAttribute(ElementName = "Duration")]
		public float Duration;

		[XmlElementAttribute(ElementName = "Maintain")]
		public string Maintain;

		[XmlAttributeAttribute(AttributeName = "externalBackground")]
		public string ExternalBackground;
	}

	[XmlRootAttribute(ElementName = "LiveTileDefinition")]
	public class LiveTileDefinition
	{
		[XmlAttributeAttribute(AttributeName = "id")]
		public string Id
		{
			get;
			set;
		}

		/// <summary>
		/// Because XmlElement is applied to a list, LiveTile elements sit directly under
		/// LiveTileDefinition with no wrapping element.
		/// </summary>
		[XmlElementAttribute(ElementName = "LiveTile")]
		public List<LiveTile> LiveTiles
		{
			get;
			set;
		}
	}

	[XmlRootAttribute(ElementName = "LiveTiles")]
	public class LiveTiles
	{
		[XmlElementAttribute(ElementName = "LiveTileDefinition")]
		public List<LiveTileDefinition> LiveTileDefinitions
		{
			get;
			set;
		}
	}
}
