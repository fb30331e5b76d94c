/*
 * Loads house placement data from an XML document and answers lookups for a house's art files and
 * world location at a given position and variant. Load deserializes the document through
 * HousesXML.Load into nested Houses, House and Position objects held in housesXML_. GetHouseData
 * indexes that field, so Load must be called before it. GetHouseData sends an unknown id or
 * position to 0 with a warning, takes the day and night files and the coordinates that match the
 * HouseType, and converts those design-canvas coordinates into world units. HouseData is the
 * record it returns, and IHouseService is the abstract type the service locator exposes.
 */
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

public class HouseService : IHouseService
{
	/// <summary>
	/// Null until Load runs, and replaced on each later call to Load.
	/// </summary>
	private HousesXML.Houses housesXML_;
	
    /// <summary>
    /// Pixel size of the design canvas that the XML coordinates are measured on. Its centre maps to
    /// the world origin.
    /// </summary>
    private Vector2 designResolution_ = new Vector2(3000f, 1600);
	
    public HouseService()
    {
    }

	public override void Load(XmlDocument xmlData)
	{
		housesXML_ = HousesXML.Load(xmlData);
	}
	
	public override HouseData GetHouseData(int id, int position, HouseType type)
	{
		HouseData houseData = new HouseData();
		
		// Accepts any id from 0 to Length-1. An id outside that range falls back to house 0, which
		// is used unchecked, so the XML must hold at least one House.
		if(id<0 || id>housesXML_.houses.Length-1)
		{
			Debug.LogWarningFormat("Unknown House id {0}. Defaulting to House 0", id);
			id = 0;
		}
		
		// Checked against the id after it may have been reset, so the position range comes from
		// the house actually used.
		if(position<0 || position>housesXML_.houses[id].position.Length-1)
		{
			Debug.LogWarningFormat("Unknown House Position {0}. Defaulting to Position 0", position);
			position = 0;
		}
		
		houseData.Id = id;
		houseData.Position = position;
		
		HousesXML.Position housePositionData = housesXML_.houses[id].position[position];
		
		// A HouseType not listed below leaves DayFile and NightFile null and Location at the zero
		// vector, while Id and Position are still set.
		switch(type)
		{
			case HouseType.Standard:
				houseData.DayFile = housePositionData.DayFile;
				houseData.NightFile = housePositionData.NightFile;
				
				houseData.Location = WorldVectorFromDesignCoordinates((float)housePositionData.x, (float)housePositionData.y);
				break;
			case HouseType.Fallout:
                houseData.DayFile = housePositionData.DayFalloutFile;
                houseData.NightFile = housePositionData.NightFalloutFile;
				
				houseData.Location = WorldVectorFromDesignCoordinates((float)housePositionData.FalloutX, (float)housePositionData.FalloutY);
				break;
			case HouseType.Holiday:
                houseData.DayFile = housePositionData.DayHolidayFile;
                houseData.NightFile = housePositionData.NightHolidayFile;
				
				houseData.Location = WorldVectorFromDesignCoordinates((float)housePositionData.HolidayX, (float)housePositionData.HolidayY);
				break;
			case HouseType.Voxel:
                houseData.DayFile = housePositionData.DayVoxelFile;
                houseData.NightFile = housePositionData.NightVoxelFile;
				
				houseData.Location = WorldVectorFromDesignCoordinates((float)housePositionData.VoxelX, (float)housePositionData.VoxelY);
				break;
			case HouseType.Winter:
                houseData.DayFile = housePositionData.DayWinterFile;
                houseData.NightFile = housePositionData.NightWinterFile;
				
				houseData.Location = WorldVectorFromDesignCoordinates((float)housePositionData.WinterX, (float)housePositionData.WinterY);
				break;
		}
		return houseData;
	}
	
	/// <summary>
	/// Moves the origin from the canvas's top-left corner to its centre, flips y so it grows
	/// upward, and scales 100 design pixels to one world unit, with z fixed at 1. Example: (1500,
	/// 800) gives (0, 0, 1), and (2500, 300) gives ((2500-1500)/100, (1600-300-800)/100, 1) = (10,
	/// 5, 1).
	/// </summary>
	private Vector3 WorldVectorFromDesignCoordinates(float x, float y)
	{
		return new Vector3((x-designResolution_.x/2f)/100f, (designResolution_.y-y-designResolution_.y/2f)/100f, 1.0f);
	}
}

