// Stand-in for the TextMesh Pro package (TMPro): the dropdown keeps its options and value and raises onValueChanged; no list opens.
using System.Collections.Generic;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_Dropdown : DropdownBase<TMP_Dropdown.OptionData>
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

		public void AddOptions(List<OptionData> options)
		{
			options_.AddRange(options);
		}

		public void ClearOptions()
		{
			options_.Clear();
			value_ = 0;
		}
	}
}
