// Stands in for the game server: one client connection, its frames split on the 0 byte, and its sends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using CM = Client.MessageType;

namespace StandInServer
{
	public class Session
	{
		static int nextId_;

		public readonly int Id;
		public Account Account;
		public bool IsClosed { get; private set; }

		readonly TcpClient client_;
		readonly NetworkStream stream_;
		readonly GameServer server_;
		readonly object sendLock_ = new object();

		public Session(GameServer server, TcpClient client)
		{
			Id = Interlocked.Increment(ref nextId_);
			server_ = server;
			client_ = client;
			client_.NoDelay = true;
			stream_ = client.GetStream();
		}

		public string Who { get { return Account != null ? Account.Name : "#" + Id; } }

		public void Start()
		{
			Thread reader = new Thread(ReadLoop) { IsBackground = true, Name = "session " + Id };
			reader.Start();
		}

		void ReadLoop()
		{
			List<byte> pending = new List<byte>();
			byte[] buffer = new byte[4096];
			try
			{
				while (true)
				{
					int read = stream_.Read(buffer, 0, buffer.Length);
					if (read <= 0) break;
					for (int i = 0; i < read; i++)
					{
						if (buffer[i] != 0)
						{
							pending.Add(buffer[i]);
							continue;
						}
						if (pending.Count == 0) continue;
						byte[] frame = pending.ToArray();
						pending.Clear();
						byte[] payload = new byte[frame.Length - 1];
						Array.Copy(frame, 1, payload, 0, payload.Length);
						server_.Receive(this, (CM)frame[0], payload);
					}
				}
			}
			catch (IOException) { }
			catch (ObjectDisposedException) { }
			catch (SocketException) { }
			Close();
		}

		public void Send(Out message)
		{
			byte[] frame = message.ToFrame();
			if (frame == null)
			{
				server_.Log(string.Format("drop {0} {1}: a zero byte in the payload", Who, message.Id));
				return;
			}
			server_.Log(string.Format("out {0} {1} {2}", Who, message.Id, message.PayloadLength));
			lock (sendLock_)
			{
				if (IsClosed) return;
				try
				{
					stream_.Write(frame, 0, frame.Length);
				}
				catch (Exception)
				{
					IsClosed = true;
				}
			}
		}

		int closed_;

		public void Close()
		{
			IsClosed = true;
			if (Interlocked.Exchange(ref closed_, 1) == 1) return;
			try { client_.Close(); } catch (Exception) { }
			server_.Disconnected(this);
		}
	}
}
