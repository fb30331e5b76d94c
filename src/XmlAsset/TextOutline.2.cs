using System.Xml;
using System.Xml.Serialization;

namespace XmlAsset
{
    public class TextOutline
    {
        [XmlAttribute("visible")]
        public bool visible { get; set; }

        [XmlElement("Color")]
        public string color { get; set; }

        [XmlElement("Width")]
        public int width { get; set; }
    }

}
