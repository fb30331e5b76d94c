// Stand-in for the TestStitchedBackground scene file's inspector values (see SceneValues in the engine stand-in).
namespace StandInPlayer
{
	public static partial class SceneTable
	{
		public static readonly string[] TestStitchedBackgroundValues =
		{
			// The two images that the background is cut from.
			"TestStitchedBackground.main = \"Backgrounds/Village/Day.png\"",
			"TestStitchedBackground.secondary = \"Backgrounds/Village/Night.png\"",
		};
	}
}
