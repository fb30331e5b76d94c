/*
 * The platform service of a desktop (Steam) build; the platform needs nothing more of it.
 */
public class SteamPlatformService : IPlatformService
{
}
