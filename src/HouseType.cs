/// <summary>
/// House art styles, used by BackgroundData.HouseType, with Standard at 0.
/// </summary>
public enum HouseType
{
	Standard = 0,
	Winter = 1,
	Fallout = 2,
	Holiday = 3,
	Voxel = 4,
}
