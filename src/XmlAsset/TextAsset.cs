/*
 * Describes one text element read from page XML with XmlSerializer, extending Asset with font,
 * colour, gradient, layout and style settings. Most properties store the XML value as given, with
 * defaults for elements the XML leaves out. Each colour element keeps its text and, in its setter,
 * parses it into a Color field, which a separate XmlIgnore property exposes. Setting a colour
 * string is therefore the only way to change its Color, and writing the asset back out emits the
 * original text.
 */
using System.Xml.Serialization;
using TMPro;
using UnityEngine;

namespace XmlAsset
{
    public class TextAsset : Asset
    {
        /// <summary>
        /// Used as the font when the XML has no Font element.
        /// </summary>
        private string font_ = "Fonts/arial SDF";
        private string htmlFontColor_ = string.Empty;
        /// <summary>
        /// Stays white until a FontColor element is read.
        /// </summary>
        private Color fontColor_ = Color.white;
        [XmlElement("Text")]
        public string text { get; set; }

        [XmlElement("Font")]
        public string font
        {
            get { return font_; }
            set
            {
                font_ = value;
            }
        }

        [XmlElement("FontColor")]
        public string htmlFontColor
        {
            get
            {
                return htmlFontColor_;
            }
            set
            {
                htmlFontColor_ = value;
                // Parsing here, as the text arrives, keeps fontColor in step with htmlFontColor
                // without any later conversion step.
                ColorUtility.TryParseHtmlString(htmlFontColor_, out fontColor_);
            }
        }

        /// <summary>
        /// XmlIgnore keeps this parsed value out of the XML, so only the text form is read or
        /// written.
        /// </summary>
        [XmlIgnore]
        public Color fontColor
        {
            get
            {
                return fontColor_;
            }
        }

        /// <summary>
        /// Off by default, so the four corner colours below only hold values and take effect only
        /// where other code reads this flag.
        /// </summary>
        private bool useGradient_ = false;
        [XmlElement("UseGradient")]
        public bool useGradient
        {
            get { return useGradient_; }
            set
            {
                useGradient_ = value;
            }
        }

        private string gradientColorTLText_ = string.Empty;
        /// <summary>
        /// Each corner pair follows the same pattern as the font colour: the string holds the XML
        /// text and the Color holds its parsed result, white until set.
        /// </summary>
        private Color gradientColorTL_ = Color.white;
        [XmlElement("GradientColorTL")]
        public string gradientColorStringTL
        {
            get
            {
                return gradientColorTLText_;
            }
            set
            {
                gradientColorTLText_ = value;
                // A GradientColorTL element updates both the stored text and the parsed top-left
                // Color at once.
                ColorUtility.TryParseHtmlString(gradientColorTLText_, out gradientColorTL_);
            }
        }

        [XmlIgnore]
        public Color gradientColorTL
        {
            get
            {
                return gradientColorTL_;
            }
        }

        /// <summary>
        /// Top-right corner, stored and parsed the same way.
        /// </summary>
        private string gradientColorTRText_ = string.Empty;
        private Color gradientColorTR_ = Color.white;
        [XmlElement("GradientColorTR")]
        public string gradientColorStringTR
        {
            get
            {
                return gradientColorTRText_;
            }
            set
            {
                gradientColorTRText_ = value;
                ColorUtility.TryParseHtmlString(gradientColorTRText_, out gradientColorTR_);
            }
        }

        [XmlIgnore]
        public Color gradientColorTR
        {
            get
            {
                return gradientColorTR_;
            }
        }

        /// <summary>
        /// Bottom-left corner, stored and parsed the same way.
        /// </summary>
        private string gradientColorBLText_ = string.Empty;
        private Color gradientColorBL_ = Color.white;
        [XmlElement("GradientColorBL")]
        public string gradientColorStringBL
        {
            get
            {
                return gradientColorBLText_;
            }
            set
            {
                gradientColorBLText_ = value;
                ColorUtility.TryParseHtmlString(gradientColorBLText_, out gradientColorBL_);
            }
        }

        [XmlIgnore]
        public Color gradientColorBL
        {
            get
            {
                return gradientColorBL_;
            }
        }

