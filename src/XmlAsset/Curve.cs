using System.Xml.Serialization;
using UnityEngine;

namespace XmlAsset
{
    public class Control
    {
        // CONTROL POINT
        [XmlAttribute("x1")]
        public double x1 { get; set; }
        [XmlAttribute("y1")]
        public double y1 { get; set; }

        [XmlAttribute("x2")]
        public double x2 { get; set; }
        [XmlAttribute("y2")]
        public double y2 { get; set; }

    }

    public class CurveInfo
    {
        // curvedtext
        [XmlAttribute("font")]
        public string font { get; set; }

        [XmlAttribute("mutiline")]
        public bool mutiline { get; set; }

        [XmlAttribute("locX")]
        public string locX { get; set; }

        [XmlAttribute("locY")]
        public string locY { get; set; }

        [XmlAttribute("rise")]
        public float rise { get; set; }

        [XmlAttribute("fontSize")]
        public int fontSize { get; set; }

        [XmlAttribute("lineHeight")]
        public int lineHeight { get; set; }

        [XmlAttribute("color")]
        public string color { get; set; }

        [XmlAttribute("align")]
        public string align { get; set; }

        [XmlAttribute("pixelGap")]
        public int pixelGap { get; set; }

        // end curved text

        [XmlAttribute("animate")]
        public bool animate { get; set; }

        [XmlAttribute("rotate")]
        public bool rotate { get; set; }

        [XmlAttribute("effect")]
        public string effect { get; set; }

        [XmlAttribute("controlOffsetScale")]
        public double controlOffsetScale { get; set; }

        // Animation

        [XmlAttribute("animateCharStagger")]
        public double animateCharStagger { get; set; }
        [XmlAttribute("animationDuration")]
        public double animationDuration { get; set; }
        [XmlAttribute("animationDelay")]
        public double animationDelay { get; set; }

        [XmlElement("Control")]
        public Control control;
    }
}
