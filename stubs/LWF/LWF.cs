// Stands in for the LWF runtime: the player of one loaded LWF, holding its root movie.
namespace LWF
{
	/// <summary>
	/// The stand-in reads nothing from the data it is given: every LWF has one root movie with
	/// enough frames to reach each frame the game names (the witch's last is 434).
	/// </summary>
	public class LWF
	{
		public const int kFrameCount = 435;

		public LWF(string name)
		{
			this.name = name;
			rootMovie = new Movie(name, kFrameCount);
		}

		public string name { get; private set; }
		public Movie rootMovie { get; private set; }
		public bool interceptByNotAllowOrDenyButtons { get; set; }

		/// <summary>
		/// One step of the player: the root movie moves one frame on if it is playing.
		/// </summary>
		public void Exec()
		{
			rootMovie.Advance();
		}
	}
}
