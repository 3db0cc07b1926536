// Stand-in for the sync server CSyncScript talks to: a loopback TCP listener that reads 5-byte
// packets ('a' then a little-endian float x, as BinaryWriter writes them), prints each one and
// keeps the x values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Services
{
	public class SyncServer
	{
		TcpListener m_listener;
		readonly List<float> m_values = new List<float>();

		public float[] Values { get { lock (m_values) return m_values.ToArray(); } }

		// Listens on 127.0.0.1:port (0 picks a free port) and returns the bound port.
		public int Start(int port = 0)
		{
			m_listener = new TcpListener(IPAddress.Loopback, port);
			m_listener.Start();
			new Thread(accept) { IsBackground = true }.Start();
			return ((IPEndPoint)m_listener.LocalEndpoint).Port;
		}

		public void Stop() { m_listener?.Stop(); }

		// Waits until count values have arrived; false on timeout.
		public bool WaitFor(int count, int timeoutMs = 2000)
		{
			for (int waited = 0; Values.Length < count; waited += 10)
			{
				if (waited >= timeoutMs) return false;
				Thread.Sleep(10);
			}
			return true;
		}

		void accept()
		{
			try
			{
				while (true)
				{
					TcpClient client = m_listener.AcceptTcpClient();
					new Thread(() => read(client)) { IsBackground = true }.Start();
				}
			}
			catch (Exception) { }
		}

		void read(TcpClient client)
		{
			try
			{
				using (client)
				using (BinaryReader r = new BinaryReader(client.GetStream()))
					while (true)
					{
						char kind = (char)r.ReadByte();
						float x = r.ReadSingle();
						Console.WriteLine("sync: " + kind + " x=" + x.ToString(CultureInfo.InvariantCulture));
						lock (m_values) m_values.Add(x);
					}
			}
			catch (Exception) { }
		}
	}
}
