/*
 * Holds one websocket connection to url: Start begins connecting and starts a receive loop that
 * joins frames into whole messages and queues them, and Update drains that queue on the main
 * thread into Receive, which passes SERVER_DATA contents to ServerData. Sends are chained so that
 * each one waits for the connection and for the send before it. With an empty url nothing
 * connects, and each Send is dropped with a log line.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

public class WebSocketClient : MonoBehaviour
{
    private static WebSocketClient _instance;

    public static WebSocketClient instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<WebSocketClient>();
            }
            return _instance;
        }
    }

    public string url;
    private ClientWebSocket socket = new ClientWebSocket();
    private Task connecting;
    private Task sending = Task.CompletedTask;
    /// <summary>
    /// Filled by the receive loop, which can resume off the main thread, and emptied only in
    /// Update.
    /// </summary>
    private ConcurrentQueue<byte[]> received = new ConcurrentQueue<byte[]>();

    void Start()
    {
        if (!string.IsNullOrEmpty(url))
        {
            connecting = socket.ConnectAsync(new Uri(url), CancellationToken.None);
            _ = ReceiveLoop();
        }
    }

    private async Task ReceiveLoop()
    {
        try
        {
            await connecting;
            byte[] buffer = new byte[8192];
            MemoryStream message = new MemoryStream();
            while (true)
            {
                WebSocketReceiveResult result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    // After a close frame nothing more is read, and the connection is not
                    // reopened.
                    return;
                }
                // A message longer than 8192 bytes arrives in several reads, which are joined here
                // until EndOfMessage.
                message.Write(buffer, 0, result.Count);
                if (result.EndOfMessage)
                {
                    received.Enqueue(message.ToArray());
                    message.SetLength(0);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError("WebSocketClient " + url + ": " + e.Message);
        }
    }

    void Update()
    {
        byte[] frame;
        while (received.TryDequeue(out frame))
        {
            Receive(frame);
        }
    }

    public void Receive(byte[] frame)
    {
        SocketMsg msg = SocketMsg.Unpack(frame);
        if (msg.cmd == SocketCmd.SERVER_DATA)
        {
            Singleton<ServerData>.Instance.Update(msg.Deserialize<Dictionary<string, object>>());
        }
    }

    public void Send(SocketMsg msg)
    {
        if (connecting == null)
        {
            Debug.Log("WebSocketClient not connected, dropped " + msg.cmd);
            return;
        }
        // ClientWebSocket allows one send at a time, so each send awaits the one before it;
        // SendAfter catches its own failures, so one failed send does not stop the chain.
        sending = SendAfter(sending, msg.Serialize(), msg.cmd);
    }

    private async Task SendAfter(Task previous, byte[] frame, SocketCmd cmd)
    {
        await previous;
        try
        {
            await connecting;
            await socket.SendAsync(new ArraySegment<byte>(frame), WebSocketMessageType.Binary, true, CancellationToken.None);
        }
        catch (Exception e)
        {
            Debug.Log("WebSocketClient not connected, dropped " + cmd + ": " + e.Message);
        }
    }

    public void GetExtraBonus(int type)
    {
        Send(new SocketMsg(SocketCmd.GET_EXTRA_BONUS, new Dictionary<string, object> { { "type", type } }));
    }
}
