/*
 * Turns parsed background definitions into BackgroundData records. Load must be called first to
 * deserialize the XML. GetBackground then copies one entry's file names and converts its lynch
 * positions from a 3000x1600 design space, measured from the top-left, into world units.
 */
using System.Xml;
using UnityEngine;

public class BackgroundService : IBackgroundService
{
    private BackgroundsXML.Backgrounds backgroundsXML_;
    private Vector2 designResolution_ = new Vector2(3000f, 1600f);

    public BackgroundService(PlatformConfig config)
    {
    }

    public override void Load(XmlDocument xmlData)
    {
        backgroundsXML_ = BackgroundsXML.Load(xmlData);
    }

    /// <summary>
    /// The id is a position in the loaded array, not the id element, so an index outside the array
    /// throws IndexOutOfRangeException. HouseType values 0 to 4 are cast to the enum, and any other
    /// value becomes Standard.
    /// </summary>
    public override BackgroundData GetBackground(int id)
    {
        BackgroundData data = new BackgroundData();
        BackgroundsXML.Background background = backgroundsXML_.backgrounds[id];
        data.Id = background.id;
        data.Name = background.Name;
        data.DayFile = background.DayFile;
        data.DayFileMobile1 = background.DayFileMobile1;
        data.DayFileMobile2 = background.DayFileMobile2;
        data.DayLynchFile = background.DayLynchFile;
        data.DayLynchPosition = WorldVectorFromDesignCoordinates(background.DayLynchX, background.DayLynchY);
        data.DayLynchScale = new Vector3(background.DayLynchScaleX, background.DayLynchScaleY);
        data.NightFile = background.NightFile;
        data.NightFileMobile1 = background.NightFileMobile1;
        data.NightFileMobile2 = background.NightFileMobile2;
        data.NightLynchFile = background.NightLynchFile;
        data.NightLynchPosition = WorldVectorFromDesignCoordinates(background.NightLynchX, background.NightLynchY);
        data.NightLynchScale = new Vector3(background.NightLynchScaleX, background.NightLynchScaleY);
        if (background.HouseType >= 0 && background.HouseType <= 4)
        {
            data.HouseType = (HouseType)background.HouseType;
        }
        else
        {
            data.HouseType = HouseType.Standard;
        }
        return data;
    }

    /// <summary>
    /// Centers the design space, flips Y, and uses 100 design pixels per world unit. For example,
    /// (1500, 800) gives (0, 0, 1) and (3000, 0) gives (15, 8, 1). Z is always 1.
    /// </summary>
    private Vector3 WorldVectorFromDesignCoordinates(float x, float y)
    {
        return new Vector3((x - designResolution_.x / 2f) / 100f, (designResolution_.y - y - designResolution_.y / 2f) / 100f, 1f);
    }
}
