/*
 * Describes the promotions XML: a Promotions root holding repeated Promotion elements, each with a
 * Name, a File and an integer id.
 */
using System.Xml.Serialization;
using System.Xml;

public class PromotionsXml
{
    public static PromotionsXml.Promotions Load(XmlDocument doc)
    {
        return doc.Deserialize<Promotions>();
    }

    [XmlRoot("Promotions")]
    public class Promotions
    {
        [XmlElement("Promotion")]
        public PromotionsXml.Promotion[] promotions { get; set; }
    }

    public class Promotion
    {
        [XmlElement("Name")]
        public string name { get; set; }

        [XmlElement("File")]
        public string file { get; set; }

        /// <summary>
        /// XmlSerializer matches the lowercase name exactly and fails on non-numeric text.
        /// </summary>
        [XmlElement("id")]
        public int id { get; set; }
    }
}
