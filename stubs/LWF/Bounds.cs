// Stands in for the LWF runtime: the box a movie covers.
namespace LWF
{
	public class Bounds
	{
		public float xMin;
		public float xMax;
		public float yMin;
		public float yMax;
	}
}
