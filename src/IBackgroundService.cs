/*
 * Contract for loading background XML and looking up backgrounds by id.
 */
using System.Xml;

public abstract class IBackgroundService : ILoaded<XmlDocument>
{
    public abstract void Load(XmlDocument xmlDoc);

    public abstract BackgroundData GetBackground(int id);
}
