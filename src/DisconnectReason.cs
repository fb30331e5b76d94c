/// <summary>
/// Why the client disconnected: a network error or an unexpected one.
/// </summary>
public enum DisconnectReason
{
	NetworkError,
	UnexpectedError,
}
