using System.Xml.Serialization;
using UnityEngine;

namespace XmlAsset
{
    public class Blit
    {
        [XmlElement("duration")]
        public float duration { get; set; }

        [XmlElement("interval")]
        public float interval { get; set; }

        [XmlElement("text")]
        public string text { get; set; }
    }
}
