// Stand-in for the Unity engine: assets and renderers as plain holders of their values (nothing is drawn or played).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			if (type.Assembly != typeof(ScriptableObject).Assembly)
			{
				Internal.Engine.FillPlainFields(so, typeof(ScriptableObject), 0);
			}
			Internal.Engine.CallMessage(so, "Awake");
			Internal.Engine.CallMessage(so, "OnEnable");
			return so;
		}
	}

	public class TextAsset : Object
	{
		private readonly byte[] bytes_;

		public TextAsset() : this("") { }
		public TextAsset(string text) { bytes_ = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { bytes_ = bytes; }

		public string text => Encoding.UTF8.GetString(bytes_);
		public override string ToString() => text;
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1,
		Trilinear = 2
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7,
		DXT1 = 10,
		DXT5 = 12,
		RGBA4444 = 13,
		BGRA32 = 14,
		PVRTC_RGB2 = 30,
		PVRTC_RGBA2 = 31,
		PVRTC_RGB4 = 32,
		PVRTC_RGBA4 = 33,
		ETC_RGB4 = 34,
		ETC2_RGB = 45,
		ETC2_RGBA8 = 47
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	public class Texture2D : Texture
	{
		private byte[] data_ = new byte[0];

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
			format = textureFormat;
		}

		public TextureFormat format { get; private set; }

		public void LoadRawTextureData(byte[] data) { data_ = data ?? new byte[0]; }
		/// <summary>
		/// Keeps the bytes and returns true without decoding them, so width and height stay as
		/// constructed; Unity decodes PNG or JPG data, resizes the texture to the image and returns
		/// false on data it cannot read.
		/// </summary>
		public bool LoadImage(byte[] data) { data_ = data ?? new byte[0]; return true; }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
	}

	public enum SpriteMeshType
	{
		FullRect = 0,
		Tight = 1
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public Vector4 border { get; private set; }
		/// <summary>
		/// Centred on the origin whatever the pivot; Unity offsets a sprite's bounds by its pivot,
		/// so a sprite pivoted at a corner has its bounds off centre.
		/// </summary>
		public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot, pixelsPerUnit, 0, SpriteMeshType.Tight, Vector4.zero);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) => Create(texture, rect, pivot, pixelsPerUnit, extrude, SpriteMeshType.Tight, Vector4.zero);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) => Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, Vector4.zero);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, border = border, name = texture != null ? texture.name : "" };
		}
	}

	public class Shader : Object
	{
	}

	public class Material : Object
	{
		private readonly Dictionary<string, object> values_ = new Dictionary<string, object>();
		private readonly HashSet<string> keywords_ = new HashSet<string>();

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			foreach (KeyValuePair<string, object> pair in source.values_)
			{
				values_[pair.Key] = pair.Value is float[] a ? (float[])a.Clone() : pair.Value;
			}
			keywords_.UnionWith(source.keywords_);
		}

		public Shader shader { get; set; }

		public void SetColor(string name, Color value) => values_[name] = value;
		public Color GetColor(string name) => values_.TryGetValue(name, out object v) && v is Color c ? c : Color.white;
		public void SetFloat(string name, float value) => values_[name] = value;
		public float GetFloat(string name) => values_.TryGetValue(name, out object v) && v is float f ? f : 0f;
		public void SetInt(string name, int value) => values_[name] = (float)value;
		public int GetInt(string name) => (int)GetFloat(name);
		public void SetFloatArray(string name, float[] values) => values_[name] = values;
		public void SetFloatArray(string name, List<float> values) => values_[name] = values.ToArray();
		public float[] GetFloatArray(string name) => values_.TryGetValue(name, out object v) ? v as float[] : null;
		public void SetVector(string name, Vector4 value) => values_[name] = value;
		public Vector4 GetVector(string name) => values_.TryGetValue(name, out object v) && v is Vector4 f ? f : default(Vector4);
		public void EnableKeyword(string keyword) => keywords_.Add(keyword);
		public void DisableKeyword(string keyword) => keywords_.Remove(keyword);
		public bool IsKeywordEnabled(string keyword) => keywords_.Contains(keyword);
	}

	public class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Color32[] colors32 { get; set; } = new Color32[0];
		public Bounds bounds { get; set; }
	}

	public class AudioClip : Object
	{
		public float length { get; set; }
		public int channels { get; set; } = 1;
		public int frequency { get; set; } = 44100;
	}

	public enum AudioType
	{
		UNKNOWN = 0,
		ACC = 1,
		AIFF = 2,
		IT = 10,
		MOD = 12,
		MPEG = 13,
		OGGVORBIS = 14,
		S3M = 17,
		WAV = 20,
		XM = 21,
		XMA = 22,
		VAG = 23,
		AUDIOQUEUE = 24
	}

	public class AudioSource : Behaviour
	{
		private bool playing_;
		private float playStart_;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		/// <summary>
		/// Nothing advances this while a clip plays, and isPlaying above uses the clip length
		/// unscaled by pitch; in Unity time tracks the playback position and a higher pitch ends
		/// the clip sooner.
		/// </summary>
		public float time { get; set; }

		// A clip plays for its length (a blank clip for none); a looping one until stopped.
		public bool isPlaying => playing_ && (loop || Time.time < playStart_ + (clip != null ? clip.length : 0f));

		public void Play()
		{
			playing_ = clip != null;
			playStart_ = Time.time;
		}

		public void Stop() => playing_ = false;
	}

	public struct AnimatorStateInfo
	{
		internal int hash_;

		public float length => 0f;
	}

	// Keeps the parameters set and the state last played; states have no length.
	public class Animator : Behaviour
	{
		private readonly Dictionary<string, object> parameters_ = new Dictionary<string, object>();
		private readonly HashSet<string> triggers_ = new HashSet<string>();
		private int stateHash_;

		public float speed { get; set; } = 1f;

		public static int StringToHash(string name)
		{
			unchecked
			{
				int hash = (int)2166136261;
				foreach (char c in name)
				{
					hash = (hash ^ c) * 16777619;
				}
				return hash;
			}
		}

		public void Play(string stateName) => stateHash_ = StringToHash(stateName);
		public void Play(string stateName, int layer) => Play(stateName);
		public void Play(string stateName, int layer, float normalizedTime) => Play(stateName);
		public void Play(int stateNameHash) => stateHash_ = stateNameHash;
		public void Play(int stateNameHash, int layer) => Play(stateNameHash);
		public void Play(int stateNameHash, int layer, float normalizedTime) => Play(stateNameHash);
		public void SetTrigger(string name) => triggers_.Add(name);
		public void SetBool(string name, bool value) => parameters_[name] = value;
		public void SetFloat(string name, float value) => parameters_[name] = value;
		public float GetFloat(string name) => parameters_.TryGetValue(name, out object v) && v is float f ? f : 0f;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { hash_ = stateHash_ };
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
		public Bounds bounds { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public Vector2 size { get; set; }
	}

	public class Camera : Behaviour
	{
		// The first enabled camera on an active object tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (Camera camera in FindObjectsOfType<Camera>())
				{
					if (camera.enabled && camera.CompareTag("MainCamera"))
					{
						return camera;
					}
				}
				return null;
			}
		}

		public float orthographicSize { get; set; } = 5f;
		public bool orthographic { get; set; } = true;
		public float fieldOfView { get; set; } = 60f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public int cullingMask { get; set; } = -1;
	}

	public class Canvas : Behaviour
	{
		public float scaleFactor { get; set; } = 1f;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public float planeDistance { get; set; } = 100f;
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}

	public class CanvasRenderer : Component
	{
		private float alpha_ = 1f;
		private Color color_ = Color.white;

		public void SetAlpha(float alpha) => alpha_ = alpha;
		public void SetColor(Color color) => color_ = color;
		public Color GetColor() => color_;
		public void Clear() { }
	}

	public enum WrapMode
	{
		Once = 1,
		Loop = 2,
		PingPong = 4,
		Default = 0,
		ClampForever = 8,
		Clamp = 1
	}

	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	// Evaluates the curve as cubic Hermite segments between keys, clamped at the ends.
	[Serializable]
	public class AnimationCurve
	{
		private readonly List<Keyframe> keys_ = new List<Keyframe>();

		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys)
		{
			foreach (Keyframe k in keys)
			{
				AddKey(k);
			}
		}

		/// <summary>
		/// Evaluate ignores both wrap modes and always clamps to the first and last key; Unity
		/// loops or ping-pongs outside the keys when these are set to Loop or PingPong.
		/// </summary>
		public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
		public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;
		public Keyframe[] keys
		{
			get => keys_.ToArray();
			set { keys_.Clear(); foreach (Keyframe k in value) AddKey(k); }
		}
		public int length => keys_.Count;
		public Keyframe this[int index] => keys_[index];

		/// <summary>
		/// A key at a time already present is inserted after the existing ones, so duplicates pile
		/// up; Unity's AddKey refuses such a key and returns -1.
		/// </summary>
		public int AddKey(Keyframe key)
		{
			int index = keys_.FindIndex(k => k.time > key.time);
			if (index < 0)
			{
				index = keys_.Count;
			}
			keys_.Insert(index, key);
			return index;
		}

		public float Evaluate(float time)
		{
			if (keys_.Count == 0)
			{
				return 0f;
			}
			if (time <= keys_[0].time)
			{
				return keys_[0].value;
			}
			Keyframe last = keys_[keys_.Count - 1];
			if (time >= last.time)
			{
				return last.value;
			}
			int i = 1;
			while (keys_[i].time < time)
			{
				i++;
			}
			Keyframe a = keys_[i - 1], b = keys_[i];
			float dt = b.time - a.time;
			float t = (time - a.time) / dt;
			float t2 = t * t, t3 = t2 * t;
			return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * a.outTangent * dt
				+ (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * b.inTangent * dt;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
			new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
	}

	/// <summary>
	/// Holds only a translation, rotation and scale rather than sixteen entries, so only identity,
	/// TRS and MultiplyPoint3x4 exist; Unity's Matrix4x4 is a full 4x4 matrix with entries,
	/// multiplication and inverse.
	/// </summary>
	public struct Matrix4x4
	{
		private Vector3 translation_;
		private Quaternion rotation_;
		private Vector3 scale_;

		public static Matrix4x4 identity => TRS(Vector3.zero, Quaternion.identity, Vector3.one);

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) => new Matrix4x4 { translation_ = pos, rotation_ = q, scale_ = s };

		public Vector3 MultiplyPoint3x4(Vector3 point) => translation_ + rotation_ * Vector3.Scale(scale_, point);
	}

	public enum DrivenTransformProperties
	{
		None = 0,
		All = -1,
		AnchoredPositionX = 2,
		AnchoredPositionY = 4,
		AnchoredPosition = 6,
		AnchorMinX = 256,
		AnchorMinY = 512,
		AnchorMaxX = 1024,
		AnchorMaxY = 2048,
		AnchorMin = 768,
		AnchorMax = 3072,
		Anchors = 3840,
		SizeDeltaX = 4096,
		SizeDeltaY = 8192,
		SizeDelta = 12288,
		PivotX = 16384,
		PivotY = 32768,
		Pivot = 49152
	}

	public struct DrivenRectTransformTracker
	{
		public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties) { }
		public void Clear() { }
	}
}
