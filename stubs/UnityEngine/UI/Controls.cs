// Stand-in for the Unity engine's UnityEngine.UI controls (Slider, Scrollbar, ScrollRect, InputField, Dropdown, CanvasScaler): values and events, no input.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float>
		{
		}

		private float value_;
		private readonly SliderEvent onValueChanged_ = new SliderEvent();

		private float minValue_ = 0f;
		private float maxValue_ = 1f;

		public SliderEvent onValueChanged
		{
			get { return onValueChanged_; }
		}

		// Kept between the slider's ends (0 and 1); a change calls onValueChanged.
		public float value
		{
			get { return value_; }
			set
			{
				float clamped = Mathf.Clamp(value, minValue_, maxValue_);
				if (clamped == value_)
				{
					return;
				}
				value_ = clamped;
				onValueChanged_.Invoke(value_);
			}
		}

		public float normalizedValue
		{
			get { return Mathf.InverseLerp(minValue_, maxValue_, value_); }
			set { this.value = Mathf.Lerp(minValue_, maxValue_, value); }
		}
	}

	public class Scrollbar : Selectable
	{
		private float value_;

		// Kept between 0 and 1.
		public float value
		{
			get { return value_; }
			set { value_ = Mathf.Clamp01(value); }
		}
	}

	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		private Vector2 normalizedPosition_ = Vector2.zero;

		public Vector2 normalizedPosition
		{
			get { return normalizedPosition_; }
			set { normalizedPosition_ = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y)); }
		}

		// Nothing is drawn, so a drag moves nothing.
		public virtual void OnBeginDrag(PointerEventData eventData)
		{
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
		}
	}

	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		private string text_ = "";
		private readonly OnChangeEvent onValueChanged_ = new OnChangeEvent();

		public OnChangeEvent onValueChanged
		{
			get { return onValueChanged_; }
		}

		// A change calls onValueChanged.
		public string text
		{
			get { return text_; }
			set
			{
				string old = text_;
				text_ = value ?? "";
				if (text_ != old)
				{
					onValueChanged_.Invoke(text_);
				}
			}
		}
	}

	// The part that Dropdown and TMPro's TMP_Dropdown share: the options, a value kept within them, and
	// onValueChanged on a change.
	public abstract class DropdownBase<TOption> : Selectable
	{
		public class DropdownEvent : UnityEvent<int>
		{
		}

		protected int value_;
		protected readonly List<TOption> options_ = new List<TOption>();
		private readonly DropdownEvent onValueChanged_ = new DropdownEvent();

		public List<TOption> options
		{
			get { return options_; }
		}

		public DropdownEvent onValueChanged
		{
			get { return onValueChanged_; }
		}

		// Without options the value stays; otherwise it is kept within the options and a change calls onValueChanged.
		public int value
		{
			get { return value_; }
			set
			{
				if (options_.Count == 0)
				{
					return;
				}
				int clamped = Mathf.Clamp(value, 0, options_.Count - 1);
				if (clamped == value_)
				{
					return;
				}
				value_ = clamped;
				onValueChanged_.Invoke(value_);
			}
		}

		protected abstract TOption CreateOption(string text);

		public void AddOptions(List<string> options)
		{
			foreach (string option in options)
			{
				options_.Add(CreateOption(option));
			}
		}
	}

	public class Dropdown : DropdownBase<Dropdown.OptionData>
	{
		public class OptionData
		{
			public OptionData(string text)
			{
				this.text = text;
			}

			public string text { get; set; }
		}

		protected override OptionData CreateOption(string text)
		{
			return new OptionData(text);
		}
	}

	public class CanvasScaler : UIBehaviour
	{
	}
}
