// Stand-in for the Unity engine: WWWForm, the fields of a form post, URL-encoded.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		private readonly List<KeyValuePair<string, string>> fields_ = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) => fields_.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());

		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, string> pair in fields_)
				{
					if (sb.Length > 0)
					{
						sb.Append('&');
					}
					// Spaces become %20 here, where Unity's form encoding writes them as +.
					sb.Append(Uri.EscapeDataString(pair.Key)).Append('=').Append(Uri.EscapeDataString(pair.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}
}
