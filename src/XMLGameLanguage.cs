/*
 * Turns language XML bytes into an array of GameLanguage objects through XmlSerializer;
 * LocalizationService.LoadGameLanguages copies these into its own records. The root element is
 * Entries with one Entry per language. Most fields are child elements, but the two
 * allowed-character sets come from attributes on Entry.
 */
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

public class XMLGameLanguage : MonoBehaviour
{
    public TextAsset gameLanguageXml;
    public GameLanguages gameLanguageData = null;

    /// <summary>
    /// Malformed XML or a different root element makes Deserialize throw an
    /// InvalidOperationException.
    /// </summary>
    public static GameLanguages Load(byte[] xmlData)
    {
        XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(GameLanguages));
        MemoryStream stream = new MemoryStream(xmlData);
        return serializer.Deserialize(stream) as GameLanguages;
    }

    [XmlRoot("Entries")]
    public class GameLanguages
    {
        [XmlElement("Entry")]
        public GameLanguage[] gameLanguages { get; set; }
    }

    public class GameLanguage
    {
        [XmlElement("id")]
        public string id { get; set; }
        /// <summary>
        /// Read from attributes on Entry, not from child elements; an absent attribute leaves the
        /// value null.
        /// </summary>
        [XmlAttribute(AttributeName = "charactersAllowed")]
        public string charactersAllowed { get; set; }
        [XmlAttribute(AttributeName = "ucaseCharactersAllowed")]
        public string ucaseCharactersAllowed { get; set; }
        [XmlElement("Text")]
        public string text { get; set; }
        [XmlElement(ElementName = "Code")]
        public string code { get; set; }
        [XmlElement(ElementName = "Description")]
        public string description { get; set; }

        [XmlElement(ElementName = "GuiPath", IsNullable = true)]
        public string guiPath { get; set; }
        [XmlElement(ElementName = "GamePath", IsNullable = true)]
        public string gamePath { get; set; }
        [XmlElement(ElementName = "ModPath", IsNullable = true)]
        public string modPath { get; set; }
        [XmlElement(ElementName = "StatsPath", IsNullable = true)]
        public string statsPath { get; set; }
        [XmlElement(ElementName = "RulesPath", IsNullable = true)]
        public string rulesPath { get; set; }

        /// <summary>
        /// A missing Active or QueueActive element leaves false, which makes LocalizationService
        /// fall back to its default language.
        /// </summary>
        [XmlElement(ElementName = "Active")]
        public bool active{ get; set; }
        [XmlElement(ElementName = "QueueActive")]
        public bool queueActive{ get; set; }
    }
}
