// Stand-in for the Test scene file's inspector values (see SceneValues in the engine stand-in).
namespace StandInPlayer
{
	public static partial class SceneTable
	{
		public static readonly string[] TestValues =
		{
			"TestController/PopupButton.Button.onClick += @TestController.HandleTriggerPopup",
		};
	}
}
