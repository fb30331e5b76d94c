/*
 * Deserializes GUI text XML bytes with an Entries root into TextEntry objects. Besides id and
 * text, each entry can carry Size, Color, Font, Align and Bold elements, all kept as raw strings,
 * so any number or flag parsing is left to the caller.
 */
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

public class XMLTextGui
{
    public TextAsset textXml;
    public TextData textData = null;

    public static TextData Load(byte[] xmlData)
    {
        XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(TextData));
        MemoryStream stream = new MemoryStream(xmlData);
        return serializer.Deserialize(stream) as TextData;
    }

    [XmlRoot("Entries")]
    public class TextData
    {
        [XmlElement("Entry")]
        public TextEntry[] texts { get; set; }
    }

    public class TextEntry
    {
        [XmlElement("id")]
        public string id { get; set; }
        [XmlElement("Text")]
        public string text { get; set; }
        [XmlElement(ElementName = "Size", IsNullable = true)]
        public string size { get; set; }
        [XmlElement(ElementName = "Color", IsNullable = true)]
        public string color { get; set; }
        [XmlElement(ElementName = "Font", IsNullable = true)]
        public string font { get; set; }
        [XmlElement(ElementName = "Align", IsNullable = true)]
        public string align { get; set; }
        /// <summary>
        /// Bold is a string rather than a bool, so whatever text the element holds is kept as is.
        /// </summary>
        [XmlElement(ElementName = "Bold", IsNullable = true)]
        public string bold { get; set; }
    }
}
