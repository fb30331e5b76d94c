/// <summary>
/// Resource paths for sounds and music, given as relative paths without file extensions. They are
/// grouped as common clicks and errors, water wheel, login and home music, purchase and ranked
/// cues, cauldron fanfare, in-game phase music and cues, and one sound per death animation, with
/// male and female variants for hanging and burning. Some names share a path:
/// WATERWHEEL_START_SOUND and WATERWHEEL_RUMBLE_SOUND, RANKED_POPUP and RESURRECTION_SOUND, and
/// WHISPER and WHISPER_SOUND, so replacing one file changes each of those names. ERROR and
/// ERROR_SOUND point to different folders.
/// </summary>
public struct Sounds
{
	public const string
		CLICK1 = "Sound/Common/ClickSound",
		CLICK2 = "Sound/Common/ClickSound2",
		CLICK3 = "Sound/Common/ClickSound3",
		ERROR = "Sound/Common/Error",
		CHATBOX = "Sound/Common/ChatboxSound",

		WATERWHEEL_CLICK1 = "Sound/WaterWheel/Click1",
		WATERWHEEL_CLICK2 = "Sound/WaterWheel/Click2",
		WATERWHEEL_CLICK3 = "Sound/WaterWheel/Click3",
		WATERWHEEL_CLICK4 = "Sound/WaterWheel/Click4",
		WATERWHEEL_END_SOUND = "Sound/WaterWheel/EndWheel",
		WATERWHEEL_START_SOUND = "Sound/WaterWheel/SmallRumbleOnStart",
		WATERWHEEL_RUMBLE_SOUND = "Sound/WaterWheel/SmallRumbleOnStart",
		WATERWHEEL_LOOP_SOUND = "Sound/WaterWheel/LoopWheel",

		LOGIN_MUSIC = "Sound/Login/LoginMusic",
		HOMEPAGE_MUSIC = "Sound/Home/HomepageMusic",
		LOGIN_MUSIC_HOLIDAY = "Sound/Login/LoginMusicHoliday",

		RANKED_POPUP = "Sound/Home/RankedQueueSound",
		PURCHASE_SUCCESS = "Sound/Home/PurchaseSound",

		FANFARE_SOUND = "Sound/Cauldron/CauldronFanfare",

		NIGHT_MUSIC = "Sound/Game/NightMusic",
		DAY_MUSIC = "Sound/Game/DayMusic",
		VOTING_MUSIC = "Sound/Game/VotingMusic",
		JUDGEMENT_MUSIC = "Sound/Game/Judgement",
		DISCUSSION_MUSIC = "Sound/Game/DiscussionMusic",

		ROOSTER = "Sound/Game/Rooster",
		CHURCH_BELL = "Sound/Game/ChurchBell",
		WOLF = "Sound/Game/Wolves",
		WHISPER = "Sound/Game/WhisperSound",
		RESURRECTION_SOUND = "Sound/Home/RankedQueueSound",

		SELECTION_MUSIC 			= "Sound/Home/SelectionMusic",
		WHISPER_SOUND 				= "Sound/Game/WhisperSound",
		VICTORY_MUSIC 				= "Sound/Game/VictoryMusic",
		DEFEAT_MUSIC 				= "Sound/Game/DefeatMusic",
		HANGING_MALE_SOUND 			= "Sound/Game/HangingSoundMale",
		HANGING_FEMALE_SOUND 		= "Sound/Game/HangingSoundFemale",
		BURNING_MALE_SOUND 			= "Sound/Game/BurningSoundMale",
		BURNING_FEMALE_SOUND 		= "Sound/Game/BurningSoundFemale",
		ROCK_DEATH_SOUND 			= "Sound/Game/RockDeathSound",
		LIGHTNING_DEATH_SOUND 		= "Sound/Game/LightningDeathSound",
		DROWNING_DEATH_SOUND 		= "Sound/Game/DrowningDeathSound",
		GUILLOTINE_DEATH_SOUND 		= "Sound/Game/GuillotineDeathSound",
		PIXEL_DEATH_SOUND 			= "Sound/Game/PixelDeathSound",
		BLAST_OFF_DEATH_SOUND 		= "Sound/Game/BlastOffDeathSound",
		ERROR_SOUND 				= "Sound/Game/Error";
}
