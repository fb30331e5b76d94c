// Stand-in for the TestTween scene file's inspector values (see SceneValues in the engine stand-in).
namespace StandInPlayer
{
	public static partial class SceneTable
	{
		public static readonly string[] TestTweenValues =
		{
			// The image that the tweens fade and move.
			"TestTweenController.Image = new",
		};
	}
}
