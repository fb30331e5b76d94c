/*
 * Describes the XML shape of the cauldron tile layout that CauldronService.Load deserializes. A
 * CauldronTiles root holds a list of CauldronTileDefinition entries. Each entry carries id and
 * filter attributes and one CauldronTile.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class CauldronXml
{
    // Cauldron type numbers; Classic is the plain, non-specialized cauldron.
    public static class CauldronType
    {
        public const int Classic = 1;
    }

    [XmlRoot(ElementName = "CauldronTile")]
    public class CauldronTile : XmlAsset.AssetList
    {
        /// <summary>
        /// Type and the placement values stay as raw strings; nothing here converts them to
        /// numbers.
        /// </summary>
        [XmlElement(ElementName = "Type")]
        public string Type { get; set; }
        [XmlElement(ElementName = "X")]
        public string X { get; set; }
        [XmlElement(ElementName = "Y")]
        public string Y { get; set; }
        [XmlElement(ElementName = "ScaleX")]
        public string ScaleX { get; set; }
        [XmlElement(ElementName = "ScaleY")]
        public string ScaleY { get; set; }
    }

    [XmlRoot(ElementName = "CauldronTileDefinition")]
    public class CauldronTileDefinition
    {
        [XmlElement(ElementName = "CauldronTile")]
        public CauldronTile CauldronTile { get; set; }
        [XmlAttribute(AttributeName = "id")]
        public string Id { get; set; }
        [XmlAttribute(AttributeName = "filter")]
        public string Filter { get; set; }
    }

    [XmlRoot(ElementName = "CauldronTiles")]
    public class CauldronTiles
    {
        /// <summary>
        /// Each repeated CauldronTileDefinition element adds one entry; no wrapping list element is
        /// used.
        /// </summary>
        [XmlElement(ElementName = "CauldronTileDefinition")]
        public List<CauldronTileDefinition> CauldronTileDefinition { get; set; }
    }
}
