/*
 * Reads and writes the system clipboard through GUIUtility.systemCopyBuffer.
 */
using UnityEngine;

public class ToSClipboard
{
	public static string Clipboard
	{
		get
		{
			return GUIUtility.systemCopyBuffer;
		}
		set
		{
			GUIUtility.systemCopyBuffer = value;
		}
	}
}
