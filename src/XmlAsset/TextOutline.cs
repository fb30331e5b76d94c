/*
 * Maps an outline's width, color and visible attributes; width and color stay raw strings and
 * visible reads false when absent.
 */
namespace XmlAsset
{
    public class TextOutline
    {
        [System.Xml.Serialization.XmlAttribute("width")]
        public string width { get; set; }

        [System.Xml.Serialization.XmlAttribute("color")]
        public string color { get; set; }

        [System.Xml.Serialization.XmlAttribute("visible")]
        public bool visible { get; set; }
    }
}
