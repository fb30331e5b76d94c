/*
 * Exception for incoming network messages that cannot be read, offering the three standard
 * Exception constructors.
 */
using System;

public class NetworkMessageParseException : Exception
{
	private string rawMessage;

	public NetworkMessageParseException() : base() { }

	public NetworkMessageParseException(string message) : base(message) { }

	public NetworkMessageParseException(string message, Exception inner) : base(message, inner) { }
}
