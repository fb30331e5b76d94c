/// <summary>
/// How a preview is stored: Image at 0 or Lwf at 1.
/// </summary>
public enum PreviewType
{
	Image = 0x0,
	Lwf = 0x1
}
