/*
 * Base of the network service: connects to the server, sends client messages, and hands each
 * server message to the callbacks registered for its type (several per type, all called) and then
 * to OnAnyMessage. Connection changes are raised as OnConnected, OnConnectionFailed and
 * OnDisconnected.
 */
using System;
using System.Collections.Generic;

public abstract class INetworkService
{
    public SharedInfoProfile Profile { get; set; }

    protected string host_;
    protected int port_;

    protected Dictionary<Server.MessageType, Action<Server.BaseMessage>> OnMessage = new Dictionary<Server.MessageType, Action<Server.BaseMessage>>();

    /// <summary>
    /// Called with every server message after the callbacks of its type.
    /// </summary>
    public Action<Server.BaseMessage> OnAnyMessage = delegate { };

    public event Action OnConnected = delegate { };
    public event Action<string> OnConnectionFailed = delegate { };
    public event Action<DisconnectReason, string> OnDisconnected = delegate { };

    public abstract void Connect();
    public abstract void Disconnect();
    public abstract void Poll();
    public abstract void Ping();
    public abstract void SendMessage(Client.BaseMessage msg);
    public abstract List<Server.BaseMessage> GetReceivedMessages();

    /// <summary>
    /// Adds the callback to those of the message type; every registered callback is called.
    /// </summary>
    public void RegisterCallback(Server.MessageType type, Action<Server.BaseMessage> callback)
    {
        if (OnMessage.ContainsKey(type))
            OnMessage[type] += callback;
        else
            OnMessage.Add(type, callback);
    }

    public void UnregisterCallback(Server.MessageType type, Action<Server.BaseMessage> callback)
    {
        if (OnMessage.ContainsKey(type))
            OnMessage[type] -= callback;
    }

    protected void RaiseOnConnected() { OnConnected(); }
    protected void RaiseOnConnectionFailed(string reason) { OnConnectionFailed(reason); }
    protected void RaiseOnDisconnected(DisconnectReason reason, string description) { OnDisconnected(reason, description); }
}
