// Stand-in for the TestScene scene file's inspector values (see SceneValues in the engine stand-in).
namespace StandInPlayer
{
	public static partial class SceneTable
	{
		public static readonly string[] TestSceneValues =
		{
			"TestSceneController.CharacterPrefab = prefab <GameCharacterController>",
			"TestSceneController/AllIdleButton.Button.onClick += @TestSceneController.AllIdle",
			"TestSceneController/AllWalkForwardButton.Button.onClick += @TestSceneController.AllWalkForward",
			"TestSceneController/AllWalkBackButton.Button.onClick += @TestSceneController.AllWalkBack",
		};
	}
}
