// Stand-in for the Unity engine: Color, Color32 and ColorUtility.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Color : IEquatable<Color>
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1f; }

		public static Color red => new Color(1f, 0f, 0f, 1f);
		public static Color green => new Color(0f, 1f, 0f, 1f);
		public static Color blue => new Color(0f, 0f, 1f, 1f);
		public static Color white => new Color(1f, 1f, 1f, 1f);
		public static Color black => new Color(0f, 0f, 0f, 1f);
		public static Color yellow => new Color(1f, 0.921568632f, 0.0156862754f, 1f);
		public static Color cyan => new Color(0f, 1f, 1f, 1f);
		public static Color magenta => new Color(1f, 0f, 1f, 1f);
		public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1f);
		public static Color grey => new Color(0.5f, 0.5f, 0.5f, 1f);

		public float this[int index]
		{
			get => index switch { 0 => r, 1 => g, 2 => b, 3 => a, _ => throw new IndexOutOfRangeException() };
			set { switch (index) { case 0: r = value; break; case 1: g = value; break; case 2: b = value; break; case 3: a = value; break; default: throw new IndexOutOfRangeException(); } }
		}

		public static Color Lerp(Color a, Color b, float t) { t = Mathf.Clamp01(t); return LerpUnclamped(a, b, t); }
		public static Color LerpUnclamped(Color a, Color b, float t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);

		public static Color operator +(Color a, Color b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
		public static Color operator -(Color a, Color b) => new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a);
		public static Color operator *(Color a, Color b) => new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a);
		public static Color operator *(Color a, float f) => new Color(a.r * f, a.g * f, a.b * f, a.a * f);
		public static Color operator *(float f, Color a) => new Color(a.r * f, a.g * f, a.b * f, a.a * f);
		public static Color operator /(Color a, float f) => new Color(a.r / f, a.g / f, a.b / f, a.a / f);
		/// <summary>
		/// Exact per-channel comparison; Unity's == on Color compares the two as Vector4 and treats
		/// colours as equal when their difference has a squared length below about 1e-10, while its
		/// Equals stays exact.
		/// </summary>
		public static bool operator ==(Color a, Color b) => a.Equals(b);
		public static bool operator !=(Color a, Color b) => !a.Equals(b);
		public static implicit operator Vector4(Color c) => new Vector4(c.r, c.g, c.b, c.a);
		public static implicit operator Color(Vector4 v) => new Color(v.x, v.y, v.z, v.w);

		public bool Equals(Color other) => r == other.r && g == other.g && b == other.b && a == other.a;
		public override bool Equals(object obj) => obj is Color c && Equals(c);
		public override int GetHashCode() => HashCode.Combine(r, g, b, a);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
	}

	[Serializable]
	public struct Color32 : IEquatable<Color32>
	{
		public byte r;
		public byte g;
		public byte b;
		public byte a;

		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static implicit operator Color32(Color c) => new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
		public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);

		public static Color32 Lerp(Color32 a, Color32 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color32((byte)(a.r + (b.r - a.r) * t), (byte)(a.g + (b.g - a.g) * t), (byte)(a.b + (b.b - a.b) * t), (byte)(a.a + (b.a - a.a) * t));
		}

		private static byte ToByte(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255f);

		public bool Equals(Color32 other) => r == other.r && g == other.g && b == other.b && a == other.a;
		public override bool Equals(object obj) => obj is Color32 c && Equals(c);
		public override int GetHashCode() => HashCode.Combine(r, g, b, a);
		public override string ToString() => string.Format("RGBA({0}, {1}, {2}, {3})", r, g, b, a);
	}

	public static class ColorUtility
	{
		public static string ToHtmlStringRGB(Color color)
		{
			Color32 c = color;
			return string.Format("{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b);
		}

		public static string ToHtmlStringRGBA(Color color)
		{
			Color32 c = color;
			return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", c.r, c.g, c.b, c.a);
		}

		// Reads #RGB, #RGBA, #RRGGBB, #RRGGBBAA and the colour names the engine knows.
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = new Color(0f, 0f, 0f, 1f);
			if (string.IsNullOrEmpty(htmlString))
			{
				return false;
			}
			if (htmlString[0] != '#')
			{
				switch (htmlString.ToLowerInvariant())
				{
					case "red": color = Color.red; return true;
					case "cyan": color = Color.cyan; return true;
					case "blue": color = Color.blue; return true;
					case "darkblue": color = new Color32(0, 0, 160, 255); return true;
					case "lightblue": color = new Color32(173, 216, 230, 255); return true;
					case "purple": color = new Color32(128, 0, 128, 255); return true;
					case "yellow": color = new Color32(255, 255, 0, 255); return true;
					case "lime": color = new Color32(0, 255, 0, 255); return true;
					case "fuchsia": case "magenta": color = Color.magenta; return true;
					case "white": color = Color.white; return true;
					case "silver": color = new Color32(192, 192, 192, 255); return true;
					case "grey": case "gray": color = new Color32(128, 128, 128, 255); return true;
					case "black": color = Color.black; return true;
					case "orange": color = new Color32(255, 165, 0, 255); return true;
					case "brown": color = new Color32(165, 42, 42, 255); return true;
					case "maroon": color = new Color32(128, 0, 0, 255); return true;
					case "green": color = new Color32(0, 128, 0, 255); return true;
					case "olive": color = new Color32(128, 128, 0, 255); return true;
					case "navy": color = new Color32(0, 0, 128, 255); return true;
					case "teal": color = new Color32(0, 128, 128, 255); return true;
					case "aqua": color = Color.cyan; return true;
					default: return false;
				}
			}
			string hex = htmlString.Substring(1);
			foreach (char ch in hex)
			{
				if (!Uri.IsHexDigit(ch))
				{
					return false;
				}
			}
			if (hex.Length == 3 || hex.Length == 4)
			{
				string wide = "";
				foreach (char ch in hex)
				{
					wide += new string(ch, 2);
				}
				hex = wide;
			}
			if (hex.Length != 6 && hex.Length != 8)
			{
				return false;
			}
			byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
			byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
			byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
			byte a = hex.Length == 8 ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) : (byte)255;
			color = new Color32(r, g, b, a);
			return true;
		}
	}
}
