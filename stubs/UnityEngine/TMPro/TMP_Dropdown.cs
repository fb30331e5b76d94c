// Stand-in for the TextMesh Pro package (TMPro): the dropdown keeps its options and value and raises onValueChanged; no list opens.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_Dropdown : Selectable
	{
		public class OptionData
		{
			public OptionData(string text)
			{
				this.text = text;
			}

			public string text { get; set; }
		}

		public class DropdownEvent : UnityEvent<int>
		{
		}

		private int value_;
		private readonly List<OptionData> options_ = new List<OptionData>();
		private readonly DropdownEvent onValueChanged_ = new DropdownEvent();

		public List<OptionData> options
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

		public void AddOptions(List<OptionData> options)
		{
			options_.AddRange(options);
		}

		public void AddOptions(List<string> options)
		{
			foreach (string option in options)
			{
				options_.Add(new OptionData(option));
			}
		}

		public void ClearOptions()
		{
			options_.Clear();
			value_ = 0;
		}
	}
}
