// Stand-in for the Unity engine's UnityEngine.UI graphics (Graphic, Image, RawImage, Text): they keep their values and draw nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public interface IMaterialModifier
	{
		Material GetModifiedMaterial(Material baseMaterial);
	}

	public abstract class Graphic : UIBehaviour
	{
		private Color color_ = Color.white;
		private bool raycastTarget_ = true;
		private Material material_;

		public virtual Color color
		{
			get { return color_; }
			set { color_ = value; }
		}

		public virtual bool raycastTarget
		{
			get { return raycastTarget_; }
			set { raycastTarget_ = value; }
		}

		public virtual Material material
		{
			get { return material_; }
			set { material_ = value; }
		}

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		// Each graphic has its renderer on the same object, as the engine adds it.
		public CanvasRenderer canvasRenderer
		{
			get
			{
				CanvasRenderer renderer = GetComponent<CanvasRenderer>();
				return renderer != null ? renderer : gameObject.AddComponent<CanvasRenderer>();
			}
		}

		// Nothing fades over time here: the renderer takes the final alpha at once.
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			canvasRenderer.SetAlpha(alpha);
		}

		public virtual void SetNativeSize()
		{
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		public enum Type
		{
			Simple = 0,
			Sliced = 1,
			Tiled = 2,
			Filled = 3
		}

		private Sprite sprite_;
		private Type type_ = Type.Simple;
		private float fillAmount_ = 1f;
		private bool preserveAspect_;

		public Sprite sprite
		{
			get { return sprite_; }
			set { sprite_ = value; }
		}

		public Type type
		{
			get { return type_; }
			set { type_ = value; }
		}

		public float fillAmount
		{
			get { return fillAmount_; }
			set { fillAmount_ = Mathf.Clamp01(value); }
		}

		public bool preserveAspect
		{
			get { return preserveAspect_; }
			set { preserveAspect_ = value; }
		}

		// The native size of an image is the size of its sprite.
		public override void SetNativeSize()
		{
			if (sprite_ != null && rectTransform != null)
			{
				rectTransform.anchorMax = rectTransform.anchorMin;
				rectTransform.sizeDelta = new Vector2(sprite_.rect.width, sprite_.rect.height);
			}
		}
	}

	public class RawImage : MaskableGraphic
	{
		private Texture texture_;

		public Texture texture
		{
			get { return texture_; }
			set { texture_ = value; }
		}
	}

	public class Text : MaskableGraphic
	{
		private string text_ = "";

		public virtual string text
		{
			get { return text_; }
			set { text_ = value ?? ""; }
		}
	}
}
