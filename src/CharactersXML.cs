/*
 * Maps the character XML onto plain classes for XmlSerializer. A Characters root holds Character
 * entries. Each entry has a file prefix, per-slot Position records, SharedData for front idle and
 * death placements, optional Animation loop points, and gender and special-death flags given as
 * integers. Load runs the serializer over an already loaded XmlDocument through an XmlNodeReader.
 * The coordinates are design-resolution pixels, which CharacterService converts to world units.
 */
using System.Xml;
using System.Xml.Serialization;

public class CharactersXML
{
    [XmlRootAttribute("Characters")]
    public class Characters
    {
        [XmlElementAttribute("Character")]
        public Character[] characters { get; set; }
    }

    public class Character
    {
        [XmlElementAttribute("id")]
        public int id { get; set; }

        [XmlElementAttribute("Name")]
        public string Name { get; set; }

        [XmlElementAttribute("File")]
        public string File { get; set; }

        [XmlElementAttribute("PositionData")]
        public PositionData PositionData { get; set; }

        [XmlElementAttribute("SharedData")]
        public SharedData SharedData { get; set; }

        [XmlArray("Animations"), XmlArrayItem("Animation", typeof(Animation))]
        public Animation[] Animations { get; set; }

        public bool IsMale { get; set; }

        [XmlElementAttribute("IsMale")]
        public int isMale_ { set { IsMale = (value == 0); } }

        /// <summary>
        /// When true, CharacterService takes DeathSound instead of the per-gender sound table.
        /// </summary>
        public bool SpecialDeath;

        [XmlElementAttribute("SpecialDeath")]
        public int SpecialDeath_ { set { SpecialDeath = (value == 1); } }

        [XmlElementAttribute("DeathSound")]
        public string DeathSound { get; set; }

        [XmlElementAttribute("ExtraDeathAnimationTime")]
        public float ExtraDeathAnimationTime { get; set; }
    }

    /// <summary>
    /// Loop point for one named clip. Name must match a built clip name such as TopIdle or Dead,
    /// and names must be unique within one character.
    /// </summary>
    public class Animation
    {
        [XmlAttribute("name")]
        public string Name;

        [XmlAttribute("loopTo")]
        public int LoopTo;
    }

    public class PositionData
    {
        /// <summary>
        /// One record per slot, indexed by the position value. CharacterService also needs a facing
        /// prefix for each slot, so at most 15 slots are usable.
        /// </summary>
        [XmlElementAttribute("Position")]
        public Position[] Position { get; set; }
    }

    /// <summary>
    /// Per-slot placement: idle, walk-forward and dead points with their scales, walk-backward
    /// scales only, and the name plate point.
    /// </summary>
    public class Position
    {
        [XmlElementAttribute("IdleX")]
        public float IdleX { get; set; }

        [XmlElementAttribute("IdleY")]
        public float IdleY { get; set; }

        [XmlElementAttribute("IdleScaleX")]
        public float IdleScaleX { get; set; }

        [XmlElementAttribute("IdleScaleY")]
        public float IdleScaleY { get; set; }

        [XmlElementAttribute("WalkForwardX")]
        public float WalkForwardX { get; set; }

        [XmlElementAttribute("WalkForwardY")]
        public float WalkForwardY { get; set; }

        [XmlElementAttribute("WalkForwardScaleX")]
        public float WalkForwardScaleX { get; set; }

        [XmlElementAttribute("WalkForwardScaleY")]
        public float WalkForwardScaleY { get; set; }

        [XmlElementAttribute("WalkBackwardScaleX")]
        public float WalkBackwardScaleX { get; set; }

        [XmlElementAttribute("WalkBackwardScaleY")]
        public float WalkBackwardScaleY { get; set; }

        [XmlElementAttribute("DeadX")]
        public float DeadX { get; set; }

        [XmlElementAttribute("DeadY")]
        public float DeadY { get; set; }

        [XmlElementAttribute("DeadScaleX")]
        public float DeadScaleX { get; set; }

        [XmlElementAttribute("DeadScaleY")]
        public float DeadScaleY { get; set; }

        [XmlElementAttribute("NameX")]
        public float NameX { get; set; }

        [XmlElementAttribute("NameY")]
        public float NameY { get; set; }
    }

    /// <summary>
    /// Placements shared by all slots for each death type and the front idle. CharacterService
    /// reads the death values from the raw XML by element name rather than from these properties,
    /// and it never reads the *Name* pairs.
    /// </summary>
    public class SharedData
    {
        [XmlElementAttribute("HangingX")]
        public float HangingX { get; set; }

        [XmlElementAttribute("HangingY")]
        public float HangingY { get; set; }

        [XmlElementAttribute("HangingScaleX")]
        public float HangingScaleX { get; set; }

        [XmlElementAttribute("HangingScaleY")]
        public float HangingScaleY { get; set; }

