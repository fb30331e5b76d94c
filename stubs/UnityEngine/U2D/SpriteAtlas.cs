// Stand-in for the Unity engine's UnityEngine.U2D sprite atlas: it holds no art and hands out a blank sprite of the asked name.
namespace UnityEngine.U2D
{
	public class SpriteAtlas : Object
	{
		public Sprite GetSprite(string name)
		{
			Sprite sprite = Sprite.Create(null, new Rect(0f, 0f, 0f, 0f), Vector2.zero);
			sprite.name = name;
			return sprite;
		}
	}
}