/// <summary>
/// XmlSerializer mapping for the house XML: a Houses root holding repeated House elements, each of
/// which holds repeated Position elements.
/// </summary>
public class HousesXML
{
	[XmlRootAttribute("Houses")]
	public class Houses
	{
		[XmlElementAttribute("House")]
		public House[] houses {get;set;}
	}
	
	public class House
	{
		[XmlElementAttribute("id")]
		public int id {get;set;}
		
		[XmlElementAttribute("Name")]
		public string Name {get;set;}
		
		[XmlElementAttribute("Position")]
		public Position[] position {get;set;}
	}
	
	/// <summary>
	/// One placement with separate art files and integer coordinates for each variant. A coordinate
	/// element missing from the XML deserializes as 0.
	/// </summary>
	public class Position
	{
		[XmlElementAttribute("DayFile")]
		public string DayFile {get;set;}
		
		[XmlElementAttribute("NightFile")]
		public string NightFile {get;set;}
		
		[XmlElementAttribute("DayWinterFile")]
		public string DayWinterFile {get;set;}
		
		[XmlElementAttribute("NightWinterFile")]
		public string NightWinterFile {get;set;}
		
		[XmlElementAttribute("DayHolidayFile")]
		public string DayHolidayFile {get;set;}
		
		[XmlElementAttribute("NightHolidayFile")]
		public string NightHolidayFile {get;set;}
		
		[XmlElementAttribute("DayVoxelFile")]
		public string DayVoxelFile {get;set;}
		
		[XmlElementAttribute("NightVoxelFile")]
		public string NightVoxelFile {get;set;}
		
		[XmlElementAttribute("DayFalloutFile")]
		public string DayFalloutFile {get;set;}
		
		[XmlElementAttribute("NightFalloutFile")]
		public string NightFalloutFile {get;set;}
		
		[XmlElementAttribute("x")]
		public int x {get;set;}
		
		[XmlElementAttribute("y")]
		public int y {get;set;}
		
		[XmlElementAttribute("WinterX")]
		public int WinterX {get;set;}
		
		[XmlElementAttribute("WinterY")]
		public int WinterY {get;set;}
		
		[XmlElementAttribute("FalloutX")]
		public int FalloutX {get;set;}
		
		[XmlElementAttribute("FalloutY")]
		public int FalloutY {get;set;}

		[XmlElementAttribute("VoxelX")]
		public int VoxelX {get;set;}
		
		[XmlElementAttribute("VoxelY")]
		public int VoxelY {get;set;}
		
		[XmlElementAttribute("HolidayX")]
		public int HolidayX {get;set;}
		
		[XmlElementAttribute("HolidayY")]
		public int HolidayY {get;set;}
	}
		
	/// <summary>
	/// Reads the already parsed XmlDocument through an XmlNodeReader. The 'as' cast gives null if
	/// the deserialized object is not a Houses.
	/// </summary>
	public static HousesXML.Houses Load(System.Xml.XmlDocument doc)
	{
		var serializer = new XmlSerializer(typeof(HousesXML.Houses));
        using (var reader = new XmlNodeReader(doc))
        {
            return serializer.Deserialize(reader) as HousesXML.Houses;
        }
	}
}

public class HouseData
{
    /// <summary>
    /// GetHouseData never sets this field, so returned records leave it null.
    /// </summary>
    public string name;
	public int Id;
	public int Position;
	public Vector3 Location;
	public string DayFile;
	public string NightFile;
}

/// <summary>
/// Derives from ILoaded&lt;XmlDocument&gt;. Load receives the document, and GetHouseData reads what
/// Load stored.
/// </summary>
public abstract class IHouseService : ILoaded<XmlDocument>
{
	public abstract void Load(XmlDocument xmlDoc);
	
	public abstract HouseData GetHouseData(int id, int position, HouseType type);
}
