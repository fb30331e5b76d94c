// Stand-in for the DebugSoundView scene file's inspector values (see SceneValues in the engine stand-in).
namespace StandInPlayer
{
	public static partial class SceneTable
	{
		public static readonly string[] DebugSoundViewValues =
		{
			// Each button names the sound that it plays or stops.
			"DebugSoundViewController/PlayMusicButton.Button.onClick += @DebugSoundViewController.HandlePlayMusicButtonClick(\"Sound/Home/HomepageMusic\")",
			"DebugSoundViewController/PlayMusicEffectButton.Button.onClick += @DebugSoundViewController.HandlePlayMusicEffects(\"Sound/Home/HomepageMusic\")",
			"DebugSoundViewController/StopMusicButton.Button.onClick += @DebugSoundViewController.HandleStopMusicButtonClick(\"Sound/Home/HomepageMusic\")",
			"DebugSoundViewController/WaterWheelButton.Button.onClick += @DebugSoundViewController.HandleWaterWheelButtonClick",
		};
	}
}
