// Stand-in for the StateMachineTest scene file's inspector values (see SceneValues in the engine stand-in).
namespace StandInPlayer
{
	public static partial class SceneTable
	{
		public static readonly string[] StateMachineTestValues =
		{
			"StateMachineTestController.submitButton.onClick += @StateMachineTestController.onSubmitButtonClick",
		};
	}
}
