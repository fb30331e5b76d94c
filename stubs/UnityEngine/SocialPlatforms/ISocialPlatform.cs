// Stand-in for the Unity engine's UnityEngine.SocialPlatforms: the scripts only import the namespace, which needs one type to exist.
namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
	}
}
