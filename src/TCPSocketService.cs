/*
 * A TCP connection to the server. A reader thread splits the incoming stream into frames on the 0
 * byte (a partial frame is kept until the rest arrives; empty frames are dropped) and queues them
 * with the connection changes. The queue is drained on the main thread, every frame by a
 * WorkerComponent kept across scenes and on each Poll, so every event is raised there; a fault met
 * while a received frame is handled drops the connection as an UnexpectedError. Send writes
 * a frame as given: Client.BaseMessage.Serialize already ends it with the 0 byte.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

using BMG;

public class TCPSocketService : ISocketService
{
    public TCPSocketService(IServiceLogger logger)
    {
        logger_ = logger;

        GameObject go = new GameObject("TCPSocketService");
        worker_ = go.AddComponent<WorkerComponent>();
        worker_.UpdateFunc = Poll;
        UnityEngine.Object.DontDestroyOnLoad(go);
    }

    public override void Connect(string host, int port)
    {
        Close();

        TcpClient client = new TcpClient();
        lock (lock_)
        {
            client_ = client;
        }

        Thread thread = new Thread(() => Run(client, host, port));
        thread.IsBackground = true;
        thread.Start();
    }

    public override void Disconnect()
    {
        Close();
    }

    public override void Send(byte[] data)
    {
        TcpClient client;
        NetworkStream stream;
        lock (lock_)
        {
            client = client_;
            stream = stream_;
        }

        if (stream == null)
        {
            logger_.LogWarning("Cannot send: not connected.");
            return;
        }

        try
        {
            stream.Write(data, 0, data.Length);
        }
        catch (Exception e)
        {
            logger_.LogWarningFormat("Send failed: {0}", e.Message);
            Lost(client, e.Message, e);
        }
    }

    /// <summary>
    /// Raises, on the calling (main) thread, everything the reader thread queued.
    /// </summary>
    public override void Poll()
    {
        Action action;
        while (events_.TryDequeue(out action))
        {
            action();
        }
    }

    void Run(TcpClient client, string host, int port)
    {
        NetworkStream stream;
        try
        {
            client.Connect(host, port);
            stream = client.GetStream();
        }
        catch (Exception e)
        {
            if (IsCurrent(client))
                events_.Enqueue(() => RaiseOnConnectionFailed(e.Message));
            return;
        }

        lock (lock_)
        {
            if (client_ != client)
            {
                client.Close();
                return;
            }
            stream_ = stream;
        }
        logger_.LogFormat("Connected to {0}:{1}", host, port);
        events_.Enqueue(RaiseOnConnected);

        List<byte> frame = new List<byte>();
        byte[] buffer = new byte[8192];
        try
        {
            while (true)
            {
                int count = stream.Read(buffer, 0, buffer.Length);
                if (count <= 0)
                {
                    Lost(client, "The server closed the connection.");
                    return;
                }

                for (int i = 0; i < count; i++)
                {
                    if (buffer[i] != 0)
                    {
                        frame.Add(buffer[i]);
                    }
                    else if (frame.Count > 0)
                    {
                        byte[] data = frame.ToArray();
                        frame.Clear();
                        events_.Enqueue(() => Receive(client, data));
                    }
                }
            }
        }
        catch (Exception e)
        {
            Lost(client, e.Message, e);
        }
    }

    /// <summary>
    /// Raises a received frame; a fault that its handling meets drops the connection it came on.
    /// </summary>
    void Receive(TcpClient client, byte[] data)
    {
        try
        {
            RaiseOnMessageReceived(data);
        }
        catch (Exception e)
        {
            logger_.LogException(e);
            Lost(client, e.Message, e);
        }
    }

    bool IsCurrent(TcpClient client)
    {
        lock (lock_)
        {
            return client_ == client;
        }
    }

    /// <summary>
    /// Drops a connection that broke and raises OnDisconnected once, unless it was closed on purpose:
    /// a NetworkError, or an UnexpectedError for a fault that is not the network's (not an I/O or
    /// socket error, nor the socket closed under the call).
    /// </summary>
    void Lost(TcpClient client, string description, Exception fault = null)
    {
        lock (lock_)
        {
            if (client == null || client_ != client)
                return;
            client_ = null;
            stream_ = null;
        }
        client.Close();
        logger_.LogFormat("Disconnected: {0}", description);
        DisconnectReason reason = fault == null || fault is IOException || fault is SocketException || fault is ObjectDisposedException
            ? DisconnectReason.NetworkError : DisconnectReason.UnexpectedError;
        events_.Enqueue(() => RaiseOnDisconnected(reason, description));
    }

    void Close()
    {
        TcpClient client;
        lock (lock_)
        {
            client = client_;
            client_ = null;
            stream_ = null;
        }
        if (client != null)
            client.Close();
    }

    IServiceLogger logger_;
    WorkerComponent worker_;
    readonly object lock_ = new object();
    TcpClient client_;
    NetworkStream stream_;
    readonly ConcurrentQueue<Action> events_ = new ConcurrentQueue<Action>();
}
