/*
 * The taunt data service: every taunt, or one by id, as loaded from the taunts data file.
 */
using System.Collections.Generic;
using System.Xml;

public abstract class ITauntService : ILoaded<XmlDocument>
{
	public abstract void Load(XmlDocument xmlDoc);

	public abstract List<TauntData> GetTauntData();

	public abstract TauntData GetTauntData(int id);
}
