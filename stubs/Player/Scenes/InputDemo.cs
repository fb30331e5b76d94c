// Stand-in for the InputDemo scene file's inspector values (see SceneValues in the engine stand-in).
namespace StandInPlayer
{
	public static partial class SceneTable
	{
		public static readonly string[] InputDemoValues =
		{
			"InputDemoController.submitButton.onClick += @InputDemoController.onSubmitButtonClick",
		};
	}
}