        [XmlElementAttribute("HangingNameX")]
        public float HangingNameX { get; set; }

        [XmlElementAttribute("HangingNameY")]
        public float HangingNameY { get; set; }

        [XmlElementAttribute("BurningX")]
        public float BurningX { get; set; }

        [XmlElementAttribute("BurningY")]
        public float BurningY { get; set; }

        [XmlElementAttribute("BurningScaleX")]
        public float BurningScaleX { get; set; }

        [XmlElementAttribute("BurningScaleY")]
        public float BurningScaleY { get; set; }

        [XmlElementAttribute("BurningNameX")]
        public float BurningNameX { get; set; }

        [XmlElementAttribute("BurningNameY")]
        public float BurningNameY { get; set; }

        [XmlElementAttribute("RockX")]
        public float RockX { get; set; }

        [XmlElementAttribute("RockY")]
        public float RockY { get; set; }

        [XmlElementAttribute("RockScaleX")]
        public float RockScaleX { get; set; }

        [XmlElementAttribute("RockScaleY")]
        public float RockScaleY { get; set; }

        [XmlElementAttribute("RockNameX")]
        public float RockNameX { get; set; }

        [XmlElementAttribute("RockNameY")]
        public float RockNameY { get; set; }

        [XmlElementAttribute("LightningX")]
        public float LightningX { get; set; }

        [XmlElementAttribute("LightningY")]
        public float LightningY { get; set; }

        [XmlElementAttribute("LightningScaleX")]
        public float LightningScaleX { get; set; }

        [XmlElementAttribute("LightningScaleY")]
        public float LightningScaleY { get; set; }

        [XmlElementAttribute("LightningNameX")]
        public float LightningNameX { get; set; }

        [XmlElementAttribute("LightningNameY")]
        public float LightningNameY { get; set; }

        [XmlElementAttribute("DrowningX")]
        public float DrowningX { get; set; }

        [XmlElementAttribute("DrowningY")]
        public float DrowningY { get; set; }

        [XmlElementAttribute("DrowningScaleX")]
        public float DrowningScaleX { get; set; }

        [XmlElementAttribute("DrowningScaleY")]
        public float DrowningScaleY { get; set; }

        [XmlElementAttribute("DrowningNameX")]
        public float DrowningNameX { get; set; }

        [XmlElementAttribute("DrowningNameY")]
        public float DrowningNameY { get; set; }

        [XmlElementAttribute("GuillotineX")]
        public float GuillotineX { get; set; }

        [XmlElementAttribute("GuillotineY")]
        public float GuillotineY { get; set; }

        [XmlElementAttribute("GuillotineScaleX")]
        public float GuillotineScaleX { get; set; }

        [XmlElementAttribute("GuillotineScaleY")]
        public float GuillotineScaleY { get; set; }

        [XmlElementAttribute("GuillotineNameX")]
        public float GuillotineNameX { get; set; }

        [XmlElementAttribute("GuillotineNameY")]
        public float GuillotineNameY { get; set; }

        [XmlElementAttribute("PixelX")]
        public float PixelX { get; set; }

        [XmlElementAttribute("PixelY")]
        public float PixelY { get; set; }

        [XmlElementAttribute("PixelScaleX")]
        public float PixelScaleX { get; set; }

        [XmlElementAttribute("PixelScaleY")]
        public float PixelScaleY { get; set; }

        [XmlElementAttribute("PixelNameX")]
        public float PixelNameX { get; set; }

        [XmlElementAttribute("PixelNameY")]
        public float PixelNameY { get; set; }

        /// <summary>
        /// TopIdleX and TopIdleY give the Center position; CharacterService does not read the
        /// TopIdle scale or name values.
        /// </summary>
        [XmlElementAttribute("TopIdleX")]
        public float TopIdleX { get; set; }

        [XmlElementAttribute("TopIdleY")]
        public float TopIdleY { get; set; }

        [XmlElementAttribute("TopIdleScaleX")]
        public float TopIdleScaleX { get; set; }

        [XmlElementAttribute("TopIdleScaleY")]
        public float TopIdleScaleY { get; set; }

        [XmlElementAttribute("TopIdleNameX")]
        public float TopIdleNameX { get; set; }

        [XmlElementAttribute("TopIdleNameY")]
        public float TopIdleNameY { get; set; }
    }

    /// <summary>
    /// Deserializes from the already loaded document without reparsing text; the using block
    /// disposes the reader.
    /// </summary>
    public static Characters Load(XmlDocument doc)
    {
        Characters charactersXML;

        XmlSerializer serializer = new XmlSerializer(typeof(Characters));
        using (XmlReader reader = new XmlNodeReader(doc))
            charactersXML = serializer.Deserialize(reader) as Characters;

        return charactersXML;
    }
}
