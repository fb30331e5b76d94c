/*
 * Tests of the network layer: the bytes of a client frame, the split of a TCP stream into frames
 * by TCPSocketService, and a server frame parsed into the fields a service reads.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

public class NetworkTests
{
	[Fact]
	public void ClientFrameIsIdThenPayloadThenZero()
	{
		byte[] frame = new Client.Home.PurchaseProductMessage("30200600", 2).Serialize();

		List<byte> expected = new List<byte> { (byte)Client.MessageType.PurchaseProduct };
		expected.AddRange(Encoding.UTF8.GetBytes("30200600,2"));
		expected.Add(0);
		Assert.Equal(expected.ToArray(), frame);
	}

	[Fact]
	public void StreamIsSplitIntoFramesOnZeroKeepingAPartialFrame()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		try
		{
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			TCPSocketService socket = new TCPSocketService(new BMG.ServiceLogger("Test"));
			List<byte[]> frames = new List<byte[]>();
			bool connected = false;
			socket.OnConnected += () => connected = true;
			socket.OnMessageReceived += data => frames.Add(data);

			socket.Connect("127.0.0.1", port);
			using (TcpClient server = listener.AcceptTcpClient())
			{
				NetworkStream stream = server.GetStream();
				PollUntil(socket, () => connected);

				// One and a half frames: [1] [0] [28 'a' 'b'] then, later, the rest [3 '*' 4] [0].
				stream.Write(new byte[] { 1, 0, 28, (byte)'a', (byte)'b' }, 0, 5);
				PollUntil(socket, () => frames.Count == 1);
				Assert.Equal(new byte[] { 1 }, frames[0]);

				stream.Write(new byte[] { (byte)'3', (byte)'*', (byte)'4', 0, 0 }, 0, 5);
				PollUntil(socket, () => frames.Count == 2);
				Assert.Equal(new byte[] { 28, (byte)'a', (byte)'b', (byte)'3', (byte)'*', (byte)'4' }, frames[1]);
			}
			socket.Disconnect();
		}
		finally
		{
			listener.Stop();
		}
	}

	[Fact]
	public void ProductPurchaseResultFrameGivesTheItemsBought()
	{
		List<byte> frame = new List<byte> { (byte)Server.MessageType.ProductPurchaseResult };
		frame.AddRange(Encoding.UTF8.GetBytes("301,1,0,0,0,0,1,7,1,25,3,2"));

		Server.ProductPurchaseResultMessage message = new Server.ProductPurchaseResultMessage(frame.ToArray());

		Assert.Equal(301, message.Result.ProductId);
		Assert.Equal(ProductPurchaseResult.ResultCode.Eligible, message.Result.Code);
		Assert.Equal(2, message.Result.Items.Count);
		Assert.Equal(1, message.Result.Items[0].Type);
		Assert.Equal(7, message.Result.Items[0].Id);
		Assert.Equal(25, message.Result.Items[1].Type);
		Assert.Equal(3, message.Result.Items[1].Id);
		Assert.Equal(2, message.Result.Items[1].Quantity);
	}

	// Drains the socket's queue, as the frame loop does, until the condition holds or 5 s pass.
	private static void PollUntil(TCPSocketService socket, Func<bool> condition)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!condition() && watch.ElapsedMilliseconds < 5000)
		{
			System.Threading.Thread.Sleep(5);
			socket.Poll();
		}
		Assert.True(condition());
	}
}
