// Stand-in for the GameSimulator scene file's inspector values (see SceneValues in the engine stand-in).
namespace StandInPlayer
{
	public static partial class SceneTable
	{
		public static readonly string[] GameSimulatorValues =
		{
			// The Game scene's values come first; the start builds the debug services, whose game service the simulator drives.
			"Bootstrap.CustomServiceLocator = {_classRef: \"DebugServiceLocator, Client\"}",
			// The role wheel's slot of the chosen role, with its labels (the Game scene's values lack it as yet).
			"GameSceneUIController.RoleRevealPanel.WaterWheelController.SelectedRoleSlot = new",
		};
	}
}
