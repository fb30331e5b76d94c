// Stand-in for the Unity engine's UnityEngine.UI selectables (Selectable, Button, Toggle, ToggleGroup): values and events, no input.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct SpriteState
	{
		public Sprite highlightedSprite { get; set; }
		public Sprite pressedSprite { get; set; }
		public Sprite disabledSprite { get; set; }
	}

	public class Selectable : UIBehaviour
	{
		private bool interactable_ = true;
		private Graphic targetGraphic_;
		private SpriteState spriteState_;

		public bool interactable
		{
			get { return interactable_; }
			set { interactable_ = value; }
		}

		// As on a scene's selectable, the graphic defaults to the one on the same object.
		public Graphic targetGraphic
		{
			get
			{
				if (targetGraphic_ == null)
				{
					targetGraphic_ = GetComponent<Graphic>();
				}
				return targetGraphic_;
			}
			set { targetGraphic_ = value; }
		}

		// A scene's button always has its image; a blank one gets it on first use.
		public Image image
		{
			get
			{
				Image image = targetGraphic as Image;
				if (image == null)
				{
					image = GetComponent<Image>();
					if (image == null)
					{
						image = gameObject.AddComponent<Image>();
					}
					targetGraphic_ = image;
				}
				return image;
			}
			set { targetGraphic_ = value; }
		}

		public SpriteState spriteState
		{
			get { return spriteState_; }
			set { spriteState_ = value; }
		}

		public virtual void Select()
		{
			EventSystem.current.SetSelectedGameObject(gameObject);
		}

		// Interactable unless a canvas group above it says otherwise.
		public virtual bool IsInteractable()
		{
			if (!interactable_)
			{
				return false;
			}
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group != null)
				{
					if (!group.interactable)
					{
						return false;
					}
					if (group.ignoreParentGroups)
					{
						break;
					}
				}
			}
			return true;
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		private readonly ButtonClickedEvent onClick_ = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return onClick_; }
		}

		// A click (eventData may be null) calls the listeners when the button is active and interactable.
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable())
			{
				return;
			}
			onClick_.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		private bool isOn_;
		private ToggleGroup group_;
		private readonly ToggleEvent onValueChanged_ = new ToggleEvent();

		public ToggleEvent onValueChanged
		{
			get { return onValueChanged_; }
		}

		// Turning a toggle on turns the others of its group off; a change calls onValueChanged.
		public bool isOn
		{
			get { return isOn_; }
			set { Set(value, true); }
		}

		public ToggleGroup group
		{
			get { return group_; }
			set
			{
				if (group_ != null)
				{
					group_.UnregisterToggle(this);
				}
				group_ = value;
				if (group_ != null)
				{
					group_.RegisterToggle(this);
					if (isOn_)
					{
						group_.NotifyToggleOn(this);
					}
				}
			}
		}

		// A copy joins its group as the original did.
		internal override void AfterCopy()
		{
			group_?.RegisterToggle(this);
		}

		internal void Set(bool value, bool sendCallback)
		{
			if (isOn_ == value)
			{
				return;
			}
			isOn_ = value;
			if (isOn_ && group_ != null)
			{
				group_.NotifyToggleOn(this);
			}
			if (sendCallback)
			{
				onValueChanged_.Invoke(isOn_);
			}
		}

		// A click (eventData may be null) flips the toggle when it is active and interactable.
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (!IsActive() || !IsInteractable())
			{
				return;
			}
			isOn = !isOn;
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		private readonly List<Toggle> toggles_ = new List<Toggle>();

		internal void RegisterToggle(Toggle toggle)
		{
			if (!toggles_.Contains(toggle))
			{
				toggles_.Add(toggle);
			}
		}

		internal void UnregisterToggle(Toggle toggle)
		{
			toggles_.Remove(toggle);
		}

		internal void NotifyToggleOn(Toggle toggle)
		{
			foreach (Toggle other in toggles_.ToArray())
			{
				if (other != toggle && other != null)
				{
					other.isOn = false;
				}
			}
		}

		public bool AnyTogglesOn()
		{
			return toggles_.Exists(t => t != null && t.isOn);
		}

		public void SetAllTogglesOff()
		{
			foreach (Toggle toggle in toggles_.ToArray())
			{
				if (toggle != null)
				{
					toggle.isOn = false;
				}
			}
		}
	}
}
