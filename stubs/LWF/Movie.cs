// Stands in for the LWF runtime: a movie clip, a run of frames with a position, a scale and bounds.
using System;

namespace LWF
{
	/// <summary>
	/// Frames count from 0 to totalFrames - 1. While playing, each step moves one frame on and
	/// wraps from the last frame back to frame 0. The stand-in draws nothing, so a movie covers a
	/// unit box.
	/// </summary>
	public class Movie
	{
		private readonly Bounds bounds_ = new Bounds { xMin = 0f, xMax = 1f, yMin = 0f, yMax = 1f };

		public Movie(string name, int totalFrames)
		{
			this.name = name;
			this.totalFrames = totalFrames;
			playing = true;
		}

		public string name { get; private set; }
		public int currentFrame { get; private set; }
		public int totalFrames { get; private set; }
		public bool playing { get; private set; }
		public float x { get; set; }
		public float y { get; set; }
		public float scaleX { get; set; } = 1f;
		public float scaleY { get; set; } = 1f;

		public Bounds GetBounds()
		{
			return new Bounds { xMin = bounds_.xMin, xMax = bounds_.xMax, yMin = bounds_.yMin, yMax = bounds_.yMax };
		}

		/// <summary>
		/// Bounds are known at once, so the callback runs at once.
		/// </summary>
		public void RequestCalculateBounds(Action<Movie> callback)
		{
			callback(this);
		}

		public void Play()
		{
			playing = true;
		}

		public void Stop()
		{
			playing = false;
		}

		public void GotoAndPlay(int frame)
		{
			currentFrame = ClampFrame(frame);
			playing = true;
		}

		public void GotoAndStop(int frame)
		{
			currentFrame = ClampFrame(frame);
			playing = false;
		}

		internal void Advance()
		{
			if (playing)
			{
				currentFrame = currentFrame + 1 < totalFrames ? currentFrame + 1 : 0;
			}
		}

		private int ClampFrame(int frame)
		{
			return Math.Max(0, Math.Min(frame, totalFrames - 1));
		}
	}
}