        /// <summary>
        /// Bottom-right corner, stored and parsed the same way.
        /// </summary>
        private string gradientColorBRText_ = string.Empty;
        private Color gradientColorBR_ = Color.white;
        [XmlElement("GradientColorBR")]
        public string gradientColorStringBR
        {
            get
            {
                return gradientColorBRText_;
            }
            set
            {
                gradientColorBRText_ = value;
                ColorUtility.TryParseHtmlString(gradientColorBRText_, out gradientColorBR_);
            }
        }

        [XmlIgnore]
        public Color gradientColorBR
        {
            get
            {
                return gradientColorBR_;
            }
        }

        /// <summary>
        /// Empty when the XML gives no Alignment element; the text is stored unparsed.
        /// </summary>
        private string alignment_ = string.Empty;
        [XmlElement("Alignment")]
        public string alignment
        {
            get { return alignment_; }
            set
            {
                alignment_ = value;
            }
        }

        /// <summary>
        /// Defaults to the text None when no StretchType element is present.
        /// </summary>
        private string stretchType_ = "None";
        [XmlElement("StretchType")]
        public string stretchType
        {
            get { return stretchType_; }
            set
            {
                stretchType_ = value;
            }
        }

        /// <summary>
        /// Stored as raw text with an empty default; no parsing happens here.
        /// </summary>
        private string glowFilter_ = string.Empty;
        [XmlElement("GlowFilter")]
        public string glowFilter
        {
            get { return glowFilter_; }
            set { glowFilter_ = value; }
        }

        private bool shadow_ = false;
        [XmlElement("Shadow")]
        public bool shadow
        {
            get { return shadow_; }
            set
            {
                shadow_ = value;
            }
        }

        private bool autosize_ = false;
        [XmlElement("Autosize")]
        public bool autosize
        {
            get { return autosize_; }
            set
            {
                autosize_ = value;
            }
        }

        private bool allowWordWrapping_ = true;
        [XmlElement("AllowWordWrapping")]
        public bool allowWordWrapping
        {
            get { return allowWordWrapping_; }
            set
            {
                allowWordWrapping_ = value;
            }
        }

        /// <summary>
        /// Font size, maximum and minimum all default to 12, so an asset that gives only one of
        /// them still has the other two at 12.
        /// </summary>
        private float fontSize_ = 12;
        [XmlElement("FontSize")]
        public float fontSize
        {
            get { return fontSize_; }
            set { fontSize_ = value; }
        }

        private float maxFontSize_ = 12;
        [XmlElement("MaxFontSize")]
        public float maxFontSize
        {
            get { return maxFontSize_; }
            set { maxFontSize_ = value; }
        }

        private float minFontSize_ = 12;
        [XmlElement("MinFontSize")]
        public float minFontSize
        {
            get { return minFontSize_; }
            set
            {
                minFontSize_ = value;
            }
        }
        private bool bold_ = false;
        [XmlElement("Bold")]
        public bool bold
        {
            get { return bold_; }
            set { bold_ = value; }
        }
        private bool underline_ = false;
        [XmlElement("Underline")]
        public bool underline
        {
            get { return underline_; }
            set { underline_ = value; }
        }

        private bool blocksRaycast_ = false;
        [XmlElement("BlocksRaycast")]
        public bool blocksRaycast
        {
            get { return blocksRaycast_; }
            set { blocksRaycast_ = value; }
        }

        /// <summary>
        /// Width and height default to 100 each when their elements are absent.
        /// </summary>
        private float textWidth_ = 100;
        [XmlElement("TextWidth")]
        public float textWidth
        {
            get { return textWidth_; }
            set { textWidth_ = value; }
        }

        private float textHeight_ = 100;
        [XmlElement("TextHeight")]
        public float textHeight
        {
            get { return textHeight_; }
            set { textHeight_ = value; }
        }

        /// <summary>
        /// Remains null when the XML has no Outline element, as do the material preset and the
        /// nested objects below.
        /// </summary>
        [XmlElement("Outline")]
        public TextOutline textOutline { get; set; }

        [XmlElement("MaterialPreset")]
        public string materialPreset { get; set; }

        [XmlElement("CurveInfo")]
        public CurveInfo curveInfo { get; set; }

        /// <summary>
        /// Set from a Blit element; null when that element is missing.
        /// </summary>
        [XmlElement("Blit")]
        public Blit blitInfo { get; set; }

        /// <summary>
        /// Set from a Spacing element; null when that element is missing.
        /// </summary>
        [XmlElement("Spacing")]
        public Spacing spacing { get; set; }
    }
}
