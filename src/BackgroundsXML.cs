/*
 * Deserializes a Backgrounds XML document into typed objects with XmlSerializer, reading straight
 * from the in-memory XmlDocument through an XmlNodeReader. Each Background child of the root
 * becomes one array element, and each property maps to a child element of the same name.
 */
using System.Xml;
using System.Xml.Serialization;

public class BackgroundsXML
{
    /// <summary>
    /// Deserialize throws InvalidOperationException when the root is not Backgrounds or when a
    /// value cannot be parsed, such as text in an int element.
    /// </summary>
    public static Backgrounds Load(XmlDocument doc)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(Backgrounds));
        using (XmlReader reader = new XmlNodeReader(doc))
        {
            return serializer.Deserialize(reader) as Backgrounds;
        }
    }

    [XmlRoot("Backgrounds")]
    public class Backgrounds
    {
        /// <summary>
        /// Because XmlElement is applied to an array, Background elements sit directly under the
        /// root with no wrapping element. The array keeps document order, and that order gives the
        /// index used by GetBackground.
        /// </summary>
        [XmlElement("Background")]
        public Background[] backgrounds { get; set; }
    }

    public class Background
    {
        [XmlElement("id")]
        public int id { get; set; }

        [XmlElement("Name")]
        public string Name { get; set; }

        [XmlElement("DayFile")]
        public string DayFile { get; set; }

        [XmlElement("DayFileMobile1")]
        public string DayFileMobile1 { get; set; }

        [XmlElement("DayFileMobile2")]
        public string DayFileMobile2 { get; set; }

        [XmlElement("NightFile")]
        public string NightFile { get; set; }

        [XmlElement("NightFileMobile1")]
        public string NightFileMobile1 { get; set; }

        [XmlElement("NightFileMobile2")]
        public string NightFileMobile2 { get; set; }

        [XmlElement("DayLynchFile")]
        public string DayLynchFile { get; set; }

        [XmlElement("NightLynchFile")]
        public string NightLynchFile { get; set; }

        /// <summary>
        /// A numeric element that is absent stays 0. Positions are in design pixels measured from
        /// the top-left.
        /// </summary>
        [XmlElement("DayLynchX")]
        public int DayLynchX { get; set; }

        [XmlElement("DayLynchY")]
        public int DayLynchY { get; set; }

        [XmlElement("NightLynchX")]
        public int NightLynchX { get; set; }

        [XmlElement("NightLynchY")]
        public int NightLynchY { get; set; }

        [XmlElement("DayLynchScaleX")]
        public float DayLynchScaleX { get; set; }

        [XmlElement("DayLynchScaleY")]
        public float DayLynchScaleY { get; set; }

        [XmlElement("NightLynchScaleX")]
        public float NightLynchScaleX { get; set; }

        [XmlElement("NightLynchScaleY")]
        public float NightLynchScaleY { get; set; }

        [XmlElement("HouseType")]
        public int HouseType { get; set; }
    }
}
