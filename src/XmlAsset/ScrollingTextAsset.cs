namespace XmlAsset
{
    /// <summary>
    /// Xml element for animating Scrolling text
    /// </summary>
    public class ScrollingTextAsset : TextAsset
    {
    }
}
