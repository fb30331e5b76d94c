using UnityEngine;

/// <summary>
/// One town background: its name and id, day and night image files, each with two mobile variants,
/// a lynch file with position and scale, and a HouseType.
/// </summary>
public struct BackgroundData
{
	public string Name;
	public int Id;
	public string DayFile;
	public string DayFileMobile1;
	public string DayFileMobile2;
	public string DayLynchFile;
	public Vector3 DayLynchPosition;
	public Vector3 DayLynchScale;
	public string NightFile;
	public string NightFileMobile1;
	public string NightFileMobile2;
	public string NightLynchFile;
	public Vector3 NightLynchPosition;
	public Vector3 NightLynchScale;
	public HouseType HouseType;
}
