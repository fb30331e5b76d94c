// Stand-in for the TextMesh Pro package (TMPro): text components that keep their text and settings and draw nothing.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	[Flags]
	public enum FontStyles
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		Underline = 4
	}

	public enum TextAlignmentOptions
	{
		TopLeft = 257,
		Top = 258,
		TopRight = 260,
		Left = 513,
		Center = 514,
		Right = 516,
		BottomLeft = 1025,
		Bottom = 1026,
		BottomRight = 1028
	}

	public struct TMP_CharacterInfo
	{
		public bool isVisible;
		public int vertexIndex;
		public int materialReferenceIndex;
		public float baseLine;
	}

	public struct TMP_MeshInfo
	{
		public Vector3[] vertices;
	}

	// No link is ever found in a text that is not drawn, so a link has no id.
	public struct TMP_LinkInfo
	{
		public string GetLinkID()
		{
			return string.Empty;
		}
	}

	// What a drawn text holds: here one entry per character, none of them visible, as nothing is drawn.
	public class TMP_TextInfo
	{
		public int characterCount;
		public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
		public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
		public TMP_MeshInfo[] meshInfo = new TMP_MeshInfo[] { new TMP_MeshInfo { vertices = new Vector3[0] } };
	}

	public static class TMP_TextUtilities
	{
		// Nothing is drawn, so no link lies under any point.
		public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
		{
			return -1;
		}
	}

	// Not abstract here, so that a scene field typed TMP_Text can get a blank text of its own.
	public class TMP_Text : MaskableGraphic
	{
		private static readonly Regex formatArgument_ = new Regex(@"\{([0-2])(?::(\d))?\}");

		private string text_ = "";
		private Material fontMaterial_;
		private Mesh mesh_;
		private TMP_TextInfo textInfo_;

		public virtual string text
		{
			get { return text_; }
			set
			{
				text_ = value ?? "";
				textInfo_ = null;
			}
		}

		// The text with {0}, {1}, {2} replaced by the arguments; {0:2} gives two decimals.
		public void SetText(string sourceText)
		{
			text = sourceText;
		}

		public void SetText(string sourceText, float arg0)
		{
			SetText(sourceText, arg0, 0f, 0f);
		}

		public void SetText(string sourceText, float arg0, float arg1)
		{
			SetText(sourceText, arg0, arg1, 0f);
		}

		public void SetText(string sourceText, float arg0, float arg1, float arg2)
		{
			float[] args = { arg0, arg1, arg2 };
			text = formatArgument_.Replace(sourceText ?? "", m =>
			{
				float value = args[m.Groups[1].Value[0] - '0'];
				int decimals = m.Groups[2].Success ? m.Groups[2].Value[0] - '0' : 0;
				return value.ToString("F" + decimals, CultureInfo.InvariantCulture);
			});
		}

		public float alpha
		{
			get { return color.a; }
			set
			{
				Color c = color;
				c.a = value;
				color = c;
			}
		}

		public TMP_FontAsset font { get; set; }
		public Material fontSharedMaterial { get; set; }
		public float fontSize { get; set; } = 36f;
		public float fontSizeMin { get; set; } = 18f;
		public float fontSizeMax { get; set; } = 72f;
		public bool enableAutoSizing { get; set; }
		public FontStyles fontStyle { get; set; }
		public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
		public float characterSpacing { get; set; }
		public float wordSpacing { get; set; }
		public float lineSpacing { get; set; }
		public float paragraphSpacing { get; set; }
		public bool enableWordWrapping { get; set; } = true;
		public bool richText { get; set; } = true;
		public bool extraPadding { get; set; }
		public Color32 faceColor { get; set; } = new Color32(255, 255, 255, 255);
		public bool enableVertexGradient { get; set; }
		public TMP_ColorGradient colorGradientPreset { get; set; }
		public bool havePropertiesChanged { get; set; }

		// This text's own copy of its material, made on first use.
		public Material fontMaterial
		{
			get
			{
				if (fontMaterial_ == null)
				{
					fontMaterial_ = fontSharedMaterial != null ? new Material(fontSharedMaterial) : new Material((Shader)null);
				}
				return fontMaterial_;
			}
		}

		public Mesh mesh
		{
			get
			{
				if (mesh_ == null)
				{
					mesh_ = new Mesh();
				}
				return mesh_;
			}
		}

		public TMP_TextInfo textInfo
		{
			get
			{
				if (textInfo_ == null)
				{
					textInfo_ = new TMP_TextInfo();
					textInfo_.characterCount = text_.Length;
					textInfo_.characterInfo = new TMP_CharacterInfo[text_.Length];
				}
				return textInfo_;
			}
		}

		public void ForceMeshUpdate()
		{
			havePropertiesChanged = false;
		}

		public void UpdateVertexData()
		{
		}

		// A plain estimate: half the font size per character of the longest line, 1.2 font sizes per line.
		public Vector2 GetPreferredValues()
		{
			string[] lines = text_.Split('\n');
			int longest = 0;
			foreach (string line in lines)
			{
				longest = Math.Max(longest, line.Length);
			}
			return new Vector2(longest * fontSize * 0.5f, lines.Length * fontSize * 1.2f);
		}
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}

	public class TextMeshPro : TMP_Text
	{
	}
}
