using System.Xml.Serialization;
using UnityEngine;

namespace XmlAsset
{
    public class Spacing
    {
        [XmlElement("character")]
        public float charSpacing { get; set; }

        [XmlElement("word")]
        public float wordSpacing { get; set; }

        [XmlElement("line")]
        public float lineSpacing { get; set; }

        [XmlElement("paragraph")]
        public float paragraphSpacing { get; set; }

        [XmlElement("indentation")]
        public float indentation { get; set; }
    }
}
