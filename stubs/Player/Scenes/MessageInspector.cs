// Stand-in for the MessageInspector scene file's inspector values (see SceneValues in the engine stand-in).
namespace StandInPlayer
{
	public static partial class SceneTable
	{
		public static readonly string[] MessageInspectorValues =
		{
			// The row of a received message: its id and name, a button that selects it. (The server view's values come first.)
			"MessageInspectorController.ItemRenderer = prefab Row <MessageInspectorListItem, Button> {Button.onClick += @.HandleClicked}",
		};
	}
}
