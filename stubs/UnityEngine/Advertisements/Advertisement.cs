// Stand-in for the Unity Ads package (UnityEngine.Advertisements): an ad shows nothing and finishes at once.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static void Show()
		{
			Debug.Log("Advertisement: shown (nothing to show), finished");
		}
	}
}
