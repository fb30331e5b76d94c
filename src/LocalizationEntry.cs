/// <summary>
/// Plain record pairing a string id with its text and font.
/// </summary>
public class LocalizationEntry
{
    public string Id;
    public string Text;
    public string Font;
}
