/*
 * The game type and game mode the home screen has selected, as it hands them on: each wraps the
 * rules' own GameType or GameMode and converts from it (and the mode back to it).
 */
public class GameModeData
{
	public class GameModeType
	{
		public GameType Type;

		public string Name
		{
			get { return Type.Name; }
		}

		public static implicit operator GameModeType(GameType type)
		{
			return type == null ? null : new GameModeType { Type = type };
		}
	}

	public class GameMode
	{
		public global::GameMode Mode;

		public string Name
		{
			get { return Mode.Name; }
		}

		public static implicit operator GameMode(global::GameMode mode)
		{
			return mode == null ? null : new GameMode { Mode = mode };
		}

		public static implicit operator global::GameMode(GameMode data)
		{
			return data == null ? null : data.Mode;
		}
	}
}
