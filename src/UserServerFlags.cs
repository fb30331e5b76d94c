/*
 * Feature switches the server sends as a list of booleans, by index; SetFlags reports each flag
 * whose value changed through OnServerFlagChanged.
 */
using System;
using System.Collections.Generic;

public class UserServerFlags
{
	public Action<int, bool> OnServerFlagChanged;

	private List<bool> flags_ = new List<bool>();

	public bool CheckFlag(int index)
	{
		return index >= 0 && index < flags_.Count && flags_[index];
	}

	public void SetFlags(List<bool> flags)
	{
		for (int i = 0; i < flags.Count; i++)
		{
			bool changed = CheckFlag(i) != flags[i];
			if (i < flags_.Count)
			{
				flags_[i] = flags[i];
			}
			else
			{
				flags_.Add(flags[i]);
			}
			if (changed && OnServerFlagChanged != null)
			{
				OnServerFlagChanged(i, flags[i]);
			}
		}
	}
}
