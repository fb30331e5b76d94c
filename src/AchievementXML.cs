/*
 * Maps the achievement XML layout onto serializable classes and deserializes an XmlDocument into
 * them. Values stay as raw strings here; AchievementService.Load converts and copies them.
 */
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class AchievementXML : MonoBehaviour
{
    public TextAsset achievementXml;

    public static Achievements Load(XmlDocument doc)
    {
        var ser = new XmlSerializer(typeof(Achievements));

        using (var reader = new XmlNodeReader(doc))
        {
            // Deserialize throws InvalidOperationException when the document does not match the
            // mapped layout, such as a root element other than Achievements.
            return ser.Deserialize(reader) as Achievements;
        }
    }

    [XmlRoot("Achievements")]
    public class Achievements
    {
        /// <summary>
        /// XmlElement on an array reads repeated sibling elements directly under the root, with no
        /// wrapper element around them.
        /// </summary>
        [XmlElement("Achievement")] public Achievement[] achievements { get; set; }

        [XmlElement("Genre")] public Genre[] genres { get; set; }
    }

    public class Role
    {
        /// <summary>
        /// XmlText maps the element's text content, so a Role element containing x gives name x.
        /// </summary>
        [XmlText]
        public string name { get; set; }
    }

    public class Genre
    {
        [XmlAttribute("id")]
        public string id { get; set; }

        [XmlAttribute("color")]
        public string color { get; set; }

        [XmlElement("Role")]
        public Role[] roles { get; set; }
    }

    public class Achievement
    {
        [XmlElement("id")]
        public string id { get; set; }

        [XmlElement("icon")]
        public string icon { get; set; }

        [XmlElement("points")]
        public string points { get; set; }

        [XmlElement("genre")]
        public string genre { get; set; }

        [XmlElement(ElementName = "role", IsNullable = true)]
        public string role { get; set; }

        [XmlElement(ElementName = "name", IsNullable = true)]
        public string name { get; set; }

        [XmlElement(ElementName = "description", IsNullable = true)]
        public string description { get; set; }
    }
}
