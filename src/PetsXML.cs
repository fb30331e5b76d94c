/*
 * Turns an already loaded XML document into pet records through XmlSerializer. Load reads a Pets
 * root whose repeated Pet elements each carry a File, an id, a HangingIdle string and a list of
 * Position entries. Each Position holds offsets and scales per animation, plus NameX and NameY
 * values. Numeric elements missing from the XML stay at zero.
 */
using System.Xml.Serialization;
using UnityEngine;

public class PetsXML
{
    /// <summary>
    /// Wraps the in-memory document in an XmlNodeReader for XmlSerializer. Deserialize throws
    /// InvalidOperationException if the root is not &lt;Pets&gt; or a numeric element fails to
    /// parse, and the reader is disposed either way.
    /// </summary>
    public static PetsXML.Pets Load(System.Xml.XmlDocument doc)
    {
        System.Xml.Serialization.XmlSerializer xmlSerializer = new System.Xml.Serialization.XmlSerializer(typeof(PetsXML.Pets));
        Pets result;
        using (System.Xml.XmlReader xmlReader = new System.Xml.XmlNodeReader(doc))
        {
            result = (xmlSerializer.Deserialize(xmlReader) as Pets);
        }
        return result;
    }

    [XmlRoot("Pets")]
    public class Pets
    {
        /// <summary>
        /// Each &lt;Pet&gt; element directly under the root becomes one array entry; no wrapper
        /// element surrounds them.
        /// </summary>
        [XmlElement("Pet")]
        public PetsXML.Pet[] pets { get; set; }
    }

    public class Pet
    {
        [XmlElement("File")]
        public string File { get; set; }

        [XmlElement("id")]
        public string id { get; set; }

        [XmlElement("HangingIdle")]
        public string HangingIdle { get; set; }

        /// <summary>
        /// This is a public field rather than a property, and XmlSerializer fills both the same
        /// way.
        /// </summary>
        [XmlElement("PositionData")]
        public PetsXML.PositionData PositionData;
    }

    public class PositionData
    {
        /// <summary>
        /// Each &lt;Position&gt; inside &lt;PositionData&gt; becomes one entry, in document order.
        /// </summary>
        [XmlElement("Position")]
        public PetsXML.Position[] Positions;
    }

    public class Position
    {
        [XmlElement("HangingX")]
        public int HangingX { get; set; }

        [XmlElement("HangingY")]
        public int HangingY { get; set; }

        [XmlElement("HangingScaleX")]
        public float HangingScaleX { get; set; }

        [XmlElement("HangingScaleY")]
        public float HangingScaleY { get; set; }

        /// <summary>
        /// Element names match case-sensitively, so the XML must spell this one TopIdelX while its
        /// Y partner is TopIdleY.
        /// </summary>
        [XmlElement("TopIdelX")]
        public int TopIdelX { get; set; }

        [XmlElement("TopIdleY")]
        public int TopIdleY { get; set; }

        [XmlElement("TopIdleScaleX")]
        public float TopIdleScaleX { get; set; }

        [XmlElement("TopIdleScaleY")]
        public float TopIdleScaleY { get; set; }

        [XmlElement("IdleX")]
        public int IdleX { get; set; }

        [XmlElement("IdleY")]
        public int IdleY { get; set; }

        [XmlElement("IdleScaleX")]
        public float IdleScaleX { get; set; }

        [XmlElement("IdleScaleY")]
        public float IdleScaleY { get; set; }

        [XmlElement("WalkForwardX")]
        public int WalkForwardX { get; set; }

        [XmlElement("WalkForwardY")]
        public int WalkForwardY { get; set; }

        [XmlElement("WalkForwardScaleX")]
        public float WalkForwardScaleX { get; set; }

        [XmlElement("WalkForwardScaleY")]
        public float WalkForwardScaleY { get; set; }

        [XmlElement("WalkBackwardScaleX")]
        public float WalkBackwardScaleX { get; set; }

        [XmlElement("WalkBackwardScaleY")]
        public float WalkBackwardScaleY { get; set; }

        [XmlElement("NameX")]
        public int NameX { get; set; }

        [XmlElement("NameY")]
        public int NameY { get; set; }
    }
}
