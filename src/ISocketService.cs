/*
 * Base of a socket to the server: Connect, Send and Disconnect, and events for each received frame
 * ([type][payload] without the closing 0 byte) and for connection changes, raised on the main thread.
 */
using System;

public abstract class ISocketService
{
    public event Action<byte[]> OnMessageReceived = delegate { };
    public event Action OnConnected = delegate { };
    public event Action<string> OnConnectionFailed = delegate { };
    public event Action<DisconnectReason, string> OnDisconnected = delegate { };

    public abstract void Connect(string host, int port);
    public abstract void Disconnect();
    public abstract void Send(byte[] data);
    public abstract void Poll();

    protected void RaiseOnMessageReceived(byte[] data) { OnMessageReceived(data); }
    protected void RaiseOnConnected() { OnConnected(); }
    protected void RaiseOnConnectionFailed(string reason) { OnConnectionFailed(reason); }
    protected void RaiseOnDisconnected(DisconnectReason reason, string description) { OnDisconnected(reason, description); }
}
