/// <summary>
/// Empty abstract base with no members, used as the platform service type.
/// </summary>
public abstract class IPlatformService
{

}
