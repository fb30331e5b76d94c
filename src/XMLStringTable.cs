/*
 * Reads string table XML bytes into TextEntry objects: each Entry element's key and optional style
 * attributes plus its text content, which LocalizationService.Load turns into lookup tables.
 */
using System;
using System.IO;
using System.Xml.Serialization;

[Serializable]
public class XMLStringTable
{
    public static StringTable Load(byte[] xmlData)
    {
        XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(StringTable));
        MemoryStream stream = new MemoryStream(xmlData);
        return serializer.Deserialize(stream) as StringTable;
    }

    [XmlRoot("StringTable")]
    public class StringTable
    {
        [XmlElement("Entry")]
        public TextEntry[] entries { get; set; }
    }

    public class TextEntry
    {
        [XmlAttribute("key")]
        public string key { get; set; }

        /// <summary>
        /// Null when the attribute is absent; Load then leaves that key out of the style table.
        /// </summary>
        [XmlAttribute("style")]
        public string style { get; set; }

        [XmlText]
        public string value { get; set; }
    }
}
