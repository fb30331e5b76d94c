/*
 * Describes the XML for asset lists: an Assets container whose child element names choose the
 * concrete asset type, plus the image and LWF asset settings. Each property maps to one element or
 * attribute, and private backing fields supply the value used when the XML leaves it out.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace XmlAsset
{
    /// <summary>
    /// class for both Asset and Xml module
    /// </summary>
    public class AssetList
    {
        /// <summary>
        /// Children of the Assets element become list entries by element name, so an ImageAsset
        /// element yields an ImageAsset and an unlisted name is skipped; without an Assets element
        /// the list stays null.
        /// </summary>
        [XmlArray("Assets")]
        [XmlArrayItem("ImageAsset", typeof(ImageAsset))]
        [XmlArrayItem("TextAsset", typeof(TextAsset))]
        [XmlArrayItem("ScrollingTextAsset", typeof(ScrollingTextAsset))]
        [XmlArrayItem("LwfAsset", typeof(LwfAsset))]
        public List<Asset> Assets { get; set; }
    }

    public class ImageAsset : FileAsset
    {
        /// <summary>
        /// Only BlocksRaycast defaults to true; the other flags default to false and the borders
        /// and size to 0.
        /// </summary>
        private bool blocksRaycast_ = true;
        private bool fillToParent_ = false;
        private bool preserveAspect_ = false;
        private bool useSliced_ = false;
        private float borderL_ = 0.0f;
        private float borderR_ = 0.0f;
        private float borderB_ = 0.0f;
        private float borderT_ = 0.0f;
        private float width_ = 0.0f;
        private float height_ = 0.0f;

        //very simple button implementation.
        private bool oneClickOnly_ = false;

        [XmlElement("BlocksRaycast")]
        public bool blocksRaycast
        {
            get { return blocksRaycast_; }
            set { blocksRaycast_ = value; }
        }

        [XmlElement("FillToParent")]
        public bool fillToParent
        {
            get { return fillToParent_; }
            set { fillToParent_ = value; }
        }

        [XmlElement("PreserveAspect")]
        public bool preserveAspect
        {
            get { return preserveAspect_; }
            set { preserveAspect_ = value; }
        }

        [XmlElement("UseSliced")]
        public bool useSliced
        {
            get { return useSliced_; }
            set { useSliced_ = value; }
        }

        [XmlElement("BorderL")]
        public float BorderL
        {
            get { return borderL_; }
            set { borderL_ = value; }
        }
        [XmlElement("BorderR")]
        public float BorderR
        {
            get { return borderR_; }
            set { borderR_ = value; }
        }
        [XmlElement("BorderB")]
        public float BorderB
        {
            get { return borderB_; }
            set { borderB_ = value; }
        }
        [XmlElement("BorderT")]
        public float BorderT
        {
            get { return borderT_; }
            set { borderT_ = value; }
        }

        [XmlElement("Width")]
        public float Width
        {
            get { return width_; }
            set { width_ = value; }
        }
        [XmlElement("Height")]
        public float Height
        {
            get { return height_; }
            set { height_ = value; }
        }

        [XmlElement("OneClickOnly")]
        public bool oneClickOnly
        {
            get { return oneClickOnly_; }
            set { oneClickOnly_ = value; }
        }
    }

    public class Looping
    {
        /// <summary>
        /// All three loop attributes default to 0 when omitted.
        /// </summary>
        private int start_ = 0;
        private int from_ = 0;
        private int to_ = 0;

        [XmlAttribute("start")]
        public int start
        {
            get { return start_; }
            set { start_ = value; }
        }

        [XmlAttribute("from")]
        public int from
        {
            get { return from_; }
            set { from_ = value; }
        }

        [XmlAttribute("to")]
        public int to
        {
            get { return to_; }
            set { to_ = value; }
        }
    }

    public class LwfAsset : FileAsset
    {
        /// <summary>
        /// Without a Loop element looping stays null, so readers must check before using it.
        /// </summary>
        [XmlElement("Loop")]
        public Looping looping { get; set; }
    }
}
