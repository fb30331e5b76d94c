// Stand-in for the TextMesh Pro package (TMPro): the input field keeps its text and raises its events; no keyboard is read.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_InputField : Selectable
	{
		public delegate char OnValidateInput(string text, int charIndex, char addedChar);

		public class SubmitEvent : UnityEvent<string>
		{
		}

		public class OnChangeEvent : UnityEvent<string>
		{
		}

		private string text_ = "";
		private Graphic placeholder_;
		private readonly SubmitEvent onSubmit_ = new SubmitEvent();
		private readonly SubmitEvent onEndEdit_ = new SubmitEvent();
		private readonly OnChangeEvent onValueChanged_ = new OnChangeEvent();

		public OnValidateInput onValidateInput;

		public SubmitEvent onSubmit
		{
			get { return onSubmit_; }
		}

		public SubmitEvent onEndEdit
		{
			get { return onEndEdit_; }
		}

		public OnChangeEvent onValueChanged
		{
			get { return onValueChanged_; }
		}

		// Set as a script sets it (no validation); a change calls onValueChanged.
		public string text
		{
			get { return text_; }
			set
			{
				string newText = value ?? "";
				if (newText == text_)
				{
					return;
				}
				text_ = newText;
				onValueChanged_.Invoke(text_);
			}
		}

		public bool readOnly { get; set; }
		public bool shouldHideMobileInput { get; set; }

		// No one presses Escape here.
		public bool wasCanceled
		{
			get { return false; }
		}

		// As in a scene, the field has a placeholder text under it; a blank field gets one on first use.
		public Graphic placeholder
		{
			get
			{
				if (placeholder_ == null)
				{
					GameObject go = new GameObject("Placeholder");
					go.transform.SetParent(transform, false);
					placeholder_ = go.AddComponent<TextMeshProUGUI>();
				}
				return placeholder_;
			}
			set { placeholder_ = value; }
		}

		public void ActivateInputField()
		{
		}

		public void MoveToEndOfLine(bool shift, bool ctrl)
		{
		}

		// Enter pressed in the field (eventData may be null): onSubmit, then onEndEdit, with the text.
		public virtual void OnSubmit(BaseEventData eventData)
		{
			if (!IsActive() || !IsInteractable())
			{
				return;
			}
			onSubmit_.Invoke(text_);
			onEndEdit_.Invoke(text_);
		}
	}
}
