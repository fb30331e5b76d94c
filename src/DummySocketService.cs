/*
 * Implements the socket service with no network at all: Connect, Disconnect, Send and Poll do
 * nothing. A coroutine on a helper GameObject passes a one-byte array to RaiseOnMessageReceived
 * once a second, indefinitely.
 */
using System.Collections;
using UnityEngine;

public class DummySocketService : ISocketService
{
    public DummySocketService()
    {
        GameObject go = new GameObject("DummySocketService");
        // The coroutine needs a MonoBehaviour to run on; DontDestroyOnLoad keeps that object, and
        // so the timer, alive across scene loads.
        worker_ = go.AddComponent<WorkerComponent>();
        Object.DontDestroyOnLoad(worker_);

        worker_.StartCoroutine(SendLoadHomePage());
    }


    public override void Connect(string host, int port)
    {
    }

    public override void Disconnect()
    {
    }

    public IEnumerator SendLoadHomePage()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            byte[] b = new byte[] { 1 };
            RaiseOnMessageReceived(b);
        }
    }

    public override void Send(byte[] data)
    {
    }

    public override void Poll()
    {
    }

    WorkerComponent worker_;
}
