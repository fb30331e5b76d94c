// Stand-in for the TestChat scene file's inspector values (see SceneValues in the engine stand-in).
namespace StandInPlayer
{
	public static partial class SceneTable
	{
		public static readonly string[] TestChatValues =
		{
			// A line with a name (0) and one without (1), in the default style.
			"TestChat.chat.ListItemRenderers = [prefab ChatLine, prefab NoticeLine]",
			"TestChat.chat.ChatStyles = {\"\": new}",
		};
	}
}
