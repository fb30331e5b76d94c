// Stand-in for the TextMesh Pro package (TMPro): font assets and color gradient presets, plain holders of their values.
using UnityEngine;

namespace TMPro
{
	public class TMP_FontAsset : ScriptableObject
	{
	}

	public class TMP_ColorGradient : ScriptableObject
	{
		public Color topLeft = Color.white;
		public Color topRight = Color.white;
		public Color bottomLeft = Color.white;
		public Color bottomRight = Color.white;
	}
}
