/*
 * One line of party chat: who wrote it, the text and when it arrived.
 */
using System;

public class PartyChatMessageData
{
	public string From;
	public string Message;
	public DateTime Time;

	public PartyChatMessageData(string from, string message, DateTime time)
	{
		From = from;
		Message = message;
		Time = time;
	}
}
