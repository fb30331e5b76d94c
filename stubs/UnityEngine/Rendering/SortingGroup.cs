// Stand-in for the Unity engine's UnityEngine.Rendering sorting group: keeps its sorting order, sorts nothing.
namespace UnityEngine.Rendering
{
	public sealed class SortingGroup : Behaviour
	{
		public int sortingOrder { get; set; }
	}
}
