/*
 * Turns an XmlDocument into an object tree of cosmetic catalogs (houses, characters, backgrounds,
 * map packs, pets, death animations, lobby icons and scrolls) using XmlSerializer. Load is the
 * single entry point, and it reads the document through a node reader, so the XML must already be
 * parsed into memory. The nested classes only describe the element layout. A root Customization
 * element holds one wrapper element per catalog, and each wrapper holds its items as repeated
 * child elements with no further container. Numbers are read with XmlSerializer's
 * culture-invariant rules, so decimals in the XML must use a dot.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;


public class CustomizationXML : MonoBehaviour {

	public CustomizationXML(){
	}

	/// <summary>
	/// Builds a serializer for Customizations on each call and deserializes the whole document.
	/// Deserialize throws InvalidOperationException when the root element is not Customization or
	/// when a value cannot be parsed, for example an id of "abc". The using block disposes the
	/// reader even when deserialization throws.
	/// </summary>
	public static Customizations Load(XmlDocument doc){
		
		XmlSerializer serializer = new XmlSerializer(typeof(Customizations));
		using(XmlReader reader = new XmlNodeReader (doc))
		{
			return serializer.Deserialize(reader) as Customizations;
		}
	}

	/// <summary>
	/// Any catalog element missing from the XML leaves its property null, so callers must check
	/// each one before reading its array.
	/// </summary>
	[XmlRoot("Customization")]
	public class Customizations
	{
		[XmlElement("CustomizationHouses")]
		public CustomizationHouses customizationHouses {get; set;}
		[XmlElement("CustomizationCharacters")]
		public CustomizationCharacters customizationCharacters {get; set;}
		[XmlElement("CustomizationBackgrounds")]
		public CustomizationBackgrounds customizationBackgrounds {get; set;}
		[XmlElement("CustomizationMapPacks")]
		public CustomizationMapPacks customizationMapPacks {get; set;}
		[XmlElement("CustomizationPets")]
		public CustomizationPets customizationPets {get; set;}
		[XmlElement("CustomizationDeathAnimations")]
		public CustomizationDeathAnimations customizationDeathAnimations {get; set;}
		[XmlElement("CustomizationLobbyIcons")]
		public CustomizationLobbyIcons customizationLobbyIcons {get; set;}
		[XmlElement("CustomizationScrolls")]
		public CustomizationScrolls customizationScrolls {get; set;}
	}

	public class CustomizationHouses
	{
		/// <summary>
		/// XmlElement on an array flattens it: each House element sits directly inside
		/// CustomizationHouses and becomes one entry, in document order.
		/// </summary>
		[XmlElement("House")]
		public House[] house {get; set;}
	}
	/// <summary>
	/// Missing numeric elements stay 0 rather than failing, so a House with no ScaleX element
	/// deserializes with ScaleX 0.
	/// </summary>
	public class House
	{
		[XmlElement("DayFile")]
		public string DayFile {get; set;}
		[XmlElement("NightFile")]
		public string NightFile {get; set;}
		[XmlElement("PreviewFile")]
		public string PreviewFile {get; set;}
		[XmlElement("id")]
		public int id {get; set;}
		[XmlElement("Name")]
		public string Name {get; set;}
		[XmlElement("PreviewOffsetX")]
		public float  PreviewOffsetX {get; set;}
		[XmlElement("PreviewOffsetY")]
		public float PreviewOffsetY {get; set;}
		[XmlElement("ScaleX")]
		public float ScaleX {get;set;}
		[XmlElement("ScaleY")]
		public float ScaleY {get;set;}
		[XmlElement("TileX")]
		public float TileX {get;set;}
		[XmlElement("TileY")]
		public float TileY {get;set;}
		[XmlElement("TileScaleX")]
		public float TileScaleX {get;set;}
		[XmlElement("TileScaleY")]
		public float TileScaleY {get;set;}
		
    }
    public class CustomizationCharacters
	{

		[XmlElement("Character")]
		public Character[] character {get; set;}

	}
    public class Character
	{
		[XmlElement("File")]
        public string File { get; set; }
        [XmlElement("id")]
		public int id { get; set; }
		[XmlElement("Name")]
		public string Name {get; set;}
		[XmlElement("PreviewOffsetX")]
		public float  PreviewOffsetX {get; set;}
		[XmlElement("PreviewOffsetY")]
		public float PreviewOffsetY {get; set;}
		[XmlElement("ScaleX")]
		public float ScaleX {get;set;}
		[XmlElement("ScaleY")]
		public float ScaleY {get;set;}
		[XmlElement("TileX")]
		public float TileX {get;set;}
		[XmlElement("TileY")]
		public float TileY {get;set;}
		[XmlElement("TileScaleX")]
		public float TileScaleX {get;set;}
		[XmlElement("TileScaleY")]
		public float TileScaleY {get;set;}
	}
	public class CustomizationBackgrounds
	{
		[XmlElement("Background")]
		public Background[] background {get; set;}
	}
	 public class Background
	{
		[XmlElement("Name")]
		public string Name {get; set;}
		[XmlElement("DayFile")]
		public string DayFile {get; set;}
		[XmlElement("NightFile")]
		public string NightFile {get; set;}
		[XmlElement("PreviewFile")]
		public string PreviewFile {get; set;}
        [XmlElement("id")]
		public int id { get; set; }
        /// <summary>
        /// Read as an integer, not a boolean, so the XML must hold digits such as 0 or 1; text like
        /// true fails to parse.
        /// </summary>
        [XmlElement("IsMapPack")]
        public int IsMapPack { get; set; }
    }


     public class CustomizationMapPacks
	{

		[XmlElement("MapPack")]
		public MapPack[] mapPack {get; set;}

	}
    /// <summary>
    /// Only the id element is read; the serializer ignores any other child elements of a MapPack.
    /// </summary>
    public class MapPack
	{
        [XmlElement("id")]
		public int id { get; set; }

	}
        public class CustomizationPets
	{

		[XmlElement("Pet")]
		public Pet[] pet {get; set;}

	}
    public class Pet
	{
		[XmlElement("File")]
        public string File { get; set; }
        [XmlElement("id")]
		public int id { get; set; }
		[XmlElement("Name")]
		public string Name {get; set;}
		/// <summary>
		/// The serializer goes through this setter, which stores into the private field below; the
		/// element accepts true, false, 1 or 0, and an absent element leaves the value false.
		/// </summary>
		[XmlElement("UseEndGameMourningPose")]
		public bool UseEndGameMourningPose {
			get{ return useEndGameMourningPose_; }
			set{ useEndGameMourningPose_ = value; }
		}
		[XmlElement("PreviewOffsetX")]
		public float  PreviewOffsetX {get; set;}
		[XmlElement("PreviewOffsetY")]
		public float PreviewOffsetY {get; set;}
		[XmlElement("ScaleX")]
		public float ScaleX {get;set;}
		[XmlElement("ScaleY")]
		public float ScaleY {get;set;}
		[XmlElement("TileX")]
		public float TileX {get;set;}
		[XmlElement("TileY")]
		public float TileY {get;set;}
		[XmlElement("TileScaleX")]
		public float TileScaleX {get;set;}
		[XmlElement("TileScaleY")]
		public float TileScaleY {get;set;}

		/// <summary>
		/// Private, so the serializer never maps it directly; only the public property above
		/// appears in XML.
		/// </summary>
		bool useEndGameMourningPose_;
	}
    public class CustomizationDeathAnimations
	{

		[XmlElement("DeathAnimation")]
		public DeathAnimation[] deathAnimation {get; set;}

	}
    public class DeathAnimation
	{
		[XmlElement("DeathAnimationName")]
		public string DeathAnimationName {get; set;}
		[XmlElement("id")]
		public int id {get; set;}
		[XmlElement("Name")]
		public string Name {get; set;}
		[XmlElement("PreviewOffsetX")]
		public float  PreviewOffsetX {get; set;}
		[XmlElement("PreviewOffsetY")]
		public float PreviewOffsetY {get; set;}
		[XmlElement("ScaleX")]
		public float ScaleX {get;set;}
		[XmlElement("ScaleY")]
		public float ScaleY {get;set;}
		[XmlElement("TileX")]
		public float TileX {get;set;}
		[XmlElement("TileY")]
		public float TileY {get;set;}
		[XmlElement("TileScaleX")]
		public float TileScaleX {get;set;}
		[XmlElement("TileScaleY")]
		public float TileScaleY {get;set;}

	}
    public class CustomizationLobbyIcons
	{

		[XmlElement("LobbyIcon")]
		public LobbyIcon[] lobbyicon {get; set;}

	}
    public class LobbyIcon
	{
		[XmlElement("File")]
        public string File { get; set; }
        [XmlElement("id")]
		public int id { get; set; }
		[XmlElement("Name")]
		public string Name {get; set;}
	
	}
    public class CustomizationScrolls
	{

		[XmlElement("Scroll")]
		public Scroll[] scroll {get; set;}

	}
    public class Scroll
	{
		[XmlElement("File")]
        public string File { get; set; }
        [XmlElement("id")]
		public int id { get; set; }
		[XmlElement("Name")]
		public string Name {get; set;}
		/// <summary>
		/// Role and Odds are plain integers taken as written, and nothing in this file checks their
		/// range.
		/// </summary>
		[XmlElement("Role")]
		public int Role {get; set;}
		[XmlElement("Odds")]
		public int Odds {get; set;}
	}
}
