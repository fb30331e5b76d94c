/*
 * Defines XML shapes for curves and their text, control points, timed text, keyframes and spacing.
 * CurveInfo gathers a flat keyframe list, curved-text and animation attributes and one nested
 * Control element; the other classes are attribute holders whose backing fields give the values
 * used when an attribute is omitted.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace XmlAsset
{
    public class CurveInfo
    {
        /// <summary>
        /// XmlElement on the list means repeated Keyframe children sit directly inside the curve
        /// element, with no wrapping list element.
        /// </summary>
        [XmlElement("Keyframe")]
        public List<Keyframe> keyframes { get; set; }

        // curvedtext
        [XmlAttribute("font")]
        public string font { get; set; }

        /// <summary>
        /// The XML must use this attribute name exactly as spelled.
        /// </summary>
        [XmlAttribute("mutiline")]
        public bool mutiline { get; set; }

        /// <summary>
        /// Positions stay as strings; they are not parsed into numbers here.
        /// </summary>
        [XmlAttribute("locX")]
        public string locX { get; set; }

        [XmlAttribute("locY")]
        public string locY { get; set; }

        [XmlAttribute("rise")]
        public float rise { get; set; }

        /// <summary>
        /// Numeric attributes left out read as 0 and bool ones as false.
        /// </summary>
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

        /// <summary>
        /// Stored as double, unlike the float keyframe and spacing values.
        /// </summary>
        [XmlAttribute("controlOffsetScale")]
        public double controlOffsetScale { get; set; }

        // Animation

        [XmlAttribute("animateCharStagger")]
        public double animateCharStagger { get; set; }
        [XmlAttribute("animationDuration")]
        public double animationDuration { get; set; }
        [XmlAttribute("animationDelay")]
        public double animationDelay { get; set; }

        /// <summary>
        /// A public field rather than a property, still mapped by XmlSerializer; without a Control
        /// element it is null.
        /// </summary>
        [XmlElement("Control")]
        public Control control;
    }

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

    public class Blit
    {
        /// <summary>
        /// The delay attribute is stored in time_; duration falls back to 10 when omitted, delay
        /// and interval to 0.
        /// </summary>
        private float time_ = 0f;
        private float interval_ = 0f;
        private float duration_ = 10f;

        [XmlAttribute("delay")]
        public float delay
        {
            get { return time_; }
            set { time_ = value; }
        }

        [XmlAttribute("duration")]
        public float duration
        {
            get { return duration_; }
            set { duration_ = value; }
        }

        [XmlAttribute("interval")]
        public float interval
        {
            get { return interval_; }
            set { interval_ = value; }
        }

        /// <summary>
        /// text is a child element, unlike the other Blit values, which are attributes.
        /// </summary>
        [XmlElement("text")]
        public string text { get; set; }
    }

    public class Keyframe
    {
        /// <summary>
        /// All four keyframe values default to 0 when their attributes are missing.
        /// </summary>
        private float time_;
        private float value_;
        private float inTangent_;
        private float outTangent_;

        [XmlAttribute("time")]
        public float time
        {
            get { return time_; }
            set { time_ = value; }
        }

        [XmlAttribute("value")]
        public float value
        {
            get { return value_; }
            set { value_ = value; }
        }

        [XmlAttribute("inTangent")]
        public float inTangent
        {
            get { return inTangent_; }
            set { inTangent_ = value; }
        }

        [XmlAttribute("outTangent")]
        public float outTangent
        {
            get { return outTangent_; }
            set { outTangent_ = value; }
        }
    }

    public class Spacing
    {
        private float line_;
        private float character_;
        private float paragraph_;
        private float word_;

        [XmlAttribute("line")]
        public float line
        {
            get { return line_; }
            set { line_ = value; }
        }

        [XmlAttribute("character")]
        public float character
        {
            get { return character_; }
            set { character_ = value; }
        }

        [XmlAttribute("paragraph")]
        public float paragraph
        {
            get { return paragraph_; }
            set { paragraph_ = value; }
        }

        [XmlAttribute("word")]
        public float word
        {
            get { return word_; }
            set { word_ = value; }
        }

        /// <summary>
        /// Unlike the four attributes above, indentation is read from a child element.
        /// </summary>
        [XmlElement("indentation")]
        public float indentation { get; set; }
    }
}
