// Stand-in for the GameSimulator scene file's inspector values (see SceneValues in the engine stand-in).
namespace StandInPlayer
{
	public static partial class SceneTable
	{
		public static readonly string[] GameSimulatorValues =
		{
			// The Game scene's values come first; the start builds the debug services, whose game service the simulator drives.
			"Bootstrap.CustomServiceLocator = {_classRef: \"DebugServiceLocator, Client\"}",
		};
	}
}
